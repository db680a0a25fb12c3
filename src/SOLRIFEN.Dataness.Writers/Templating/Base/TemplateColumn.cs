/*
 * Merged view of one database column for templates, combining schema facts from IDbColumn with an
 * optional EntityColumn from configuration. The constructor maps the SQL type to a data type
 * mapping and throws on an unknown type. It then applies the nullability and type overrides and
 * picks the property name. DataAccessTypeName always follows the SQL mapping, while
 * BusinessLogicTypeName differs from it only when a type override is configured.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;
using SOLRIFEN.Dataness.Readers.Xml.Files.Properties;
using SOLRIFEN.Dataness.DataTypes;
using SOLRIFEN.Dataness.Writers.Implementation;
using System;

namespace SOLRIFEN.Dataness.Writers.Templating.Base
{
    public class TemplateColumn
    {
        /// <summary>
        /// Set only when the override has a non-blank Type; otherwise BusinessLogicTypeName falls
        /// back to DataAccessTypeName.
        /// </summary>
        private string? _businessLogicTypeName;

        public string ColumnName { get; }

        public IDataTypeMapping DataType { get; }

        public ulong? MaxLength { get; }

        public bool IsPrimaryKey { get; }

        public bool IsNullable { get; }

        public string? DefaultValue { get; }

        public string DataAccessTypeName
        {
            get
            {
                // A nullable column uses the mapping's NullableName and a non-null column uses its
                // Name. Nullability here already includes any configured override.
                if (IsNullable)
                    return DataType.NullableName!;

                return DataType.Name;
            }
        }

        public string? BusinessLogicTypeName => _businessLogicTypeName ?? DataAccessTypeName;

        public string? Modifier { get; }

        public string PropertyName { get; }

        public string? GetModifier { get; }

        public string? SetModifier { get; }

        /// <summary>
        /// GetModifier takes precedence over Modifier, and Modifier defaults to "public", so an
        /// unconfigured column has a public getter while a GetModifier of "private" makes this
        /// false.
        /// </summary>
        public bool IsGetPublic => (this.GetModifier ?? this.Modifier) == "public";

        public string? HashingKey { get; }

        public string? SaltColumnName { get; }

        internal TemplateColumn(
            IDbColumn dbColumn, 
            EntityColumn? columnOverride,
            IDataTypeCollectionProvider dataTypeCollectionProvider,
            IColumnNameFormatter? columnNameFormatter)
        {
            var dataTypes = dataTypeCollectionProvider.GetDataTypes();

            this.ColumnName = dbColumn.Name;
            this.DataType = dataTypes.GetForSqlType(dbColumn.DataType) ?? throw new Exception("Unhandled datatype: " + dbColumn.DataType);
            this.MaxLength = dbColumn.MaxLength;
            this.IsPrimaryKey = dbColumn.IsPrimaryKey;
            // A configured IsNullable wins over the schema. For example, a column nullable in the
            // database but configured as not nullable yields non-nullable type names in both
            // layers.
            this.IsNullable = (columnOverride?.IsNullable).GetValueOrDefault(dbColumn.IsNullable);
            this.DefaultValue = dbColumn.DefaultValue;

            if (!string.IsNullOrWhiteSpace(columnOverride?.Type))
            {
                // A known template type uses its mapped name, any other name is kept literally; both
                // are made nullable when the column is nullable.
                var typeOverride = dataTypes.GetForTemplateType(columnOverride.Type);

                if (typeOverride != null)
                {
                    this._businessLogicTypeName = this.IsNullable ? typeOverride.NullableName : typeOverride.Name;
                }
                else
                {
                    // An unknown type name has no mapping to take a nullable form from, so the
                    // data type provider formats the nullable name from the literal text.
                    this._businessLogicTypeName = this.IsNullable ?
                        dataTypeCollectionProvider.FormatNullableTypeName(columnOverride.Type) :
                        columnOverride.Type;
                }
            }

            this.GetModifier = columnOverride?.GetModifier;
            this.SetModifier = columnOverride?.SetModifier;
            // GetModifier and SetModifier stay null without configuration, while Modifier falls
            // back to "public".
            this.Modifier = columnOverride?.Modifier ?? "public";

            // The property name is chosen in order of precedence: an explicit configured name
            // first, then the formatter applied to the column name, then the raw column name.
            if (columnOverride != null && columnOverride.HasOverriddenPropertyName)
            {
                this.PropertyName = columnOverride.PropertyName!;
            }
            else if (columnNameFormatter != null)
            {
                this.PropertyName = columnNameFormatter.FormatColumnName(this.ColumnName);
            }
            else
            {
                this.PropertyName = ColumnName;
            }

            this.HashingKey = columnOverride?.Hashing;
            this.SaltColumnName = columnOverride?.SaltColumnName;
        }

    }
}
