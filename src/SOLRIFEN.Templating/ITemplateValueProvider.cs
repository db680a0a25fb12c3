namespace SOLRIFEN.Templating;

/// <summary>
/// Supplies the values of a template's variables and decides which conditional sections are kept.
/// </summary>
public interface ITemplateValueProvider<T>
{
    object? GetValueForVariable(T template, string key);

    bool ShouldRender(string key);
}
