/*
 * Client settings serialized with System.Text.Json under the key projectStoragePath, built through
 * its single constructor when deserialized.
 */
using System.Text.Json.Serialization;

namespace SOLRIFEN.Dataness.Generator.Settings.Models
{
    internal class DatanessClientSettings
    {
        [JsonPropertyName("projectStoragePath")]
        public string ProjectStoragePath { get; set; }

        public DatanessClientSettings(string projectStoragePath)
        {
            ProjectStoragePath = projectStoragePath;
        }
    }
}
