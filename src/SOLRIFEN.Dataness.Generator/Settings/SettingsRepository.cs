/*
 * Loads and saves client settings as clientsettings.json in a Dataness folder under the user's
 * application data. GetSettings reads the file on every call without caching. When the file is
 * missing, it saves defaults that point project storage at a Projects subfolder, so the first read
 * also creates the file. SaveSettings creates the folder before writing.
 */
using SOLRIFEN.Dataness.Generator.Settings.Models;
using System.IO;
using System.Text.Json;

namespace SOLRIFEN.Dataness.Generator.Settings
{
    static class SettingsRepository
    {
        private static DirectoryInfo ClientStoragePath => new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dataness"));
        private static FileInfo ClientSettingsFile => new FileInfo(Path.Combine(ClientStoragePath.FullName, "clientsettings.json"));
        private static DirectoryInfo DefaultProjectStoragePath => new DirectoryInfo(Path.Combine(ClientStoragePath.FullName, "Projects"));

        internal static DatanessClientSettings GetSettings()
        {
            FileInfo settingsFile = ClientSettingsFile;

            if (!settingsFile.Exists)
            {
                return CreateDefaultSettings();
            }

            string json = File.ReadAllText(settingsFile.FullName);
            // Invalid JSON throws a JsonException, while a JSON null throws the generic exception.
            return JsonSerializer.Deserialize<DatanessClientSettings>(json) ?? throw new Exception("Unable to load client settings");
        }

        internal static void SaveSettings(DatanessClientSettings settings)
        {
            string json = JsonSerializer.Serialize(settings);
            Directory.CreateDirectory(ClientStoragePath.FullName);
            File.WriteAllText(ClientSettingsFile.FullName, json);
        }

        private static DatanessClientSettings CreateDefaultSettings()
        {
            DatanessClientSettings settings = new DatanessClientSettings(DefaultProjectStoragePath.FullName);

            SaveSettings(settings);
            return settings;
        }
    }
}
