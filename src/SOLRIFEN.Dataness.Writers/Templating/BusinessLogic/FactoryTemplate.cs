namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic
{
	using System.Collections.Generic;

	using SOLRIFEN.Dataness.Common.Enums;
	using SOLRIFEN.Dataness.Readers.Database;
	using SOLRIFEN.Dataness.Readers.Xml.Files;
	using SOLRIFEN.Dataness.Templates;
	using SOLRIFEN.Dataness.Writers.Formatting;
	using SOLRIFEN.Dataness.Writers.Implementation;
	using SOLRIFEN.Dataness.Writers.Templating.Base;

	/// <summary>
	/// The factory template.
	/// </summary>
	public class FactoryTemplate : EntityFileTemplate
	{
		/// <summary>
		/// The application layer
		/// </summary>
		protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;

		/// <summary>
		/// The entity type.
		/// </summary>
		protected override EntityType EntityType => EntityType.Factory;

		/// <summary>
		/// The base class template.
		/// </summary>
		protected override Template BaseClassTemplate => Template.BL_BaseEntityFactory;

		/// <summary>
		/// The class template.
		/// </summary>
		protected override Template ClassTemplate => Template.BL_EntityFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="FactoryTemplate"/> class.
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
		public FactoryTemplate(
			DaneEntity entity,
			IDbSchemaReader structureReader,
			ITemplateContentProvider templateContentProvider,
			ICodeGenerator gen
		) : base(entity, structureReader, templateContentProvider, gen)
		{
		}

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
			// Base factory references: the shared base data-access namespace plus the base item
			// namespace and its ReadOnly sub-namespace.
			yield return nsp.FormatNamespace(nsp.BaseDataaccessNamespace, BaseNamespaceName);
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, BaseNamespacePrepend);
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, BaseNamespacePrepend, "ReadOnly");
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
			// EntityType here is the Factory value, so this refers to the entity's own base
			// factory namespace.
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType, Entity.EntityNamespace, BaseNamespacePrepend);
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.ItemCollection, Entity.EntityNamespace);
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace);
		}

		/// <summary>
		/// The GetTemplateVariableValue.
		/// </summary>
		/// <param name="template">
		/// The template.
		/// </param>
		/// <param name="key">
		/// The key.
		/// </param>
		/// <returns>
		/// The <see cref="object"/>.
		/// </returns>
		protected override object? GetTemplateVariableValue(Template template, string key)
		{
			// The factory templates need no values beyond those the base class supplies.
			return null;
		}
	}
}
