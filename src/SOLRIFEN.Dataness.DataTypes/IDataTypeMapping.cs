/*
 * Describes one type mapping: plain, nullable and array names, template name, database type,
 * runtime type and an optional import.
 */
using System;

namespace SOLRIFEN.Dataness.DataTypes
{
  public interface IDataTypeMapping
  {
    string? NeededImport { get; }
    string? Name { get; }
    string? NullableName { get; }  
    string? ArrayName { get; }
    string TemplateName { get; }
    Type AssemblyType { get; }
    string? DatabaseType { get; }
  }
}
