/*
 * Adapts a fixed target casing to the column-name formatting interface, converting each name
 * through CaseConverter and returning an empty string when the conversion gives null.
 */
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Utils.CasingStyleConverter;

namespace SOLRIFEN.Dataness.Generator.Implementation
{
    class ColumnFormatter : IColumnNameFormatter
    {
        private Casing _target;

        internal ColumnFormatter(Casing targetCasing)
        {
            _target = targetCasing;
        }

        public string FormatColumnName(string columnName)
        {
            return CaseConverter.Convert(columnName, _target) ?? string.Empty;
        }
    }
}
