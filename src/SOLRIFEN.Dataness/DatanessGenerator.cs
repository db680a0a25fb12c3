/*
 * Runs one generation in two steps. Parse reads the configuration from the template folder and
 * parses each given .dane file into entities; Generate then builds the template list and passes
 * every file that each template yields to the writer, printing the outcome. Generate throws unless
 * Parse has run. Parse appends to the parsed file list on each call, so parsing twice generates
 * the earlier files' entities as well.
 */
using SOLRIFEN.Dataness.Common.Configuration;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Readers.Xml;
using SOLRIFEN.Dataness.Readers.Xml.Files;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Dataness.Writers.Templating.BusinessLogic;
using SOLRIFEN.Dataness.Writers.Templating.BusinessLogic.Base;
using SOLRIFEN.Dataness.Writers.Templating.DataAccess;
using SOLRIFEN.Dataness.Writers.Templating.DataAccess.Base;

namespace SOLRIFEN.Dataness;

/// <summary>
/// Reads the configuration and the selected .dane files of a template folder, then runs every
/// template class over them and writes each file through the code writer.
/// </summary>
public class DatanessGenerator
{
    private const string ConfigFileName = "Dataness.cfg";

    private readonly ICodeWriter _writer;
    private readonly IDbSchemaReader _schemaReader;
    private readonly ICodeGenerator _codeGenerator;
    private readonly IPathResolver _pathResolver;
    private readonly ITemplateContentProvider _templateProvider;
    /// <summary>
    /// False means a template that throws is reported on the console and the run goes on with the
    /// next template; true lets the exception leave Generate.
    /// </summary>
    private readonly bool _stopOnError;

    private DatanessConfiguration? _config;
    private readonly List<DaneFile> _files = new List<DaneFile>();

    public DatanessGenerator(ICodeWriter writer, IDbSchemaReader schemaReader, ICodeGenerator codeGenerator,
        IPathResolver pathResolver, ITemplateContentProvider templateProvider, bool stopOnError)
    {
        _writer = writer;
        _schemaReader = schemaReader;
        _codeGenerator = codeGenerator;
        _pathResolver = pathResolver;
        _templateProvider = templateProvider;
        _stopOnError = stopOnError;
    }

    public void Parse(string templatePath, IEnumerable<FileInfo> files)
    {
        // The configuration is read from Dataness.cfg directly inside templatePath, and that one
        // object is passed to every file's parse.
        _config = new DatanessConfiguration(new FileInfo(Path.Combine(templatePath, ConfigFileName)));

        var reader = new DaneXmlReader();
        foreach (var file in files)
        {
            _files.Add(reader.ParseFile(file.FullName, _config));
        }
    }

    public void Generate()
    {
        if (_config == null)
            throw new InvalidOperationException("Parse must be called before Generate");

        // The entities of all parsed files are flattened into one list, so per-entity templates
        // and ExtensionsTemplate see every file together. GetTemplates is lazy, so each template
        // is constructed only when the loop reaches it.
        foreach (var template in GetTemplates(_config, _files.SelectMany(f => f.Entities).ToList()))
        {
            // The try covers one template at a time: a failure stops that template's remaining
            // files, but files it already wrote stay written.
            try
            {
                foreach (var file in template.Generate(_writer, _codeGenerator, _pathResolver))
                {
                    var result = _writer.Write(file);
                    // Prints the writer's result, a colon, then the relative path and file name
                    // with .cs appended, e.g. Created: Base/Model.cs; the generation tests read
                    // these lines back.
                    Console.WriteLine($"{result.Result}: {Path.Combine(file.RelativePath, file.Filename)}.cs");
                }
            }
            catch (Exception ex) when (!_stopOnError)
            {
                // Only the template's class name and the message are printed, e.g. Error in
                // RepositoryTemplate: Entity not found: ...
                Console.WriteLine($"Error in {template.GetType().Name}: {ex.Message}");
            }
        }
    }

    /// <summary>
    /// Yields eleven shared templates, then those the settings switch on, then six per entity plus
    /// ValidationTemplate for tables only; two tables and one view give 11 + 3×6 + 2 = 31 before
    /// the optional ones.
    /// </summary>
    private IEnumerable<FileTemplate> GetTemplates(DatanessConfiguration config, List<DaneEntity> entities)
    {
        var nsp = _codeGenerator.NamespaceProvider;
        string daNamespace = nsp.BaseDataaccessNamespace;
        string blNamespace = nsp.BaseBusinessLogicNamespace;

        yield return new DbFactoryTemplate(_templateProvider, nsp);
        yield return new UpdatedFieldTemplate(_templateProvider, nsp);
        yield return new ModelTemplate(_templateProvider, _schemaReader, daNamespace);
        yield return new ModelCollectionTemplate(_templateProvider, daNamespace);
        yield return new BaseRepositoryTemplate(_templateProvider, _schemaReader, daNamespace);

        yield return new BaseFactoryTemplate(_templateProvider, blNamespace, daNamespace);
        yield return new BaseItemTemplate(_templateProvider, blNamespace, daNamespace);
        yield return new BaseItemCollectionTemplate(_templateProvider, blNamespace);
        yield return new BaseServiceTemplate(_templateProvider, nsp);
        yield return new BaseValidationTemplate(_templateProvider, nsp);
        yield return new CachingTemplate(_templateProvider, nsp);

        if (config.Settings.GenerateHashingUtils)
            yield return new HashingTemplate(_templateProvider, nsp);

        if (config.Settings.GenerateItemCollectionExtensions)
            yield return new ExtensionsTemplate(entities, _templateProvider, nsp);

        foreach (var entity in entities)
        {
            yield return new RepositoryTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);
            yield return new ItemTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);
            yield return new ItemCollectionTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);
            yield return new FactoryTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);
            yield return new ServiceInterfaceTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);
            yield return new ServiceTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);

            if (entity.IsTable)
                yield return new ValidationTemplate(entity, _schemaReader, _templateProvider, _codeGenerator);
        }
    }
}
