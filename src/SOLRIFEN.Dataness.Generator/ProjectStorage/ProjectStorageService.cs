/*
 * Keeps each project as one .dprj JSON file in the storage folder named by the client settings.
 * GetProjects reads every top-level .dprj file there, StoreProject gives a new project a unique
 * file name and writes it, and MoveProjectFiles relocates the files. One static lock serializes
 * folder creation, reads, writes and moves. ReadFile takes the lock again while GetProjects holds
 * it, which C# lock allows on the same thread. The folder path is read from settings on each call,
 * so a changed setting applies at once.
 */
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;
using SOLRIFEN.Dataness.Generator.Settings;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json;

namespace SOLRIFEN.Dataness.Generator.ProjectStorage
{
    static class ProjectStorageService
    {
        private static object _lock = new object();
        internal static void InitializeStorage()
        {
            lock (_lock)
            {
                DirectoryInfo projectStoragePath = ClientSettings.ClientProjectsStoragePath;
                if (!projectStoragePath.Exists)
                {
                    projectStoragePath.Create();
                }
            }
        }

        internal static IList<ProjectItem> GetProjects()
        {
            lock (_lock)
            {
                DirectoryInfo projectStoragePath = ClientSettings.ClientProjectsStoragePath;
                List<ProjectItem> projects = new List<ProjectItem>();

                // GetFiles throws DirectoryNotFoundException when the folder is missing, so
                // InitializeStorage has to run first.
                var files = projectStoragePath.GetFiles("*.dprj", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    var project = ReadFile(file);
                    // A file that deserializes to null is skipped, but malformed JSON throws and
                    // aborts the whole listing.
                    if (project != null)
                    {
                        projects.Add(project);
                    }
                }

                return projects;
            }
        }

        internal static void StoreProject(string name, string daPath, string blPath, string templatePath)
        {
            StoreProject(new ProjectItem(name, daPath, blPath, templatePath));
        }

        internal static void StoreProject(ProjectItem item)
        {
            // A project loaded from disk keeps its FileName, so saving it overwrites its own file;
            // only a new project gets a fresh name.
            if (item.FileName is null)
            {
                item.FileName = GetValidFileName(item.Name);
            }

            WriteFile(item);
        }

        /// <summary>
        /// Example: "Sales DB" becomes "Sales_DB.dprj". A name that cleans to the file of a stored
        /// project gets a number, such as "Sales_DB_2.dprj", so no project is overwritten.
        /// </summary>
        private static string GetValidFileName(string? name)
        {
            // A null name throws here; spaces become underscores before the invalid characters are
            // stripped.
            name = name.Replace(" ", "_");
            foreach (char c in Path.GetInvalidFileNameChars()) { name = name.Replace(c.ToString(), ""); }
            if (!name.EndsWith(".dprj")) { name += ".dprj"; }
            string baseName = Path.GetFileNameWithoutExtension(name);
            // The counter starts at 2 and rises while the name is taken, e.g. with Sales_DB.dprj
            // and Sales_DB_2.dprj present it yields Sales_DB_3.dprj.
            for (int i = 2; File.Exists(Path.Combine(ClientSettings.ClientProjectsStoragePath.FullName, name)); i++) { name = $"{baseName}_{i}.dprj"; }

            return name;
        }

        private static ProjectItem? ReadFile(FileInfo file)
        {
            lock (_lock)
            {
                // The text is turned back into UTF-8 bytes because the serializer reads from a
                // stream.
                string json = File.ReadAllText(file.FullName);
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    var serializer = new DataContractJsonSerializer(typeof(ProjectItem));
                    var project = (ProjectItem?)serializer.ReadObject(ms);

                    if (project is not null)
                    {
                        // FileName is not in the JSON, so it comes from the file actually read,
                        // which ties later saves to that file.
                        project.FileName = file.Name;
                    }

                    return project;
                }
            }
        }

        private static void WriteFile(ProjectItem item)
        {
            // Checked before locking, so nothing is written without a target file.
            if (item.FileName is null)
            {
                throw new InvalidOperationException("Cannot store file when filename is null");
            }

            lock (_lock)
            {
                using (var ms = new MemoryStream())
                {
                    var serializer = new DataContractJsonSerializer(item.GetType());
                    serializer.WriteObject(ms, item);

                    byte[] jsonBytes = ms.ToArray();
                    string json = Encoding.UTF8.GetString(jsonBytes, 0, jsonBytes.Length);

                    // WriteAllText creates or overwrites the file but needs the storage folder to
                    // exist.
                    File.WriteAllText(Path.Combine(ClientSettings.ClientProjectsStoragePath.FullName, item.FileName), json);
                }
            }
        }

        internal static void MoveProjectFiles(DirectoryInfo newPath)
        {
            lock (_lock)
            {
                var files = ClientSettings.ClientProjectsStoragePath.GetFiles("*.dprj", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    // MoveTo throws if newPath already holds a file of that name, leaving earlier
                    // files moved and later ones in place; the storage path setting is not changed
                    // here.
                    file.MoveTo(Path.Combine(newPath.FullName, file.Name));
                }
            }
        }
    }
}
