using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Starts the SQL Server stand-in (stubs/SqlServer) on a free loopback port with a fresh data
/// folder and 005's MIA schema, and stops it on Dispose. Linked into the test projects that need
/// a database.
/// </summary>
public sealed class SqlServerStub : IDisposable
{
    public readonly string ConnectionString;
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "sqlstub-" + Guid.NewGuid().ToString("N"));
    readonly Process process;

    public SqlServerStub() : this(false) { }

    /// <summary>browser: also answer the SQL Server Browser (UDP 1434) for &lt;machine&gt;\ZALNERO.</summary>
    public static SqlServerStub Start(bool browser) { return new SqlServerStub(browser); }

    SqlServerStub(bool browser)
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "ZenveNo.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
        string args = string.Format("\"{0}\" --port 0 --data \"{1}\" --schema \"{2}\"{3}",
            Path.Combine(root, "stubs", "SqlServer", "bin", "Debug", "SqlServerStub.exe"), DataFolder,
            Path.Combine(root, "ZenveNo.WELBEVIO", "sql", "MIA.sql"), browser ? "" : " --no-browser");
        process = Process.Start(new ProcessStartInfo("mono", args) { UseShellExecute = false, RedirectStandardOutput = true });
        string line = process.StandardOutput.ReadLine();
        if (line == null || !line.StartsWith("port ")) throw new InvalidOperationException("SqlServerStub did not start");
        ConnectionString = "Data Source=127.0.0.1," + line.Substring(5) + ";Initial Catalog=MIA;User ID=sa;Password=x;Pooling=false";
    }

    public SqlConnection Open()
    {
        SqlConnection connection = new SqlConnection(ConnectionString);
        connection.Open();
        return connection;
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.WaitForExit();
        if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
    }
}
