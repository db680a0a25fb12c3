/*
 * Maps a namespace to the relative folder path where a generated file is placed.
 */
namespace SOLRIFEN.Dataness.Writers.Implementation
{
    public interface IPathResolver
    {
        string GetPathFromNamespace(string entityNamespace);
    }
}
