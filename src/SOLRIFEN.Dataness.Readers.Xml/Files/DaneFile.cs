/*
 * Holds the entities parsed from one source file, in document order. Each entity is built from its
 * XML element and tagged with the file's name, without its directory.
 */
using SOLRIFEN.Dataness.Common.Configuration;
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files
{
    public class DaneFile
    {
        private List<DaneEntity> _entities;

        public string FileName { get; }

        internal DaneFile(FileInfo file)
        {
            FileName = file.Name;
            _entities = new List<DaneEntity>();
        }

        internal void ProcessEntity(XmlElement entity, string? entityNamespace, DatanessConfiguration config)
        {
             _entities.Add(new DaneEntity(entity, entityNamespace, FileName, config));
        }

        /// <summary>
        /// A read-only view over the internal list; entities can be added only through
        /// ProcessEntity.
        /// </summary>
        public IReadOnlyCollection<DaneEntity> Entities => _entities;
    }
}
