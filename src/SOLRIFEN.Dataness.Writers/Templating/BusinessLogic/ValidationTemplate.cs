/*
 * Generates the validator for one entity. The VALIDATION_RULES variable renders each rule as an
 * AddRule call, using the rule's column, its validator class name and its formatted argument.
 * Rules are the entity's explicit ones, plus automatic Required and MaxLength rules for string
 * columns when the config enables them, without duplicating an explicit rule of the same type on
 * the same column. The base file imports the base validation namespace, and the entity file
 * imports its own base validator namespace.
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

namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic;

public class ValidationTemplate : EntityFileTemplate
{
    public ValidationTemplate(DaneEntity entity, IDbSchemaReader structureReader, ITemplateContentProvider templateContentProvider, ICodeGenerator gen)
        : base(entity, structureReader, templateContentProvider, gen)
    {
    }
    protected override Template BaseClassTemplate => Template.BL_BaseEntityValidator;
    protected override Template ClassTemplate => Template.BL_EntityValidator;

    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;
    protected override EntityType EntityType => EntityType.Validator;

    protected override IEnumerable<string> GetBaseEntityClassReferences(INamespaceProvider nsp)
    {
        yield return BaseValidationTemplate.GetBaseNamespace(nsp);
    }

    protected override IEnumerable<string> GetEntityClassReferences(INamespaceProvider nsp)
    {
        // EntityType here is this template's Validator value, so this resolves to the entity's
        // base validator namespace.
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType, Entity.EntityNamespace, prepend: this.BaseNamespacePrepend);
    }

    protected override object? GetTemplateVariableValue(Template template, string key)
    {
        switch (key)
        {
            case "VALIDATION_RULES":
                // Each rule renders one call. An unknown rule type throws from
                // GetClassNameForValidator and stops the whole rendering.
                StringBuilder builder = new();
                foreach (EntityValidationRule rule in GetValidationRules())
                {
                    CodeBuilder cb = GetTemplateContent(Template.BL_BaseEntityValidator_AddRule_Call, new TemplateValueProvider(new Dictionary<string, object>
                    {
                        {"VALIDATIONRULE_COLUMN", rule.Column },
                        {"VALIDATIONRULE_CLASS", GetClassNameForValidator(rule.Type) },
                        {"VALIDATIONRULE_ARGS", GetFormattedValueForValidator(rule.Type, rule.Value) }
                    }));

                    builder.AppendLine(cb.ToString());
                }
                
                // Trim drops the trailing newline; with no rules the variable becomes an empty
                // string.
                return builder.ToString().Trim();
            default:
                return null;
        }
    }

    private IEnumerable<EntityValidationRule> GetValidationRules()
    {
        // The explicit rules are copied, so automatic additions never change
        // Entity.ValidationRules.
        List<EntityValidationRule> validators = new(Entity.ValidationRules);

        // With automatic rules disabled, only the explicit rules are used, in their declared
        // order.
        if (!Entity.Config.Settings.GenerateAutomaticValidationRules)
            return validators;

        foreach (var column in Columns)
        {
            // Only columns whose data type maps to string receive automatic rules.
            if (column.DataType.AssemblyType != typeof(string))
                continue;

            // A column is required when it is not nullable and has no default. An explicit
            // Required rule for the same column suppresses the automatic one.
            if (!column.IsNullable && column.DefaultValue == null && !validators.Any(r => r.Column == column.ColumnName && r.Type == EntityValidationRule.TYPE_REQUIRED))
                validators.Add(new EntityValidationRule(EntityValidationRule.TYPE_REQUIRED, column.ColumnName));

            // For example, a MaxLength of 50 becomes a rule with value "50", which
            // GetFormattedValueForValidator later emits unquoted as 50.
            if (column.MaxLength.HasValue && !validators.Any(r => r.Column == column.ColumnName && r.Type == EntityValidationRule.TYPE_MAXLENGTH))
                validators.Add(new EntityValidationRule(EntityValidationRule.TYPE_MAXLENGTH, column.ColumnName, column.MaxLength.ToString()));
        }

        return validators;
    }
    /// <summary>
    /// Integers are emitted unquoted, except as a regex pattern. Regex values containing a
    /// backslash become verbatim strings so the escapes survive. For example, \d+ becomes @"\d+".
    /// Any other value is placed in plain quotes as it stands, without escaping.
    /// </summary>
    private string GetFormattedValueForValidator(string type, string value)
    {
        // A missing or blank value yields an empty argument list.
        if (string.IsNullOrWhiteSpace(value))
            return string.Empty;

        // long.TryParse accepts an optional leading sign, so "-5" also counts as numeric. Decimals
        // such as "1.5" do not, and they end up quoted.
        bool isNumeric = long.TryParse(value, out _);

        if (isNumeric && type != EntityValidationRule.TYPE_REGEX)
            return value;
        else if (type == EntityValidationRule.TYPE_REGEX && value.Contains('\\'))
            return "@\"" + value + "\"";
        else
            return "\"" + value + "\"";
    }
    /// <summary>
    /// Maps the three known rule types to their validator class names; any other type throws.
    /// </summary>
    private string GetClassNameForValidator(string type)
    {
        return type switch
        {
            EntityValidationRule.TYPE_REQUIRED => "RequiredValidationRule",
            EntityValidationRule.TYPE_MAXLENGTH => "MaxLengthValidationRule",
            EntityValidationRule.TYPE_REGEX => "RegexValidationRule",
            _ => throw new Exception("Unhandled validation type: " + type),
        };
    }
}
