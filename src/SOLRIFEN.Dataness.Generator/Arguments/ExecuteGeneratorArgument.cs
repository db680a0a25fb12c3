/*
 * Pairs a project item with a file sequence, so both can be passed together as one argument.
 */
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;

namespace SOLRIFEN.Dataness.Generator.Arguments;

internal class ExecuteGeneratorArgument
{
	public ExecuteGeneratorArgument(ProjectItem project, IEnumerable<FileInfo> files)
	{
		Project = project;
		Files = files;
	}

	public ProjectItem Project { get; }
	public IEnumerable<FileInfo> Files { get; }
}
