/*
 * Builds one entity model from an XML entity element. The constructor stores the namespace, source
 * file name and configuration, then reads the name attribute and the optional db, columns, uses,
 * validation and methods children, each into its own member. Columns are keyed by column name and
 * uses are grouped by entity type. Each method with paging also gets a paged twin that keeps its
 * Paging, while the original's Paging is cleared. Singular and plural names are derived from the
 * name on every read.
 */
using SOLRIFEN.Dataness.Common.Configuration;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Readers.Xml.Files.Properties;
using PluralizeService.Core;
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files
{

    public class DaneEntity
    {
        /// <summary>
        /// Set only when the element has a name attribute; otherwise it stays null.
        /// </summary>
        private string _name;

        public string? EntityNamespace { get; }
        public string Filename { get; }
        public DatanessConfiguration Config { get; }
        public IList<EntityMethod> Methods { get; private set; } = new List<EntityMethod>();
        public IList<EntityValidationRule> ValidationRules { get; private set; } = new List<EntityValidationRule>();

        internal DaneEntity(XmlElement entity, string? entityNamespace, string sourceFilename, DatanessConfiguration config)
        {
            EntityNamespace = entityNamespace;
            Filename = sourceFilename;
            Config = config;

            Process(entity);
        }

        public EntityDbSettings? DbSettings { get; private set; }
        /// <summary>
        /// Null when there is no columns element, so callers must check before enumerating.
        /// </summary>
        public IDictionary<string, EntityColumn>? Columns { get; private set; }
        /// <summary>
        /// Null until the first valid use is added.
        /// </summary>
        public IDictionary<EntityType, HashSet<string>>? Uses { get; set; }

        /// <summary>
        /// Both flags are false when there is no db element.
        /// </summary>
        public bool IsTable => DbSettings?.IsTable ?? false;
        public bool IsView => DbSettings?.IsView ?? false;
        /// <summary>
        /// Recomputed from _name on each access; nothing is cached.
        /// </summary>
        public string NameSingular => PluralizationProvider.Singularize(_name);
        public string NamePlural => PluralizationProvider.Pluralize(_name);


        private void Process(XmlElement entity)
        {
            ProcessAttributes(entity);

            ProcessChildren(entity);
        }

        private void ProcessChildren(XmlElement entity)
        {
            // The indexer returns only the first child element with that name, so a repeated db,
            // columns or other section after the first is ignored.
            var dbSettings = entity["db"];
            if (dbSettings != null)
            {
                SetDbSettings(dbSettings);
            }

            var columns = entity["columns"];
            if (columns != null)
            {
                ProcessColumns(columns);
            }

            var uses = entity["uses"];
            if (uses != null)
            {
                ProcessUses(uses);
            }

            var validation = entity["validation"];
            if (validation != null)
            {
                ProcessValidation(validation);
            }

            var methods = entity["methods"];
            if (methods != null)
            {
                AddMethods(methods);
            }
        }

        private void ProcessValidation(XmlElement validationRules)
        {
            foreach (XmlElement rule in validationRules)
            {
                // The element name, lowercased, becomes the rule type. For example, <MaxLength
                // column="Title" value="50"/> gives type "maxlength", which matches
                // EntityValidationRule.TYPE_MAXLENGTH.
                var type = rule.Name.ToLower();
                // A rule without a column attribute stops parsing with an exception; the value
                // attribute is optional.
                var column = rule.Attributes["column"]?.Value ?? throw new Exception("Column required for validation rule");
                var value = rule.Attributes["value"]?.Value;

                ValidationRules.Add(new EntityValidationRule(type, column, value));
            }
        }

        private void ProcessUses(XmlElement uses)
        {
            foreach (XmlElement use in uses)
            {
                var name = use.GetAttribute("name");
                if (!string.IsNullOrEmpty(name))
                {
                    var typeNames = use.GetAttribute("in");
                    // in="all" (in any case) expands to every EntityType name. Any other value is
                    // split on '|', so "A|B" yields two candidate names.
                    var types = typeNames.ToLower() == "all" ? Enum.GetNames(typeof(EntityType)) : typeNames.Split('|');
                    if (types.Length == 0)
                        throw new Exception("No entities provided for " + name);

                    foreach (var t in types)
                    {
                        // This TryParse overload is case-sensitive, so a name that does not match
                        // an EntityType member is skipped without an error.
                        if (Enum.TryParse(t, out EntityType type))
                        {
                            AddUse(type, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The dictionary and each per-type set are created on first use. Because the values are
        /// sets, naming the same use twice for one type stores it once.
        /// </summary>
        private void AddUse(EntityType type, string ns)
        {
            if (Uses == null)
            {
                Uses = new Dictionary<EntityType, HashSet<string>>();
            }

            if (!Uses.ContainsKey(type))
            {
                Uses.Add(type, new HashSet<string>());
            }

            Uses[type].Add(ns);
        }

        private void ProcessColumns(XmlElement columns)
        {
            // Dictionary.Add throws if two column elements share the same name attribute.
            Columns = new Dictionary<string, EntityColumn>();
            foreach (XmlElement item in columns)
            {
                var column = new EntityColumn(item);
                Columns.Add(column.ColumnName, column);
            }
        }

        private void AddMethods(XmlElement methods)
        {
            foreach (XmlElement method in methods)
            {
                // The plain method is added first and its paged twin right after it. Clearing
                // Paging afterwards leaves the twin as the only one of the pair that carries
                // paging settings.
                var entityMethod = new EntityMethod(method);
                Methods.Add(entityMethod);
                if (entityMethod.Paging != null)
                {
                    Methods.Add(new PagedEntityMethod(method));
                    entityMethod.Paging = null;
                }
            }
        }

        private void SetDbSettings(XmlElement db)
        {
            DbSettings = new EntityDbSettings(db);
        }

        private void ProcessAttributes(XmlElement entity)
        {
            if (entity.HasAttribute("name"))
            {
                _name = entity.GetAttribute("name");
            }
        }
    }
}
