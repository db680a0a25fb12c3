/*
 * Reads database connection details from the attributes of a db element, where connectionstring
 * and database must be present and type is optional.
 */
using System;
using System.Xml;

namespace SOLRIFEN.Dataness.Common.Configuration;

public class DatanessDbConnection
{
    internal DatanessDbConnection(XmlElement elm)
    {
        var cs = elm.Attributes["connectionstring"];
        if (cs is null)
        {
            throw new ArgumentNullException("connectionstring is required");
        }

        // Only a missing attribute throws, so an empty value is accepted.
        ConnectionString = cs.Value;

        // A missing type attribute leaves ConnectionType null rather than throwing.
        ConnectionType = elm.Attributes["type"]?.Value;

        var db = elm.Attributes["database"];
        if (db is null)
        {
            throw new ArgumentNullException("database is required");
        }

        Database = db.Value;
    }

    public string ConnectionString { get; }

    public string? ConnectionType { get; }

    public string Database { get; }
}
