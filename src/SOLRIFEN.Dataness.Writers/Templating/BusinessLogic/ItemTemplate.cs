/*
 * Generates the business-logic item class for one entity, plus a separate read-only interface file
 * for it. The overridden properties tell the base class which layer, entity type and templates to
 * use, and GetTemplateVariableValue fills in placeholder keys as the templates are rendered. For
 * the read-only interface template it supplies the properties, modifier, namespace, is-loaded
 * property and includes; for any other template it supplies the is-loaded property and the
 * per-column base class properties. Keys it does not handle return null.
 */
namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using SOLRIFEN.Dataness.Common.Enums;
	using SOLRIFEN.Dataness.Readers.Database;
	using SOLRIFEN.Dataness.Readers.Xml;
	using SOLRIFEN.Dataness.Readers.Xml.Files;
	using SOLRIFEN.Dataness.Templates;
	using SOLRIFEN.Dataness.Writers.Formatting;
	using SOLRIFEN.Dataness.Writers.Implementation;
	using SOLRIFEN.Dataness.Writers.Templating.Base;
	using SOLRIFEN.Dataness.Writers.Output;

	/// <summary>
	/// Item code file generator.
	/// </summary>
	public class ItemTemplate : EntityFileTemplate
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ItemTemplate"/> class.
		/// </summary>
		/// <param name="entity">
		/// The entity.
		/// </param>
		/// <param name="structureReader">The structure reader.</param>
		/// <param name="templateContentProvider">
		/// The template content provider.
		/// </param>
		/// <param name="gen">
		/// The code generator.
		/// </param>
		public ItemTemplate(
			DaneEntity entity,
			IDbSchemaReader structureReader,
			ITemplateContentProvider templateContentProvider,
			ICodeGenerator gen
		) : base(entity, structureReader, templateContentProvider, gen)
		{
		}

		/// <summary>
		/// The application layer
		/// </summary>
		protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;

		/// <summary>
		/// The entity type.
		/// </summary>
		protected override EntityType EntityType => EntityType.Item;

		/// <summary>
		/// The base class template.
		/// </summary>
		protected override Template BaseClassTemplate => Template.BL_BaseEntityItem;

		/// <summary>
		/// The class template.
		/// </summary>
		protected override Template ClassTemplate => Template.BL_EntityItem;

		/// <summary>
		/// The GetBaseEntityClassReferences.
		/// </summary>
		/// <param name="nsp">
		/// The nsp.
		/// </param>
		/// <returns>
		/// The <see cref="IEnumerable"/>.
		/// </returns>
		protected override IEnumerable<string> GetBaseEntityClassReferences(INamespaceProvider nsp)
		{
			// The read-only interface namespace is always referenced. The hashing namespace is
			// added only when at least one column has a non-blank HashingKey, which is the same
			// case in which GetBaseClassProperties picks the hashed property and validation
			// templates.
			yield return GetReadOnlyInterfaceFullNamespace(nsp);
			if (Columns.Any(c => !string.IsNullOrWhiteSpace(c.HashingKey)))
			{
				yield return nsp.FormatNamespace(nsp.BaseBusinessLogicNamespace, BaseNamespaceName, "Hashing");
			}
		}

		/// <summary>
		/// The GetEntityClassReferences.
		/// </summary>
		/// <param name="nsp">
		/// The nsp.
		/// </param>
		/// <returns>
		/// The <see cref="IEnumerable"/>.
		/// </returns>
		protected override IEnumerable<string> GetEntityClassReferences(INamespaceProvider nsp)
		{
			// References the namespace of this item's own base class, built with
			// BaseNamespacePrepend.
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType, Entity.EntityNamespace, BaseNamespacePrepend);
		}

		protected override IEnumerable<OutputFile> GenerateExtraFiles(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver)
		{
			// The only extra file is the read-only interface, generated next to the item class.
			yield return GetReadOnlyInterfaceFile(codeGenerator, pathResolver);
		}


		private string GetIsLoadedProperty()
		{
			// Views get no is-loaded property, so the ISLOADED_PROP placeholder is filled with an
			// empty string.
			if (Entity.IsView)
			{
				return string.Empty;
			}

			return GetTemplateContent(Template.BL_BaseEntityItem_IsLoaded).ToString();
		}

		private OutputFile GetReadOnlyInterfaceFile(ICodeGenerator generator, IPathResolver pathResolver)
		{
			CodeBuilder content = GetTemplateContent(Template.BL_Interfaces_Item_Readonly);
			// The path is built from the same entity type, entity namespace, prepend and
			// "ReadOnly" suffix as GetReadOnlyInterfaceFullNamespace. This keeps the file's folder
			// in line with the namespace it declares.
			string readOnlyInterfaceRelativePath = GetReadOnlyInterfaceRelativePath(generator.NamespaceProvider, pathResolver);
			// The interface is named I + singular name + ReadOnly; for entity Order this is
			// IOrderReadOnly. GetReadOnlyInterfaceRelativePath already gives a path.
			return GenerateOutputFile("I" + Entity.NameSingular + "ReadOnly", content, readOnlyInterfaceRelativePath, true, Layer);
		}

		private string GetReadOnlyInterfaceProperties()
		{
			StringBuilder properties = new();
			// When DbSettings is null the interface gets no properties. Otherwise only columns
			// with a public getter are listed, each as a getter with the business-logic type.
			if (Entity.DbSettings is not null)
			{
				foreach (TemplateColumn column in Columns)
				{
					if (column.IsGetPublic)
					{
						properties.AppendLine(DatanessTemplates.GetReadOnlyInterfaceProperty(ContentProvider, column.BusinessLogicTypeName, column.PropertyName ).ToString());
					}
				}
			}
			return properties.ToString();
		}

		private string GetBaseClassProperties()
		{
			StringBuilder properties = new();
			// Properties are generated only when DbSettings, a DbConnection and a non-blank
			// connection string are all present. In every other case the PROPERTIES placeholder is
			// filled with an empty string.
			if (Entity.DbSettings is not null && ( Entity.Config.DbConnection is not null ) && !string.IsNullOrWhiteSpace(Entity.Config.DbConnection.ConnectionString))
			{
				foreach (TemplateColumn column in Columns)
				{
					// A column is type-mapped when its two type names differ. For example, a
					// business-logic type of bool over a data-access type of int needs one of the
					// cast templates.
					bool isTypeMapped = column.BusinessLogicTypeName != column.DataAccessTypeName;
					Template propertyTemplate = Template.BL_BaseEntityItem_Property;
					// The template is chosen in a fixed order: first views (with or without a
					// cast), then primary keys, then hashed columns (with or without salt), then
					// type-mapped columns, and otherwise the plain property. So a primary key that
					// is also hashed or type-mapped uses the primary key template.
					if (Entity.IsView)
					{
						propertyTemplate = isTypeMapped ? Template.BL_BaseEntityItem_Property_ForView_WithCast : Template.BL_BaseEntityItem_Property_ForView;
					}
					else if (column.IsPrimaryKey)
					{
						propertyTemplate = Template.BL_BaseEntityItem_Property_PrimaryKey;
					}
					else if (!string.IsNullOrWhiteSpace(column.HashingKey))
					{
						propertyTemplate = string.IsNullOrWhiteSpace(column.SaltColumnName) ? Template.BL_BaseEntityItem_Property_Hashed : Template.BL_BaseEntityItem_Property_HashedWithSalt;
					}
					else if (isTypeMapped)
					{
						propertyTemplate = Template.BL_BaseEntityItem_Property_WithCast;
					}
					
					string propertyString = GetTemplateContent
					(
						propertyTemplate,
						new TemplateValueProvider
						(
							new Dictionary<string, object?>
							{
							{ "NAME", column.ColumnName },
							{ "PROPERTYNAME", column.PropertyName },
							{ "MODIFIER", column.Modifier },
							{ "GETMODIFIER_TRAILINGSPACE", ( column.GetModifier != null ) ? column.GetModifier + " " : "" },
							{ "SETMODIFIER_TRAILINGSPACE", ( column.SetModifier != null ) ? column.SetModifier + " " : "" },
							{ "GETMODIFIER", ( column.GetModifier != null ) ? column.GetModifier : "" },
							{ "SETMODIFIER", ( column.SetModifier != null ) ? column.SetModifier : "" },
							{ "BLTYPENAME", column.BusinessLogicTypeName },
							{ "DATYPENAME", column.DataAccessTypeName },
							{ "HASHINGKEY", column.HashingKey },
							{ "SALTCOLUMN", column.SaltColumnName }
							}
						)
					).ToString();
					properties.AppendLine(propertyString);

					// Each hashed column also gets a validation member after its property. The
					// salted variant is used when SaltColumnName is not blank.
					if (!string.IsNullOrWhiteSpace(column.HashingKey))
					{
						Template verifyHashTemplate = string.IsNullOrWhiteSpace(column.SaltColumnName) ? Template.BL_BaseEntityItem_ValidateHashed : Template.BL_BaseEntityItem_ValidateHashedWithSalt;
						string verifyHashed = GetTemplateContent
						(verifyHashTemplate,
						new TemplateValueProvider
						(
							new Dictionary<string, object?>
							{
								{ "NAME", column.ColumnName },
								{ "MODIFIER", column.Modifier },
								{ "HASHINGKEY", column.HashingKey },
								{ "SALTCOLUMN", column.SaltColumnName }
							}
						)
					).ToString();
						properties.AppendLine(verifyHashed);
					}
				}
			}
			return properties.ToString();
		}
		private string GetReadOnlyInterfaceFullNamespace(INamespaceProvider nsp) => nsp.GetFullNamespaceForEntity(Layer, EntityType.Item, Entity.EntityNamespace, BaseNamespacePrepend, "ReadOnly");
		private string GetReadOnlyInterfaceRelativePath(INamespaceProvider nsp, IPathResolver pathResolver)
		{
			string ns = nsp.GetRelativeNamespaceForEntity(EntityType.Item, Entity.EntityNamespace, BaseNamespacePrepend, "ReadOnly");
			return pathResolver.GetPathFromNamespace(ns);
		}

		/// <summary>
		/// Get template values already known to the concrete template class.
		/// </summary>
		/// <param name="template"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		protected override object? GetTemplateVariableValue(Template template, string key)
		{
			// Only the read-only interface template is handled on its own; the base class template
			// and every other template fall to the second switch.
			if (template == Template.BL_Interfaces_Item_Readonly)
			{
				switch (key)
				{
					case "PROPERTIES":
						return GetReadOnlyInterfaceProperties();
					case "MODIFIER":
						// The interface is always emitted as public, whatever the column modifiers
						// are.
						return "public";
					case "NAMESPACE":
						return GetReadOnlyInterfaceFullNamespace(NamespaceProvider);
					case "ISLOADED_PROP":
						return GetIsLoadedProperty();
					case "INCLUDES":
						{
							// The HashSet drops duplicate namespaces listed in Entity.Uses for the
							// Item entity type. The rest are sorted, each one is wrapped through
							// GetNamespaceReference, and they are joined with newlines. With no
							// Uses entry the result is an empty string.
							HashSet<string> includes = new();
							if (Entity.Uses is not null && Entity.Uses.ContainsKey(EntityType))
							{
								foreach (string include in Entity.Uses[EntityType])
								{
									includes.Add(include);
								}
							}
							return string.Join(Environment.NewLine, includes.OrderBy(ns => ns).Select(ns => DatanessTemplates.GetNamespaceReference(ContentProvider, ns)));
						}
				}
			}
			else
			{
				switch (key)
				{
					case "ISLOADED_PROP":
						return GetIsLoadedProperty();
					case "PROPERTIES":
						// Rebuilt on every request for the key, so each call walks all columns
						// again.
						return GetBaseClassProperties();
				}
			}
			return null;
		}
	}
}
