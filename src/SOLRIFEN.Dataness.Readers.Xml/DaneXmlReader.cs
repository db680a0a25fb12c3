/*
 * Reads a .dane file into a DaneFile model. ParseFile first checks that the path names an existing
 * file with the .dane extension, then loads it as XML. It finds the root "entities" element and
 * hands each child element, together with that element's namespace attribute, to the DaneFile,
 * which builds one entity per child. A document without an "entities" root yields a DaneFile with
 * no entities.
 */
using SOLRIFEN.Dataness.Common.Configuration;
using SOLRIFEN.Dataness.Readers.Xml.Files;
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml
{
    public class DaneXmlReader : IDaneXmlReader
    {
        public DaneFile ParseFile(string path, DatanessConfiguration config)
        {
            var file = ValidateFile(path);

            return ProcessFile(file, config);
        }

        private DaneFile ProcessFile(FileInfo file, DatanessConfiguration config)
        {
            var document = new XmlDocument();

            document.Load(file.FullName);

            var daneFile = new DaneFile(file);
            var entities = document["entities"];

            if (entities != null) {
                var entityNamespace = entities.GetAttribute("namespace");

                foreach (XmlElement entity in entities) {
                    daneFile.ProcessEntity(entity, entityNamespace, config);
                }
            }

            return daneFile;
        }

        private FileInfo ValidateFile(string path)
        {
            var file = new FileInfo(path);

            // The extension comparison is ordinal and case-sensitive, so "orders.DANE" is
            // rejected.
            if (!file.Exists || !file.Extension.Equals(".dane"))
                throw new FileNotFoundException(path + " not found or wrong filetype");

            return file;
        }
    }
}
