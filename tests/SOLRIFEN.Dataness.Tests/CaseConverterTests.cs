/*
 * Checks CaseConverter on snake_case and PascalCase input in all four casings.
 */
using SOLRIFEN.Utils.CasingStyleConverter;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

public class CaseConverterTests
{
    /// <summary>
    /// CustomerID splits into Customer and ID because [A-Z]+(?![a-z]) takes the upper-case run at
    /// the end, so the snake form is customer_id.
    /// </summary>
    [Theory]
    [InlineData("customer_id", Casing.PascalCase, "CustomerId")]
    [InlineData("customer_id", Casing.CamelCase, "customerId")]
    [InlineData("customer_id", Casing.SnakeCase, "customer_id")]
    [InlineData("FirstName", Casing.PascalCase, "FirstName")]
    [InlineData("FirstName", Casing.CamelCase, "firstName")]
    [InlineData("FirstName", Casing.SnakeCase, "first_name")]
    [InlineData("CustomerID", Casing.SnakeCase, "customer_id")]
    [InlineData("first_Name", Casing.Unchanged, "first_Name")]
    public void Converts(string name, Casing casing, string expected)
    {
        Assert.Equal(expected, CaseConverter.Convert(name, casing));
    }
}
