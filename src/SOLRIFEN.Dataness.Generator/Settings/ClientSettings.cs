/*
 * Exposes the project storage folder as a property backed by the settings file: each get reads the
 * file anew, and each set reads, changes and saves it.
 */
using SOLRIFEN.Dataness.Generator.Settings.Models;
using System.IO;

namespace SOLRIFEN.Dataness.Generator.Settings
{
    static class ClientSettings
    {
        public static DirectoryInfo ClientProjectsStoragePath
        {
            get => new DirectoryInfo(SettingsRepository.GetSettings().ProjectStoragePath);
            set
            {
                DatanessClientSettings settings = SettingsRepository.GetSettings();
                settings.ProjectStoragePath = value.FullName;
                SettingsRepository.SaveSettings(settings);
            }
        }
    }
}
