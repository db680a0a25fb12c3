/*
 * Supplies a type-mapping collection and formats nullable type names.
 */
namespace SOLRIFEN.Dataness.DataTypes
{
  public interface IDataTypeCollectionProvider
  {
    DataTypeCollection GetDataTypes ();

    string FormatNullableTypeName(string dataType);   
  }
}
