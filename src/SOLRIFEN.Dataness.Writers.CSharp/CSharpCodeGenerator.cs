/*
 * Builds namespace strings for generated entity code. A layer's base namespace is the matching
 * project file's name without its extension. It is followed by the optional prepend parts, the
 * entity namespace, the pluralized entity type name and any extra parts, all joined with dots
 * through CSharpNamespace. The class serves as its own INamespaceProvider and passes on the column
 * formatter and data type provider it was given. It reads project files from the
 * ProjectFilesManager that CSharpWriter also uses, so base namespaces follow the same .csproj
 * files that decide output folders.
 */
namespace SOLRIFEN.Dataness.Writers.CSharp
{
    using PluralizeService.Core;
    using SOLRIFEN.Dataness.Common.Enums;

    using System;
    using System.Collections.Generic;

    using SOLRIFEN.Dataness.DataTypes;
    using SOLRIFEN.Dataness.Templates;
    using SOLRIFEN.Dataness.Writers.CSharp.Files;
    using SOLRIFEN.Dataness.Writers.Implementation;

    internal class CSharpCodeGenerator : ICodeGenerator, INamespaceProvider
    {
        private ProjectFilesManager _projectFiles;
        private IColumnNameFormatter _columnNameFormatter;

        public CSharpCodeGenerator(ProjectFilesManager projectFiles, IColumnNameFormatter columnNameFormatter, IDataTypeCollectionProvider dataTypeCollectionProvider)
        {
            _projectFiles = projectFiles;
            _columnNameFormatter = columnNameFormatter;
            DataTypeCollectionProvider = dataTypeCollectionProvider;
        }

        /// <summary>
        /// Returns the generator itself, so namespace requests share the same project files as code
        /// generation.
        /// </summary>
        public INamespaceProvider NamespaceProvider => this;
        public IDataTypeCollectionProvider DataTypeCollectionProvider { get; }

        public string FormatNamespace(params string[] parts)
        {
            // Starting from an empty namespace avoids a leading dot. Appended parts are not split
            // or filtered, unlike the string constructor, so a part such as "A.B" is kept whole
            // and joins as "Base.A.B".
            return new CSharpNamespace("").Append(parts).ToString();
        }

        public string GetFullNamespaceForEntity(ApplicationLayer layer, EntityType type, string entityNamespace, string[]? prepend = null, params string[]? @namespace)
        {
            List<string> parts = new List<string>();

            // Only these two layers have a base namespace; any other value throws before any parts
            // are built.
            switch (layer)
            {
                case ApplicationLayer.Dataaccess:
                    parts.Add(BaseDataaccessNamespace);
                    break;
                case ApplicationLayer.BusinessLogic:
                    parts.Add(BaseBusinessLogicNamespace);
                    break;
                default:
                    throw new ArgumentException($"Unhandled ApplicationLayer {layer}");
            }

            // The relative part is already dot-joined, so the full result reads base, prepend
            // parts, entity namespace, plural type name, then the extra parts.
            parts.Add(GetRelativeNamespaceForEntity(type, entityNamespace, prepend, @namespace));

            return FormatNamespace(parts.ToArray());
        }

        public string GetRelativeNamespaceForEntity(EntityType type, string entityNamespace, string[]? prepend = null, params string[]? @namespace)
        {
            List<string> parts = new List<string>();

            if (prepend != null)
            {
                parts.AddRange(prepend);
            }

            parts.Add(entityNamespace);

            // The enum member's name, pluralized, becomes a single namespace segment.
            parts.Add(PluralizationProvider.Pluralize(type.ToString()));

            if (@namespace != null)
            {
                parts.AddRange(@namespace);
            }

            return FormatNamespace(parts.ToArray());
        }

        private string GetNamespaceFromFile(System.IO.FileInfo file)
        {
            // For a project file named "Shop.Data.csproj" this gives "Shop.Data".
            return file.Name.Replace(file.Extension, "");
        }

        /// <summary>
        /// Computed on every get from the project file's name, not cached.
        /// </summary>
        public string BaseDataaccessNamespace { get => GetNamespaceFromFile(_projectFiles.DataAccessProjectFile); }
        public string BaseBusinessLogicNamespace { get => GetNamespaceFromFile(_projectFiles.BusinessLogicProjectFile); }

        /// <summary>
        /// Only the base entity repository template gets an extra using; every other template yields
        /// nothing.
        /// </summary>
        public IEnumerable<string> GetIncludedNamespacesForTemplate(Template template)
        {
            if (template == Template.DA_BaseEntityRepository)
            {
                yield return "System.Data";
            }
        }

        /// <summary>
        /// Can be null, since CSharpWriter passes its optional formatter through unchanged.
        /// </summary>
        public IColumnNameFormatter ColumnNameFormatter => _columnNameFormatter;
    }
}
