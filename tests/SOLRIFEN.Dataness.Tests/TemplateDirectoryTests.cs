/*
 * Checks that TemplateDirectory lists only the .dane files directly in its folder, and that a null
 * or missing folder gives an empty list instead of an error.
 */
using SOLRIFEN.Dataness.Templates;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

public class TemplateDirectoryTests
{
    [Fact]
    public void ListsOnlyTheDaneFilesOfTheFolder()
    {
        var dir = Directory.CreateTempSubdirectory("dataness-td-");
        try
        {
            File.WriteAllText(Path.Combine(dir.FullName, "Customer.dane"), "");
            File.WriteAllText(Path.Combine(dir.FullName, "Dataness.cfg"), "");
            File.WriteAllText(Path.Combine(dir.FullName, "notes.txt"), "");
            Directory.CreateDirectory(Path.Combine(dir.FullName, "sub"));
            File.WriteAllText(Path.Combine(dir.FullName, "sub", "Order.dane"), "");

            // The cfg, txt and nested Order.dane files are all left out, so the listing is by
            // extension and not recursive.
            Assert.Equal(new[] { "Customer.dane" }, new TemplateDirectory(dir.FullName).GetTemplates().Select(f => f.Name));
        }
        finally
        {
            dir.Delete(true);
        }
    }

    [Fact]
    public void NullOrMissingFolderGivesNone()
    {
        Assert.Empty(new TemplateDirectory(null).GetTemplates());
        // A fresh GUID name gives a folder that does not exist.
        Assert.Empty(new TemplateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).GetTemplates());
    }
}
