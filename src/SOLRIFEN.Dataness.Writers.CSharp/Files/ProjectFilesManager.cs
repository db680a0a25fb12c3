/*
 * Holds the two project files the writer targets and checks them when built: both must exist and
 * both must have the ".csproj" extension, otherwise the constructor throws. Other code reads them
 * to locate output folders and to derive base namespaces.
 */
namespace SOLRIFEN.Dataness.Writers.CSharp.Files
{
    using System;
    using System.IO;
    internal class ProjectFilesManager
    {
        private FileInfo _dataAccessProjectFile;
        private FileInfo _businessLogicProjectFile;

        public ProjectFilesManager(string dataAccessProjectPath, string businessLogicProjectPath)
        {
            _dataAccessProjectFile = new FileInfo(dataAccessProjectPath);
            _businessLogicProjectFile = new FileInfo(businessLogicProjectPath);

            // Validation runs only here, so a file deleted later is not detected by this class.
            ValidateFiles();
        }

        private void ValidateFiles()
        {
            // Existence is checked before extension, so a missing file reports not found even if
            // its extension is also wrong.
            if (!_dataAccessProjectFile.Exists)
            {
                throw new FileNotFoundException("Dataaccess project file not found");
            }

            if (!_businessLogicProjectFile.Exists)
            {
                throw new FileNotFoundException("BusinessLogic project file not found");
            }

            // String.Equals is ordinal and case-sensitive, so ".CSPROJ" is rejected.
            if (!_dataAccessProjectFile.Extension.Equals(".csproj"))
            {
                throw new InvalidOperationException("Unable to parse Dataaccess file of type " + _dataAccessProjectFile.Extension);
            }

            if (!_businessLogicProjectFile.Extension.Equals(".csproj"))
            {
                throw new InvalidOperationException("Unable to parse Business Logic file of type " + _businessLogicProjectFile.Extension);
            }
        }

        internal FileInfo DataAccessProjectFile { get => _dataAccessProjectFile; }
        internal FileInfo BusinessLogicProjectFile { get => _businessLogicProjectFile; }
    }
}
