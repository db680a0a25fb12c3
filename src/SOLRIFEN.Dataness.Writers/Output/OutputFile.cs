/*
 * Immutable description of one generated file: its name, relative folder, rendered text, layer and
 * whether an existing file may be replaced. The constructor renders the CodeBuilder once, so later
 * changes to that builder do not change FileContent or LinesOfCode.
 */
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Writers.Formatting;

namespace SOLRIFEN.Dataness.Writers.Output;

public class OutputFile
{
    public OutputFile(string filename, string relativePath, CodeBuilder fileContent, 
        bool overrideExisting, ApplicationLayer layer)
    {
        Filename = filename;
        RelativePath = relativePath;
        FileContent = fileContent.ToString();
        OverrideExisting = overrideExisting;
        Layer = layer;
        LinesOfCode = fileContent.LinesOfCode;
    }

    public string Filename { get; }

    public string RelativePath { get; }

    public string FileContent { get; }

    public bool OverrideExisting { get; }

    public ApplicationLayer Layer { get; }

    public int LinesOfCode { get; }
}
