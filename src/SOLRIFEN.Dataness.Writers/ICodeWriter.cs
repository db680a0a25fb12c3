/*
 * Contract for persisting one OutputFile and reporting the outcome as a WriteFileResult.
 */
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Output;

namespace SOLRIFEN.Dataness.Writers;

public interface ICodeWriter
{
    WriteFileResult Write(OutputFile file);
}
