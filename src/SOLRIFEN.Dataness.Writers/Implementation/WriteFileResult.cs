/*
 * Immutable wrapper that carries the WriteResult for one written file.
 */
namespace SOLRIFEN.Dataness.Writers.Implementation
{
    public class WriteFileResult
    {
        public WriteResult Result { get; }

        public WriteFileResult(WriteResult result)
        {
            Result = result;
        }
    }
}
