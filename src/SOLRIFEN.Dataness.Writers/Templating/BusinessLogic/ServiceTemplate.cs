/*
 * Generates the business-logic service for one entity as a base class plus a derived class, with
 * views using a separate base template. The METHODS variable renders every entity method through a
 * template named from its value type, implementation mode and result shape. Methods with a Cache
 * setting also get a cached variant that carries expiration settings and a flushCache argument.
 * The CRUD and event partials are emitted only for non-view entities. Call arguments are wrapped
 * in a cast wherever the data-access and business-logic types of a parameter differ. Caching
 * namespaces are referenced for tables or any cached method, and validation namespaces only for
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Readers.Xml.Files;
using SOLRIFEN.Dataness.Readers.Xml.Files.Properties;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Formatting;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Templating;
using SOLRIFEN.Dataness.DataTypes;

namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic;

public class ServiceTemplate : EntityFileTemplate
{
    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;
    protected override EntityType EntityType => EntityType.Service;
    /// <summary>
    /// Views get a dedicated base template; everything else uses the standard base service
    /// template.
    /// </summary>
    protected override Template BaseClassTemplate => Entity.IsView ? Template.BL_BaseEntityService_ForViews : Template.BL_BaseEntityService;
    protected override Template ClassTemplate => Template.BL_EntityService;
    protected override IEnumerable<string> GetBaseEntityClassReferences(INamespaceProvider nsp)
    {
        // The base file references the shared data-access base namespace and the base repository,
        // then the base business-logic service, collection, item and read-only item namespaces.
        yield return nsp.FormatNamespace(nsp.BaseDataaccessNamespace, BaseNamespaceName);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.Dataaccess, EntityType.Repository, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Service, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.ItemCollection, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend, @namespace: new[] { "ReadOnly" });

        // Caching types are needed by every table entity, and by a view only when at least one of
        // its methods declares a Cache.
        if (Entity.IsTable || Entity.Methods.Any(m => m.Cache != null))
        {
            yield return CachingTemplate.GetNamespace(nsp);
            yield return CachingTemplate.GetBaseNamespace(nsp);
        }

        // Only tables get a validator, so only they import the base validation namespace and the
        // entity's validator namespace.
        if (Entity.IsTable)
        {
            yield return BaseValidationTemplate.GetBaseNamespace(nsp);
            yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Validator, Entity.EntityNamespace);
        }
    }
    /// <summary>
    /// The derived class refers to its base service through the prepended namespace, and to the
    /// repository, service, collection and item through the plain ones.
    /// </summary>
    protected override IEnumerable<string> GetEntityClassReferences(INamespaceProvider nsp)
    {
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Service, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.Dataaccess, EntityType.Repository, Entity.EntityNamespace);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Service, Entity.EntityNamespace);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.ItemCollection, Entity.EntityNamespace);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace);
    }

    public ServiceTemplate(DaneEntity entity, IDbSchemaReader structureReader, ITemplateContentProvider templateContentProvider, ICodeGenerator gen)
        : base(entity, structureReader, templateContentProvider, gen)
    {
    }

    #region Partials
    /// <summary>
    /// Views get no CRUD block; PARTIAL_CRUD becomes an empty string for them.
    /// </summary>
    private string GetCrudPartial()
    {
        if (Entity.IsView)
            return string.Empty;

        return GetTemplateContent(Template.BL_BaseEntityService_Crud).ToString();
    }
    /// <summary>
    /// Likewise, views get no event block.
    /// </summary>
    private string GetEventsPartial()
    {
        if (Entity.IsView)
            return string.Empty;

        return GetTemplateContent(Template.BL_BaseEntityService_Events).ToString();
    }
    #endregion

    /// <summary>
    /// When the data-access type and the business-logic type of an argument differ, the call passes
    /// the argument through the VariableCast template instead of passing the bare name, so
    /// it matches the data-access signature.
    /// </summary>
    private string GetParameterUsage(EntityMethodParameter argument)
    {
        // The comparison is on the type names each layer produces for the same parameter.
        var dataaccessType = GetMethodArgumentType(ApplicationLayer.Dataaccess, argument);
        var bllType = GetMethodArgumentType(ApplicationLayer.BusinessLogic, argument);

        if (dataaccessType != bllType)
            return GetTemplateContent(Template.VariableCast, new TemplateValueProvider(new Dictionary<string, object>
            {
                { "TYPENAME", dataaccessType },
                { "VAR_NAME", argument.Name }
            })).ToString();
        else
            return argument.Name;
    }
    /// <summary>
    /// Unlike the interface, methods are not filtered by modifier here; the modifier is passed
    /// through as MODIFIER.
    /// </summary>
    private StringBuilder GetBaseEntityMethods()
    {
        StringBuilder data = new();
        if (Entity.Methods != null)
        {
            foreach (EntityMethod method in Entity.Methods)
            {
                // Null entries are skipped, and a null Methods list leaves METHODS empty.
                if (method == null)
                    continue;

                Template template = GetMethodTemplate(method);
                var variables = GetMethodVariables(method, false);
                CodeBuilder cb = GetTemplateContent(template, new TemplateValueProvider(variables));
                data.AppendLine(cb.ToString());

                // The cached variant follows its plain method after a blank line, and every method
                // ends with a blank line.
                if (method.Cache != null)
                {
                    data.AppendLine();
                    data.AppendLine(GetCachedMethod(method));
                }

                data.AppendLine();
            }
        }

        return data;
    }
    private string GetCachedMethod(EntityMethod method)
    {
        var variables = GetMethodVariables(method, true);
        // make sure to always add the cache expiration and expiration type here because the GetMethodVariables can be shared to generate multiple methods
        variables.Add("CACHE_EXPIRATION_TYPE", method.Cache!.Type.ToString());
        // Type is written through its ToString name and Timeout through its ToString value, so the
        // template receives text for both.
        variables.Add("CACHE_EXPIRATION", method.Cache.Timeout.ToString());
        // ENTITY_NAME_SINGULAR is added only for cached methods, so plain method templates never
        // receive it. These three keys are absent from GetMethodVariables, so Add does not
        // collide.
        variables.Add("ENTITY_NAME_SINGULAR", Entity.NameSingular);

        Template template = GetCacheMethodTemplate(method);
        return GetTemplateContent(template, new TemplateValueProvider(variables)).ToString();
    }
    private Dictionary<string, object> GetMethodVariables(EntityMethod method, bool addFlush)
    {
        // The parameter list is copied so that flushCache is never added to the entity's own
        // Parameters.
        List<EntityMethodParameter> arguments = new(method.Parameters);
        if (addFlush)
        {
            arguments.Add(new EntityMethodParameter("flushCache", "bool", "false", EntityMethodParameterValueType.Single));
        }

        var returnType = method.ValueType != null ? DataTypeProvider.GetDataTypes().GetForTemplateType(method.ValueType) : null;

        // A null modifier becomes "public". A blank but non-null modifier is passed through as it
        // stands.
        return new Dictionary<string, object>
        {
            { "MODIFIER", method.Modifier ?? "public" },
            { "NAME", method.Name },
            { "ARGUMENTS", string.Join(", ", arguments.Select(a => DatanessTemplates.GetMethodArgument(ContentProvider, GetMethodArgumentType(a), a.Name, a.DefaultValue))) },
            { "FLUSH_ARGUMENTS", string.Join(", ", method.Parameters.Select(a => DatanessTemplates.GetMethodArgument(ContentProvider, GetMethodArgumentType(a), a.Name, a.DefaultValue))) },
            { "CALL_ARGUMENTS", string.Join(", ", method.Parameters.Select(a => GetParameterUsage(a))) },
            { "CALL_ARGUMENTS_WITHOUT_TYPECHECK", string.Join(", ", method.Parameters.Select(a => a.Name)) },
            { "VALUE_TYPE", returnType?.Name ?? string.Empty }
        };
    }
    /// <summary>
    /// For example, an abstract list method with a ValueType resolves to
    /// "BL_BaseEntityService_ValueLoadAbstractListMethod". Each combination needs its own entry in
    /// the enum.
    /// </summary>
    private Template GetMethodTemplate(EntityMethod method)
    {
        // The first slot is the value type, the second "Abstract" for a Manual implementation, and
        // the third "List" for list results.
        const string format = "BL_BaseEntityService_{0}Load{1}{2}Method";
        string returnType = method.ValueType != null ? "Value" : "Data";
        string implementation = method.Implementation == Readers.Xml.Enums.MethodImplementation.Manual ? "Abstract" : string.Empty;
        string multiResult = method.ReturnType == Readers.Xml.Enums.MethodReturnType.List ? "List" : string.Empty;
        string templateName = string.Format(format, returnType, implementation, multiResult);

        // A combination without a matching Template member throws, naming only the method.
        if (!Enum.TryParse(templateName, out Template result))
            throw new ArgumentException($"Unable to locate template for method: {method.Name}");
        
        return result;
    }
    private Template GetCacheMethodTemplate(EntityMethod method)
    {
        const string format = "BL_BaseEntityService_Cached{0}Load{1}{2}Method";
        // Cached variants use "Item" instead of "Data". For example, a single, non-manual method
        // without ValueType resolves to "BL_BaseEntityService_CachedItemLoadMethod".
        string returnType = method.ValueType != null ? "Value" : "Item";
        string implementation = method.Implementation == Readers.Xml.Enums.MethodImplementation.Manual ? "Abstract" : string.Empty;
        string multiResult = method.ReturnType == Readers.Xml.Enums.MethodReturnType.List ? "List" : string.Empty;
        string templateName = string.Format(format, returnType, implementation, multiResult);

        if (!Enum.TryParse(templateName, out Template result))
            throw new ArgumentException($"Unable to locate template for method: {method.Name}");

        return result;
    }
    /// <summary>
    /// Supplies the method list and both partials, and ignores the template argument; other keys
    /// return null.
    /// </summary>
    protected override object? GetTemplateVariableValue(Template template, string key)
    {
        switch (key)
        {
            case "METHODS":
                return GetBaseEntityMethods().ToString();
            case "PARTIAL_CRUD":
                return GetCrudPartial();
            case "PARTIAL_EVENTS":
                return GetEventsPartial();
            default:
                return null;
        }
    }
}
