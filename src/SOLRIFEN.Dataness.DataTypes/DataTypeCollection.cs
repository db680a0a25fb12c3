/*
 * Holds a list of type mappings and looks one up by database type or template name, ignoring case.
 * GetTypeNameFromTemplateName strips a trailing array marker, finds the mapping by template name,
 * then returns its array, nullable or plain name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRIFEN.Dataness.DataTypes
{
  public class DataTypeCollection : List<IDataTypeMapping>
  {
    public void AddMappings (params IDataTypeMapping [] mappings)
    {      
      this.AddRange (mappings);
    }

    public IDataTypeMapping GetForSqlType (string sqlType)
    {
      // Returns the first match in list order, so with duplicate database types the earlier-added
      // mapping wins; null if none matches.
      return this.FirstOrDefault(dt => dt.DatabaseType.Equals (sqlType, StringComparison.OrdinalIgnoreCase));
    }

    public IDataTypeMapping GetForTemplateType(string templateName)
    {
      return this.FirstOrDefault(dt=>dt.TemplateName.Equals(templateName,StringComparison.OrdinalIgnoreCase));
    }

    public string? GetTypeNameFromTemplateName (string templateName, bool isNullable = false)
    {
      bool isArray = false;
      // Example: "int[]" becomes "int" with isArray set, so the lookup uses the element's template
      // name.
      if (templateName.EndsWith ("[]"))
      {
        templateName = templateName.Substring(0, templateName.Length - 2);
        isArray = true;
      }
      IDataTypeMapping ? dataTypeMapping = this.GetForTemplateType(templateName) ;

      if (dataTypeMapping == null)
      {
        // An unknown template name yields null rather than throwing.
        return null;
      }  
      // Array takes precedence: an array template name returns ArrayName even when isNullable is
      // true.
      if (isArray)
      {
        return dataTypeMapping.ArrayName;
      }        
      else if (isNullable)
      {
        return dataTypeMapping.NullableName;
      }
      return dataTypeMapping.Name;
    }
  }

  public class DataTypeMapping : IDataTypeMapping
  {
    
    public string? NeededImport { get; }
    public string? Name { get; }
    public string? NullableName { get; }
    public string TemplateName { get; }
    public Type AssemblyType { get; }
    public string? DatabaseType { get; }
    public string? ArrayName { get; }

    public DataTypeMapping (string name, string nullableName, string arrayName, 
      string templateName, string databaseType, Type assemblyType, string? neededImport =null)
    {
      NeededImport = neededImport;
      Name = name;
      NullableName = nullableName;
      ArrayName = arrayName;
      TemplateName = templateName;
      AssemblyType = assemblyType;
      DatabaseType = databaseType;
    }
  }
}
