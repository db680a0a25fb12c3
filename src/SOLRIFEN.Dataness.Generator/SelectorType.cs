/*
 * Distinguishes whether a selection targets a single file or a folder.
 */
namespace SOLRIFEN.Dataness.Generator;

public enum SelectorType
{
	File,
	Folder
}
