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
	/// Item List code file generator.
	/// </summary>
	public class ItemCollectionTemplate : EntityFileTemplate
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ItemCollectionTemplate"/> class.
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
		public ItemCollectionTemplate(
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
		protected override EntityType EntityType => EntityType.ItemCollection;

		/// <summary>
		/// The base class template.
		/// </summary>
		protected override Template BaseClassTemplate => Template.BL_BaseEntityItemCollection;

		/// <summary>
		/// The class template.
		/// </summary>
		protected override Template ClassTemplate => Template.BL_EntityItemCollection;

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
			// The collection's base class refers to both the read-only interface and the base
			// item.
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, BaseNamespacePrepend, "ReadOnly");
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType.Item, Entity.EntityNamespace, BaseNamespacePrepend);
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
			// EntityType is ItemCollection here, so this refers to the collection's own base
			// namespace.
			yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.BusinessLogic, EntityType, Entity.EntityNamespace, BaseNamespacePrepend);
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
			// The collection templates need no values beyond those the base class supplies.
			return null;
		}
	}
}
