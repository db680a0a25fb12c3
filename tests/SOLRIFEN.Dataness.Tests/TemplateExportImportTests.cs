/*
 * Round-trips the embedded C# templates through disk. ExportTemplates writes each embedded
 * resource as a file in a subfolder of the target. ImportTemplates reads edited files back, so
 * that later lookups through the same provider return the file's text instead of the embedded one.
 */
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Templates.CSharp;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

public class TemplateExportImportTests
{
    [Fact]
    public void ExportWritesEachEmbeddedTemplateUnderItsFolder()
    {
        var provider = new CSharpTemplateProvider();
        var dir = Directory.CreateTempSubdirectory("dataness-export-");
        try
        {
            provider.ExportTemplates(dir);

            var files = dir.GetFiles("*", SearchOption.AllDirectories);
            // Exactly one file for each manifest resource in the provider's assembly.
            Assert.Equal(typeof(CSharpTemplateProvider).Assembly.GetManifestResourceNames().Length, files.Length);
            foreach (var file in files)
            {
                // Each file, one folder deep, is a Template member whose own resource (looked up in
                // its TemplateType's folder) has the exported text.
                Assert.Equal(dir.FullName, file.Directory!.Parent!.FullName);
                // Each file name without its extension must parse as a Template member.
                Assert.True(Enum.TryParse(Path.GetFileNameWithoutExtension(file.Name), out Template member), file.FullName);
                // The file's text must equal what the provider returns for that member.
                Assert.Equal(File.ReadAllText(file.FullName), provider.LoadForTemplate(DatanessTemplates.GetTemplate(member)).ToString());
            }
        }
        finally
        {
            dir.Delete(true);
        }
    }

    [Fact]
    public void ImportedTemplatesReplaceTheEmbeddedOnes()
    {
        var provider = new CSharpTemplateProvider();
        var dir = Directory.CreateTempSubdirectory("dataness-import-");
        try
        {
            provider.ExportTemplates(dir);
            // Before import the embedded text gives "using X;" once the namespace is filled in.
            Assert.Equal("using X;", DatanessTemplates.GetNamespaceReference(provider, "X").ToString());

            File.WriteAllText(Path.Combine(dir.FullName, "General", "Namespace_Reference.txt"), "global using <%NAMESPACE%>;");
            // A file that matches no template; import must not fail on it.
            File.WriteAllText(Path.Combine(dir.FullName, "General", "Notes.txt"), "not a template");
            provider.ImportTemplates(dir);

            // The imported text is now used, with <%NAMESPACE%> replaced by X.
            Assert.Equal("global using X;", DatanessTemplates.GetNamespaceReference(provider, "X").ToString());
        }
        finally
        {
            dir.Delete(true);
        }
    }
}
