/*
 * Project record persisted as JSON by DataContractJsonSerializer, which writes only the members
 * marked DataMember and does not run the constructor when reading.
 */
using SOLRIFEN.Dataness.Generator.Enums;
using SOLRIFEN.Utils.CasingStyleConverter;
using System.Runtime.Serialization;

namespace SOLRIFEN.Dataness.Generator.ProjectStorage.Models
{
    [DataContract]
    internal class ProjectItem
    {
        [DataMember]
        public string? Name { get; set; }

        [DataMember]
        public string? DataAccessPath { get; set; }

        [DataMember]
        public string? BusinessLogicPath { get; set; }

        [DataMember]
        public string? TemplatePath { get; set; }

        /// <summary>
        /// Not serialized: ProjectStorageService fills it from the file read or from the name on
        /// first save, and it decides which file a save overwrites.
        /// </summary>
        public string? FileName { get; set; }

        [DataMember]
        public DatabaseEngine? DatabaseEngine { get; set; }

        [DataMember]
        public Casing? Casing { get; internal set; }

        internal ProjectItem(string name, string dataAccessPath, string businessLogicPath, string templatePath)
        {
            this.Name = name;
            this.DataAccessPath = dataAccessPath;
            this.BusinessLogicPath = businessLogicPath;
            this.TemplatePath = templatePath;
        }
    }
}
