/*
 * Lists two database engine choices, MsSql and MySql, as separate values.
 */
namespace SOLRIFEN.Dataness.Generator.Enums;

internal enum DatabaseEngine
{
	MsSql,
	MySql
}
