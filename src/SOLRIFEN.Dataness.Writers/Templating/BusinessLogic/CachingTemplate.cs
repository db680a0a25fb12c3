using System.Collections.Generic;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Formatting;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Output;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Templating;

namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic;

public class CachingTemplate : FileTemplate
{
    /// <summary>
    /// Captured at construction and read only by GetValueForVariable to build namespace values.
    /// </summary>
    private INamespaceProvider _nsp;

    public CachingTemplate(ITemplateContentProvider templateContentProvider, INamespaceProvider nsp) : base(templateContentProvider) {
        _nsp = nsp;
    }

    /// <summary>
    /// Because this is an iterator, no template is read until the caller enumerates, and each file
    /// is built only when its turn comes; a caller that stops early skips the remaining files.
    /// </summary>
    public override IEnumerable<OutputFile> Generate(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        yield return GetICacheOutputFile(codeGenerator, pathResolver);
        yield return GetCacheWrapperOutputFile(codeGenerator, pathResolver);
        yield return GetCacheKeyOutputFile(codeGenerator, pathResolver);
        yield return GetCacheKeyStorageOutputFile(codeGenerator, pathResolver);
        yield return GetCacheImplementationOutputFile(codeGenerator, pathResolver);
        yield return GetCacheExpirationTypeOutputFile(codeGenerator, pathResolver);
    }

    private OutputFile GetICacheOutputFile(ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.BL_Interfaces_ICache);
        return new OutputFile("ICache", GetBaseRelativePath(codeGenerator.NamespaceProvider, pathResolver), content, true, ApplicationLayer.BusinessLogic);
    }

    private OutputFile GetCacheWrapperOutputFile(ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.BL_CacheWrapper);
        // Unlike the other five files, CacheWrapper uses the non-base path and passes false where
        // the others pass true.
        return new OutputFile("CacheWrapper", GetRelativePath(codeGenerator.NamespaceProvider, pathResolver), content, false, ApplicationLayer.BusinessLogic);
    }

    private OutputFile GetCacheKeyOutputFile(ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.BL_CacheKey);
        return new OutputFile("CacheKey", GetBaseRelativePath(codeGenerator.NamespaceProvider, pathResolver), content, true, ApplicationLayer.BusinessLogic);
    }

    private OutputFile GetCacheKeyStorageOutputFile(ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.BL_CacheKeyStorage);
        return new OutputFile("CacheKeyStorage", GetBaseRelativePath(codeGenerator.NamespaceProvider, pathResolver), content, true, ApplicationLayer.BusinessLogic);
    }

    private OutputFile GetCacheImplementationOutputFile(ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.BL_CacheImplementation);
        return new OutputFile("CacheImplementation", GetBaseRelativePath(codeGenerator.NamespaceProvider, pathResolver), content, true, ApplicationLayer.BusinessLogic);
    }

    private OutputFile GetCacheExpirationTypeOutputFile(ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        var content = GetTemplateContent(Template.BL_CacheExpirationType);
        return new OutputFile("CacheExpirationType", GetBaseRelativePath(codeGenerator.NamespaceProvider, pathResolver), content, true, ApplicationLayer.BusinessLogic);
    }

    /// <summary>
    /// Static and internal so other code can compute the same namespace without an instance; the
    /// parts are handed to FormatNamespace in this order: the base business-logic namespace,
    /// BaseNamespaceName, then Caching.
    /// </summary>
    internal static string GetBaseNamespace(INamespaceProvider nsp) {
        return nsp.FormatNamespace(nsp.BaseBusinessLogicNamespace, BaseNamespaceName, "Caching");
    }

    internal static string GetNamespace(INamespaceProvider nsp) {
        return nsp.FormatNamespace(nsp.BaseBusinessLogicNamespace, "Caching");
    }



    /// <summary>
    /// Unlike GetBaseNamespace, the namespace given to the path resolver leaves out
    /// BaseBusinessLogicNamespace, so the path covers only the BaseNamespaceName and Caching parts.
    /// </summary>
    private string GetBaseRelativePath(INamespaceProvider nsp, IPathResolver pathResolver)
    {
        return pathResolver.GetPathFromNamespace(nsp.FormatNamespace(BaseNamespaceName, "Caching"));
    }

    private string GetRelativePath(INamespaceProvider nsp, IPathResolver pathResolver)
    {
        return pathResolver.GetPathFromNamespace(nsp.FormatNamespace("Caching"));
    }

    /// <summary>
    /// The template argument is ignored, so every caching template gets the same values; any key
    /// other than the three below yields null.
    /// </summary>
    public override object GetValueForVariable(Template template, string key)
    {
        switch (key)
        {
            case "NAMESPACE":
                return GetNamespace(_nsp);
            case "NAMESPACE_BASE":
                return GetBaseNamespace(_nsp);
            case "AUTOGENMSG":
                return AutoGeneratedMessage.GetAutoGeneratedNote(null).ToString();
        }

        return null;
    }
}
