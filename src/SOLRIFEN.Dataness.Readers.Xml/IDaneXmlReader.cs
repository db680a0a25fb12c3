/*
 * The contract for turning a .dane file path and a configuration into a parsed DaneFile;
 * DaneXmlReader implements it.
 */
using SOLRIFEN.Dataness.Common.Configuration;
using SOLRIFEN.Dataness.Readers.Xml.Files;

namespace SOLRIFEN.Dataness.Readers.Xml
{
    public interface IDaneXmlReader
    {
        DaneFile ParseFile(string path, DatanessConfiguration config);
    }
}
