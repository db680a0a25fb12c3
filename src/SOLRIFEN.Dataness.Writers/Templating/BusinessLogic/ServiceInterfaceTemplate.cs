/*
 * Generates the business-logic service interface for one entity, prefixing both class names with
 * "I". The METHODS variable is filled by rendering each public entity method through a template
 * whose name is built from the method's shape. For a method with a Cache setting, a second, cached
 * declaration follows the plain one, and it carries an extra flushCache argument. The base-class
 * file references the base item, collection and read-only item namespaces. The entity file
 * references the non-prefixed item and collection namespaces plus the base service and base
 * read-only item namespaces. Sections keyed "IsTable" render only for table entities.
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

public class ServiceInterfaceTemplate : EntityFileTemplate
{
    public ServiceInterfaceTemplate(DaneEntity entity, IDbSchemaReader structureReader, ITemplateContentProvider templateContentProvider, ICodeGenerator gen)
        : base(entity, structureReader, templateContentProvider, gen)
    {
    }
    protected override string BaseClassName => "I" + base.BaseClassName;
    protected override string ClassName => "I" + base.ClassName;
    protected override Template BaseClassTemplate => Template.BL_Interfaces_IBaseEntityService;
    protected override Template ClassTemplate => Template.BL_Interfaces_IEntityService;
    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;
    protected override EntityType EntityType => EntityType.Service;
    /// <summary>
    /// Using references for the base interface file; every namespace here carries
    /// BaseNamespacePrepend.
    /// </summary>
    protected override IEnumerable<string> GetBaseEntityClassReferences(INamespaceProvider nsp)
    {
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.ItemCollection, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        // The extra "ReadOnly" segment points at the read-only item types nested under the base
        // item namespace.
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend, @namespace: new[] { "ReadOnly" });
    }

    protected override IEnumerable<string> GetEntityClassReferences(INamespaceProvider nsp)
    {
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.ItemCollection, Entity.EntityNamespace);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Service, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace);
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend, @namespace: new[] { "ReadOnly" });
    }

    /// <summary>
    /// Only METHODS is supplied and the template argument is ignored; every other key returns null.
    /// </summary>
    protected override object? GetTemplateVariableValue(Template template, string key)
    {
        switch (key)
        {
            case "METHODS":
                return GetBaseEntityMethods().ToString();
            default:
                return null;
        }
    }
    private StringBuilder GetBaseEntityMethods()
    {
        StringBuilder data = new();
        // A null Methods list yields an empty builder, so METHODS becomes an empty string; null
        // entries are skipped.
        if (Entity.Methods != null)
        {
            foreach (EntityMethod method in Entity.Methods)
            {
                if (method == null)
                    continue;

                // A missing or blank modifier counts as public, and the comparison ignores case,
                // so "Public" passes while "protected" or "internal" methods are left out of the
                // interface.
                if (string.IsNullOrWhiteSpace(method.Modifier) || method.Modifier.Equals("public", StringComparison.OrdinalIgnoreCase))
                {
                    Template template = GetMethodTemplate(method);
                    var variables = GetMethodVariables(method, false);
                    CodeBuilder cb = GetTemplateContent(template, new TemplateValueProvider(variables));
                    data.AppendLine(cb.ToString());
                    // The cached declaration is separated from the plain one by a blank line, and
                    // each rendered method is followed by another blank line.
                    if (method.Cache != null)
                    {
                        data.AppendLine();
                        data.AppendLine(GetCachedMethod(method));
                    }
                    data.AppendLine();
                }
            }
        }

        return data;
    }
    /// <summary>
    /// Builds an enum name from three parts. For example, a cached list method without ValueType
    /// gives "BL_IBaseEntityService_CachedItemLoadListMethod", and an uncached single method with a
    /// ValueType gives "BL_IBaseEntityService_ValueLoadMethod".
    /// </summary>
    private Template GetMethodTemplate(EntityMethod method, bool cached = false)
    {
        const string format = "BL_IBaseEntityService_{0}{1}Load{2}Method";
        string caching = cached ? "Cached" : string.Empty;
        // ValueType takes precedence over caching. "Item" is chosen only for cached methods
        // without a value type, and "Data" for the uncached ones.
        string returnType = method.ValueType != null ? "Value" : cached ? "Item" : "Data";
        string multiResult = method.ReturnType == Readers.Xml.Enums.MethodReturnType.List ? "List" : string.Empty;
        string templateName = string.Format(format, caching, returnType, multiResult);

        // Enum.TryParse matches the name case-sensitively here. A combination without a matching
        // Template member throws, naming both the method and the built template name.
        if (!Enum.TryParse(templateName, out Template result))
            throw new ArgumentException($"Unable to locate template for method: {method.Name}, Template: {templateName}");

        return result;
    }
    private Dictionary<string, object> GetMethodVariables(EntityMethod method, bool addFlush)
    {
        // Copies the parameter list so that appending flushCache leaves the entity's own
        // Parameters untouched.
        List<EntityMethodParameter> arguments = new(method.Parameters);
        if (addFlush)
        {
            // flushCache is always appended last with default "false", so it stays an optional
            // trailing argument after the declared parameters.
            arguments.Add(new EntityMethodParameter("flushCache", "bool", "false", EntityMethodParameterValueType.Single));
        }

        // VALUE_TYPE is an empty string when the method has no ValueType.
        var returnType = method.ValueType != null ? DataTypeProvider.GetDataTypes().GetForTemplateType(method.ValueType) : null;

        return new Dictionary<string, object>
        {
            { "NAME", method.Name },
            { "ARGUMENTS", string.Join(", ", arguments.Select(a => DatanessTemplates.GetMethodArgument(ContentProvider, GetMethodArgumentType(a), a.Name, a.DefaultValue))) },
            { "FLUSH_ARGUMENTS", string.Join(", ", method.Parameters.Select(a => DatanessTemplates.GetMethodArgument(ContentProvider, GetMethodArgumentType(a), a.Name, a.DefaultValue))) },
            { "VALUE_TYPE", returnType?.Name ?? string.Empty },
            { "ENTITY_NAME_SINGULAR", Entity.NameSingular }
        };
    }
    /// <summary>
    /// Uses the flush-extended arguments and the cached template name. ARGUMENTS then includes
    /// flushCache, while FLUSH_ARGUMENTS still lists only the declared parameters.
    /// </summary>
    private string GetCachedMethod(EntityMethod method)
    {
        var variables = GetMethodVariables(method, true);
        Template template = GetMethodTemplate(method, true);
        return GetTemplateContent(template, new TemplateValueProvider(variables)).ToString();
    }
    public override bool ShouldRender(string key) => key switch
    {
        "IsTable" => Entity.IsTable,
        _ => false,
    };
}
