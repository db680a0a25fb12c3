/*
 * Supplies the raw text of code-generation templates, keyed by the Template enum. LoadForTemplate
 * first looks in a dictionary filled by ImportTemplates from a folder on disk, and otherwise reads
 * a resource embedded in this assembly, whose name GetFullNameForTemplate builds from the template
 * type and file name. ExportTemplates writes the embedded resources out as Folder/Name.ext files,
 * the same layout ImportTemplates reads back, so templates can be exported, edited and
 * re-imported. Until ImportTemplates runs, every lookup goes to the embedded resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace SOLRIFEN.Dataness.Templates.CSharp
{
    public class CSharpTemplateProvider : ITemplateContentProvider
    {
        /// <summary>
        /// Null until ImportTemplates is called; each import replaces it as a whole, so templates
        /// from an earlier import do not survive a later one.
        /// </summary>
        private Dictionary<Template, string> _templates;

        /// <summary>
        /// Loads the template file for our current data framework type and returns it
        /// </summary>
        public StringBuilder LoadForTemplate(IDatanessTemplate template)
        {
            // An imported template overrides the embedded one of the same name, while templates
            // missing from the import still fall back to resources. A new builder is returned on
            // every call, so callers can edit it without touching the stored text.
            if (_templates != null && _templates.ContainsKey(template.TemplateName))
            {
                return new StringBuilder(_templates[template.TemplateName]);
            }
            else
            {
                return LoadTemplateFromResources(template);
            }
        }

        private StringBuilder LoadTemplateFromResources(IDatanessTemplate template)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                // The stream is disposed after reading; when no resource matches the built name
                // the stream is null and control falls through to the throw below.
                using (Stream? templateStream = assembly.GetManifestResourceStream(GetFullNameForTemplate(template)))
                {
                    if (templateStream != null)
                    {
                        using (var sr = new StreamReader(templateStream))
                        {
                            return new StringBuilder(sr.ReadToEnd());
                        }
                    }
                }

            }
            // Reached when the resource name built by GetFullNameForTemplate matches no embedded
            // resource.
            throw new InvalidOperationException($"Unable to load template {template.TemplateName} from resources");
        }

        private string GetFullNameForTemplate(IDatanessTemplate template)
        {
            // template.Filename is appended unchanged, so any extension must already be part of
            // it; for a Method template with Filename "Get.txt" the result is
            // "SOLRIFEN.Dataness.Templates.CSharp.Templates.Methods.Get.txt".
            string format = "SOLRIFEN.Dataness.Templates.CSharp.Templates.{0}." + template.Filename;
            string foldername = null;
            switch (template.Type)
            {
                case TemplateType.Class:
                    foldername = "Classes";
                    break;
                case TemplateType.Method:
                    foldername = "Methods";
                    break;
                case TemplateType.Property:
                    foldername = "Properties";
                    break;
                case TemplateType.General:
                    foldername = "General";
                    break;
                case TemplateType.DB:
                    foldername = "DB";
                    break;
                case TemplateType.Interface:
                    foldername = "Interfaces";
                    break;
                case TemplateType.Enum:
                    foldername = "Enums";
                    break;
                case TemplateType.Partial:
                    foldername = "Partials";
                    break;
                // A type without a case here throws before any resource is searched, so each new
                // TemplateType needs a folder mapping.
                default:
                    throw new ArgumentException("Unhandled template type: " + template.Type.ToString());
            }

            return string.Format(format, foldername);
        }

        public void ImportTemplates(DirectoryInfo from)
        {
            _templates = new Dictionary<Template, string>();

            // Only direct subfolders of the given folder are scanned, and .txt files lying
            // directly in it are ignored. Dictionary.Add throws if two subfolders hold files with
            // the same template name, leaving the dictionary partly filled.
            foreach (var folder in from.GetDirectories())
            {
                foreach (var file in folder.GetFiles("*.txt", SearchOption.TopDirectoryOnly))
                {
                    // The file name without its extension must match a Template member name, other
                    // files are skipped. The subfolder name is not part of the key.
                    if (Enum.TryParse<Template>(file.Name.Replace(file.Extension, string.Empty), out Template template))
                        _templates.Add(template, File.ReadAllText(file.FullName));
                }
            }
        }

        /// <summary>
        /// Exports embedded templates to folder with folder structure 
        /// corresponding to the subfolders defined in TemplateType
        /// </summary>
        public void ExportTemplates(DirectoryInfo target)
        {
            if (!target.Exists)
                target.Create();

            Assembly assembly = Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                // Every manifest resource of this assembly is exported, not only those under the
                // Templates namespace, and an existing file at the same path is overwritten.
                foreach (var resource in assembly.GetManifestResourceNames())
                {
                    using (Stream? templateStream = assembly.GetManifestResourceStream(resource))
                    {
                        if (templateStream != null)
                        {
                            using (var sr = new StreamReader(templateStream))
                            {
                                string content = sr.ReadToEnd();
                                // GetPathForExport turns the dotted resource name into a relative
                                // Folder/Name.ext path under the target folder, and its subfolder
                                // is created on demand.
                                FileInfo file = new FileInfo(Path.Combine(target.FullName, GetPathForExport(resource)));
                                if (!file.Directory.Exists)
                                {
                                    file.Directory.Create();
                                }
                                File.WriteAllText(file.FullName, content);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the folder/filename based on the name of the embedded resource
        /// Only the last 2 parts are taken
        /// Only works if the converted template files maintain the naming of the embedded resources!
        /// </summary>
        private string GetPathForExport(string name)
        {
            string[] nameparts = name.Split('.');
            if (nameparts.Length >= 3)
            {
                // Keeps the last three dot-separated parts as folder/name.ext, so
                // "SOLRIFEN.Dataness.Templates.CSharp.Templates.Classes.Foo.txt" becomes
                // "Classes/Foo.txt". ImportTemplates can read that layout back.
                return Path.Combine(nameparts[nameparts.Length - 3], nameparts[nameparts.Length - 2] + "." + nameparts[nameparts.Length - 1]);
            }

            // A name with fewer than three dot-separated parts cannot yield both a folder and a
            // file name with extension.
            throw new Exception("Unable to get path for " + name);
        }
    }
}
