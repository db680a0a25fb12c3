/*
 * Adapts the shared mapping base to MySQL by deriving nullable and array spellings from one C#
 * name.
 */
using System;
using SOLRIFEN.Dataness.DataTypes;

namespace SOLRIFEN.Dataness.Templates.CSharp.MySql
{
    class MySqlToCSharpDataTypeMapping : DataTypeMapping
    {
        /// <summary>
        /// For "int" this passes "int?" and "int[]".
        /// </summary>
        public MySqlToCSharpDataTypeMapping(string name, string templateName, string databaseType, Type assemblyType, string neededImport = null) : base(name, name + "?", name + "[]", templateName, databaseType, assemblyType, neededImport)
        {
        }
    }
}
