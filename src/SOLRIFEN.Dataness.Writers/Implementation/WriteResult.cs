/*
 * Outcome of writing one generated file: left as it was, newly created, or overwritten.
 */
namespace SOLRIFEN.Dataness.Writers.Implementation
{
    public enum WriteResult
    {
        Skipped,
        Created,
        Overridden
    }
}
