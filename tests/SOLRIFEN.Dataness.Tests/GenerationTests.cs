/*
 * Exercises the generator end to end with the MySQL reader, writer and type mapping. The first
 * test builds and runs generated projects, checks the program's OK steps in order, then generates
 * again to check that Base files are rewritten and the rest are skipped. The second checks that an
 * entity naming a missing table is reported per template and that stopOnError turns this into an
 * exception. Generate captures the console, since DatanessGenerator reports results only there.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using MySql.Data.MySqlClient;
using SOLRIFEN.Dataness.Generator.Implementation;
using SOLRIFEN.Dataness.Readers.Database.MySql;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Templates.CSharp;
using SOLRIFEN.Dataness.Templates.CSharp.MySql;
using SOLRIFEN.Dataness.Writers.CSharp;
using SOLRIFEN.Utils.CasingStyleConverter;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

/// <summary>
/// End to end: generates Sample/Shop.dane into two fresh projects the way the desktop program does
/// (MainWindow.ExecuteGenerator), builds them with a console program (Sample/Program.cs.txt) and
/// runs that against MariaDB. Failures show the generator's lines and the build errors; the
/// temporary folder is kept then.
/// </summary>
public class GenerationTests
{
    /// <summary>
    /// DATANESS_TEST_DB replaces the default local connection string; WriteConfig also takes the
    /// database name from it.
    /// </summary>
    private static readonly string ConnectionString = Environment.GetEnvironmentVariable("DATANESS_TEST_DB")
        ?? "Server=127.0.0.1;Port=3306;Database=dataness_test;User ID=dataness;Password=dataness;SslMode=Disabled";

    /// <summary>
    /// The three projects form a chain: the app references the business project, which references
    /// data access, the only one that pulls in the MySQL client package.
    /// </summary>
    private const string DaProject = "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net10.0</TargetFramework><Nullable>enable</Nullable><ImplicitUsings>enable</ImplicitUsings></PropertyGroup>"
        + "<ItemGroup><PackageReference Include=\"MySql.Data\" Version=\"26.10.0\" /></ItemGroup></Project>";
    private const string BlProject = "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net10.0</TargetFramework><Nullable>enable</Nullable><ImplicitUsings>enable</ImplicitUsings></PropertyGroup>"
        + "<ItemGroup><ProjectReference Include=\"../SampleDA/SampleDA.csproj\" /></ItemGroup></Project>";
    private const string AppProject = "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><OutputType>Exe</OutputType><TargetFramework>net10.0</TargetFramework><Nullable>enable</Nullable><ImplicitUsings>enable</ImplicitUsings></PropertyGroup>"
        + "<ItemGroup><ProjectReference Include=\"../SampleBL/SampleBL.csproj\" /></ItemGroup></Project>";

    /// <summary>
    /// The OK lines the sample program must print, in exactly this order.
    /// </summary>
    private static readonly string[] Steps = { "insert", "load", "update", "list", "paged", "array", "manual", "cache", "orders", "view", "validation", "delete" };

    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time, so Sample is found beside
    /// the source rather than the build output.
    /// </summary>
    private static string SampleFolder([CallerFilePath] string path = "") => Path.Combine(Path.GetDirectoryName(path)!, "Sample");

    [Fact]
    public void GeneratedProjectsBuildAndRunAgainstMariaDb()
    {
        // Everyone's runs share the database, so they take turns; the lock ends with the connection,
        // which is not pooled so that it really closes.
        using var db = new MySqlConnection(new MySqlConnectionStringBuilder(ConnectionString) { Pooling = false }.ConnectionString);
        db.Open();
        // Waits up to 900 seconds for the named lock; the command timeout matches so the client
        // does not give up first.
        new MySqlCommand("SELECT GET_LOCK('dataness_generation_test', 900)", db) { CommandTimeout = 900 }.ExecuteScalar();
        // Runs Sample/schema.sql as one command before anything is generated.
        new MySqlCommand(File.ReadAllText(Path.Combine(SampleFolder(), "schema.sql")), db).ExecuteNonQuery();

        // Each run gets its own temporary folder, removed only at the end of a passing test.
        var root = Directory.CreateTempSubdirectory("dataness-gen-").FullName;
        var templates = WriteConfig(root);
        File.Copy(Path.Combine(SampleFolder(), "Shop.dane"), Path.Combine(templates, "Shop.dane"));

        var da = Write(root, "SampleDA/SampleDA.csproj", DaProject);
        var bl = Write(root, "SampleBL/SampleBL.csproj", BlProject);
        // Copied into SampleBL so it compiles together with the generated business code.
        Write(root, "SampleBL/Manual/Manual.cs", File.ReadAllText(Path.Combine(SampleFolder(), "Manual.cs.txt")));
        var app = Write(root, "SampleApp/SampleApp.csproj", AppProject);
        Write(root, "SampleApp/Program.cs", File.ReadAllText(Path.Combine(SampleFolder(), "Program.cs.txt")));

        // Only the first generation's lines go into Report; the second run's lines are compared
        // directly.
        var first = Generate(da, bl, templates);
        string Report(string what) => $"{what}\nFolder (kept): {root}\n--- Generator output ---\n{string.Join("\n", first)}";

        // Build servers are disabled so no compiler process outlives the test, and only errors are
        // logged.
        var build = Run(root, "build", app, "--disable-build-servers", "-nologo", "-v:q", "-clp:ErrorsOnly");
        // Duplicate lines are dropped before the errors are shown.
        Assert.True(build.ExitCode == 0, Report("--- Build errors ---\n" + string.Join("\n", build.Output.Split('\n').Distinct())));
        // Checked after the build so that build errors are reported first.
        Assert.True(first.All(l => l.StartsWith("Created: ")), Report("The first generation did not only create files."));

        // Starts the built app through dotnet from the default Debug output path, with the
        // connection string as its only argument.
        var run = Run(root, Path.Combine(root, "SampleApp/bin/Debug/net10.0/SampleApp.dll"), ConnectionString);
        Assert.True(run.ExitCode == 0 && run.Output.Contains("DONE"), Report("--- Program output ---\n" + run.Output));
        // l[4..] drops "OK: " and Trim removes a trailing \r, so "OK: insert\r" gives insert.
        Assert.Equal(Steps, run.Output.Split('\n').Where(l => l.StartsWith("OK: ")).Select(l => l[4..].Trim()));

        // Files in a Base folder are the generator's own and are rewritten; the others are the user's.
        var second = Generate(da, bl, templates);
        // "Created: Base/Model.cs" becomes "Base/Model.cs", then "Overridden: Base/Model.cs"; a
        // path without a Base folder gets "Skipped: ". Both separators are split on, and the order
        // must match as well.
        var expected = first.Select(l => l.Substring(l.IndexOf(' ') + 1))
            .Select(p => (p.Split('/', '\\').Contains("Base") ? "Overridden: " : "Skipped: ") + p);
        Assert.Equal(expected, second);
        Assert.Contains("Overridden: " + Path.Combine("Base", "Model.cs"), second);
        Assert.Contains("Skipped: " + Path.Combine("Shop", "Services", "CustomerService.cs"), second);

        Directory.Delete(root, true);
    }

    [Fact]
    public void FailingTemplateIsReportedAndTheRunGoesOnUnlessStopOnError()
    {
        var root = Directory.CreateTempSubdirectory("dataness-err-").FullName;
        var templates = WriteConfig(root);
        // One entity whose table does not exist: the shared templates still succeed, while
        // templates that look up its table fail.
        Write(templates, "Missing.dane", "<entities namespace=\"Shop\"><entity name=\"Ghost\"><db table=\"gen_no_such_table\" /></entity></entities>");
        var da = Write(root, "SampleDA/SampleDA.csproj", DaProject);
        var bl = Write(root, "SampleBL/SampleBL.csproj", BlProject);

        var lines = Generate(da, bl, templates);
        Assert.Contains("Created: " + Path.Combine("Base", "Model.cs"), lines);
        // These lines start with "Error in" instead of a result because the catch prints the
        // template's class name.
        Assert.Contains(lines, l => l.StartsWith("Error in RepositoryTemplate: Entity not found"));
        Assert.Contains(lines, l => l.StartsWith("Error in ServiceTemplate: Entity not found"));

        // Generate restores the console in its finally before the exception leaves; Assert.Throws
        // checks the exact type Exception, not a subclass.
        Assert.Throws<Exception>(() => Generate(da, bl, templates, stopOnError: true));
        Directory.Delete(root, true);
    }

    /// <summary>
    /// The template folder with Sample/Dataness.cfg pointed at the test database.
    /// </summary>
    private static string WriteConfig(string root)
    {
        var templates = Directory.CreateDirectory(Path.Combine(root, "templates")).FullName;
        var config = new XmlDocument();
        config.Load(Path.Combine(SampleFolder(), "Dataness.cfg"));
        // A missing /config/db element makes the cast give null and SetAttribute throw.
        var dbElement = (XmlElement)config.SelectSingleNode("/config/db")!;
        dbElement.SetAttribute("connectionstring", ConnectionString);
        dbElement.SetAttribute("database", new MySqlConnectionStringBuilder(ConnectionString).Database);
        config.Save(Path.Combine(templates, "Dataness.cfg"));
        return templates;
    }

    private static List<string> Generate(string da, string bl, string templates, bool stopOnError = false)
    {
        // The console is redirected because DatanessGenerator prints each result there; the
        // finally restores it even when stopOnError makes Generate throw.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            var templateProvider = new CSharpTemplateProvider();
            // The writer also supplies the code generator and serves as the path resolver.
            var writer = new CSharpWriter(da, bl, templateProvider, new MySqlDataTypeMappingProvider(), new ColumnFormatter(Casing.PascalCase));
            var dataness = new DatanessGenerator(writer, new MySqlDbSchemaReader(), writer.Generator, writer, templateProvider, stopOnError);
            // The files the desktop program lists for selection, all selected.
            dataness.Parse(templates, new TemplateDirectory(templates).GetTemplates());
            dataness.Generate();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Empty lines are dropped and each line is trimmed, so a \r from Windows line ends never
        // reaches the comparisons.
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
    }

    private static string Write(string root, string relativePath, string content)
    {
        var path = Path.Combine(root, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// Runs dotnet with the given arguments in folder and returns its exit code and all of its
    /// output.
    /// </summary>
    private static (int ExitCode, string Output) Run(string folder, params string[] arguments)
    {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var argument in arguments)
            info.ArgumentList.Add(argument);
        // The test host's MSBuild settings would steer the nested build.
        foreach (var key in info.Environment.Keys.Where(k => k.StartsWith("MSBuild", StringComparison.OrdinalIgnoreCase)).ToList())
            info.Environment.Remove(key);

        using var process = Process.Start(info)!;
        // Standard error is read asynchronously while standard output is read to the end, so
        // neither pipe filling up can block the child.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Standard error is appended after standard output, so errors on either stream reach the
        // report.
        return (process.ExitCode, output + error.Result);
    }
}
