/*
 * Writes generated files into the data access or business logic project. Each OutputFile's layer
 * picks a project file, whose folder plus the file's relative path gives the target directory;
 * that directory is created if missing, and the file name gets ".cs" added. Existing files are
 * left alone unless the output file allows overriding, and the result reports Created, Overridden
 * or Skipped. The writer builds the ProjectFilesManager, which checks both paths on construction,
 * and hands it to the code generator it exposes.
 */
namespace SOLRIFEN.Dataness.Writers.CSharp
{
    using Implementation;
    using System;

    using System.IO;

    using SOLRIFEN.Dataness.DataTypes;
    using SOLRIFEN.Dataness.Templates;
    using SOLRIFEN.Dataness.Writers.CSharp.Files;
    using SOLRIFEN.Dataness.Writers.Output;

    public class CSharpWriter : ICodeWriter, IPathResolver
    {
        private CSharpCodeGenerator _codegen;
        public CSharpWriter(string dataAccessProjectPath, string businessLogicProjectPath, ITemplateContentProvider templateProvider, IDataTypeCollectionProvider dataTypeCollectionProvider, IColumnNameFormatter? columnNameFormatter = null)
        {
            ProjectFiles = new ProjectFilesManager(dataAccessProjectPath, businessLogicProjectPath);
            // The optional formatter is passed on even when it is null.
            _codegen = new CSharpCodeGenerator(ProjectFiles, columnNameFormatter, dataTypeCollectionProvider);
            TemplateProvider = templateProvider;
        }

        public ICodeGenerator Generator => _codegen;

        internal ProjectFilesManager ProjectFiles { get; }

        public IPathResolver PathResolver => this;
        public ITemplateContentProvider TemplateProvider { get; init; }

        public WriteFileResult Write(OutputFile file)
        {
            // Stays Skipped unless the target is missing or may be overwritten.
            WriteResult result = WriteResult.Skipped;
            FileInfo output = GetOutputFilePath(file);
            if (!output.Exists || file.OverrideExisting)
            {
                // Existence is read before writing, so the status describes the file as it was
                // before this call.
                result = output.Exists ? WriteResult.Overridden : WriteResult.Created;
                File.WriteAllText(output.FullName, file.FileContent);
            }

            return new WriteFileResult(result);
        }

        private FileInfo GetOutputFilePath(OutputFile file)
        {
            // The project file's folder is the root for everything written to that layer.
            DirectoryInfo rootLocation = GetProjectFile(file).DirectoryName != null ?
                new DirectoryInfo(GetProjectFile(file).DirectoryName!) :
                throw new Exception("Unable to generate output directory for " + file.Filename);

            DirectoryInfo directory = new DirectoryInfo(Path.Combine(rootLocation.FullName, file.RelativePath));
            if (!directory.Exists)
            {
                // Create also makes any missing parent folders along the path.
                directory.Create();
            }

            return new FileInfo(Path.Combine(directory.FullName, file.Filename + ".cs"));
        }

        private FileInfo GetProjectFile(OutputFile file)
        {
            switch (file.Layer)
            {
                case Common.Enums.ApplicationLayer.Dataaccess:
                    return ProjectFiles.DataAccessProjectFile;
                case Common.Enums.ApplicationLayer.BusinessLogic:
                    return ProjectFiles.BusinessLogicProjectFile;
                default:
                    // Any layer other than the two handled ones cannot be mapped to a project.
                    throw new Exception($"Unhandled directory: {file.Layer}");
            }
        }

        public string GetPathFromNamespace(string entityNamespace)
        {
            // For example, "Sales.Orders" becomes "Sales/Orders" on Linux; empty segments are
            // dropped by the split.
            return new CSharpNamespace(entityNamespace).ToPath();
        }
    }
}
