/*
 * Common base for file templates. It owns a TemplateProcessor that loads raw template text through
 * the content provider and fills placeholders by calling GetValueForVariable on this object or on
 * another value provider. The processed text is wrapped in a CodeBuilder, which normalizes
 * indentation, and GenerateOutputFile turns it into an OutputFile. It also holds helpers that
 * derive field names and camel-case argument names from column names.
 */
using SOLRIFEN.Dataness.Writers.Formatting;
using SOLRIFEN.Templating;
using System;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Output;

namespace SOLRIFEN.Dataness.Writers.Templating.Base
{
    public abstract class FileTemplate : ITemplateValueProvider<Template>
    {
        private TemplateProcessor<Template> _templateProcessor;
        protected const string BaseNamespaceName = "Base";
        private ITemplateContentProvider _templateContentProvider;

        protected FileTemplate(ITemplateContentProvider templateContentProvider)
        {
            // The processor calls LoadTemplateForProcessor only when a template is processed,
            // after construction, so _templateContentProvider is already assigned by then.
            this._templateProcessor = new TemplateProcessor<Template>(LoadTemplateForProcessor);
            this._templateContentProvider = templateContentProvider;
        }

        protected ITemplateContentProvider ContentProvider => this._templateContentProvider;

        /// <summary>
        /// Namespace parts prepended for base classes, holding the single segment "Base".
        /// </summary>
        protected readonly string[] BaseNamespacePrepend = [BaseNamespaceName];

        public abstract IEnumerable<OutputFile> Generate(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver);

        protected OutputFile GenerateOutputFile(string className, CodeBuilder fileContent, 
            string relativePath, bool overrideExisting, ApplicationLayer layer )
        {
            return new OutputFile(className, relativePath, fileContent, overrideExisting, layer);
        }

        private string? LoadTemplateForProcessor(Template template)
        {
            // Maps the Template value to its definition through DatanessTemplates and returns the
            // loaded content as text.
            return this._templateContentProvider.LoadForTemplate(DatanessTemplates.GetTemplate(template)).ToString();
        }

        protected CodeBuilder GetTemplateContent(Template template)
        {
            return GetTemplateContent(template, this);
        }

        /// <summary>
        /// Lets a different value provider fill the placeholders of the same template while reusing
        /// this object's loader.
        /// </summary>
        protected CodeBuilder GetTemplateContent(Template template, ITemplateValueProvider<Template> valueProvider)
        {
            return new CodeBuilder(this._templateProcessor.GetProcessedTemplate(template, valueProvider));
        }

        /// <summary>
        /// For example, OrderId becomes _orderId, and a name of up to two characters is lowercased
        /// whole, so ID becomes _id. A null or blank name is returned unchanged. This uses
        /// culture-sensitive lowering, whereas FormatCamelCase uses the invariant culture.
        /// </summary>
        protected string ToVariableName(string columnName)
        {
            if (string.IsNullOrWhiteSpace(columnName))
                return columnName;

            if (columnName.Length <= 2)
                return "_" + columnName.ToLower();

            return $"_{char.ToLower(columnName[0])}{columnName.Substring(1)}";
        }

        /// <summary>
        /// For example, OrderId becomes orderId and ID becomes id, while a null or blank name is
        /// returned unchanged.
        /// </summary>
        protected string FormatCamelCase(string columnName)
        {
            if (string.IsNullOrWhiteSpace(columnName))
                return columnName;

            if (columnName.Length <= 2)
                return columnName.ToLowerInvariant();

            return $"{char.ToLowerInvariant(columnName[0])}{columnName.Substring(1)}";
        }

        public abstract object? GetValueForVariable(Template template, string key);

        public virtual bool ShouldRender(string key)
        {
            return false;
        }
    }
}
