/*
 * Emits the single UpdatedField data-access file from its template and fills only its NAMESPACE
 * placeholder.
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

namespace SOLRIFEN.Dataness.Writers.Templating.DataAccess.Base;

public class UpdatedFieldTemplate : FileTemplate
{
    private String _namespace;

    /// <summary>
    /// Computed once from the base data-access namespace and BaseNamespaceName and kept as a
    /// string, so the provider is not consulted again.
    /// </summary>
    public UpdatedFieldTemplate(ITemplateContentProvider templateContentProvider, INamespaceProvider nsp) : base(templateContentProvider) {
        _namespace = nsp.FormatNamespace(nsp.BaseDataaccessNamespace, BaseNamespaceName);
    }

    public override IEnumerable<OutputFile> Generate(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.DA_UpdatedField);
        // BaseNamespaceName itself is passed as the relative path, and the writer, code generator
        // and path resolver arguments go unused.
        yield return new OutputFile("UpdatedField", BaseNamespaceName, content, true, ApplicationLayer.Dataaccess);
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
