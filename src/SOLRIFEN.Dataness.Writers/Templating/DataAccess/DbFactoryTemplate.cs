/*
 * Emits the single DbFactory data-access file and sets its NAMESPACE placeholder to the base
 * data-access namespace as it stands.
 */
using System;
using System.Collections.Generic;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Readers.Xml.Files;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Formatting;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Output;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Templating;

namespace SOLRIFEN.Dataness.Writers.Templating.DataAccess;

public class DbFactoryTemplate : FileTemplate
{
    private String _namespace;

    /// <summary>
    /// Unlike UpdatedFieldTemplate, no subfolder name is appended, so the factory's namespace is
    /// the base data-access namespace itself.
    /// </summary>
    public DbFactoryTemplate(ITemplateContentProvider templateContentProvider, INamespaceProvider nsp) : base(templateContentProvider) {
        _namespace = nsp.BaseDataaccessNamespace;
    }

    public override IEnumerable<OutputFile> Generate(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.DA_DBFactory);
        // The relative path is the empty string, and false is passed where most other generated
        // files pass true.
        yield return new OutputFile("DbFactory", "", content, false, ApplicationLayer.Dataaccess);
    }

    public override object GetValueForVariable(Template template, string key)
    {
        switch(key) {
            case "NAMESPACE":
                return _namespace;
        }
        return null;
    }
}
