using System.Text.RegularExpressions;

namespace SOLRIFEN.Utils.CasingStyleConverter;

public enum Casing
{
    Unchanged,
    PascalCase,
    CamelCase,
    SnakeCase
}

/// <summary>
/// Converts names between casings. Words are split at underscores, hyphens, spaces and at each
/// change from a lower-case letter or digit to an upper-case letter, so "customer_id" and
/// "CustomerId" both give the words "customer" and "id".
/// </summary>
public static class CaseConverter
{
    private static readonly Regex WordRegex = new Regex(@"[A-Z]+(?![a-z])|[A-Z]?[a-z]+|\d+", RegexOptions.Compiled);

    public static string Convert(string name, Casing casing)
    {
        if (casing == Casing.Unchanged || string.IsNullOrEmpty(name))
            return name;

        var words = WordRegex.Matches(name).Select(m => m.Value.ToLowerInvariant()).ToList();

        return casing switch
        {
            Casing.PascalCase => string.Concat(words.Select(Capitalize)),
            Casing.CamelCase => string.Concat(words.Take(1).Concat(words.Skip(1).Select(Capitalize))),
            Casing.SnakeCase => string.Join("_", words),
            _ => name
        };
    }

    private static string Capitalize(string word) => char.ToUpperInvariant(word[0]) + word.Substring(1);
}
