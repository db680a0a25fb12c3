using System.IO;

namespace SOLRIFEN.Dataness.Templates;

/// <summary>
/// A folder of .dane entity files. A null or missing folder holds none.
/// </summary>
public class TemplateDirectory
{
    private readonly string? _path;

    public TemplateDirectory(string? path)
    {
        _path = path;
    }

    public IEnumerable<FileInfo> GetTemplates()
    {
        if (string.IsNullOrWhiteSpace(_path) || !Directory.Exists(_path))
            return Enumerable.Empty<FileInfo>();

        return new DirectoryInfo(_path).GetFiles("*.dane", SearchOption.TopDirectoryOnly).OrderBy(f => f.Name);
    }
}
