using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Each test drives the installers through the example host, InstallerHost.exe, run as its own process the way the
// README runs it: Mono fixes the registry folder per process, so each run points MONO_REGISTRY_PATH at a folder of its own.
// Mono keeps each registry key as a folder named in lower case under its hive's folder; the tests make keys that way.
public class InstallerHostTests
{
    static int Host(string registry, out string error, params string[] args)
    {
        var start = new ProcessStartInfo("mono", "InstallerHost.exe \"" + string.Join("\" \"", args) + "\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true,
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
        };
        start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (Process host = Process.Start(start))
        {
            error = host.StandardError.ReadToEnd();
            host.WaitForExit();
            return host.ExitCode;
        }
    }

    static string NewFolder(string path)
    {
        Directory.CreateDirectory(path);
        return path;
    }

    // The Windows form of a path, as a setup passes it; MONO_IOMAP=all maps it back.
    static string Win(string path)
    {
        return path.Replace('/', '\\');
    }

    [Fact]
    public void InstallRecordsTheProgramFolderAndCopiesOnlyNewerFiles()
    {
        string root = NewFolder(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        string registry = Path.Combine(root, "reg"), program = Path.Combine(root, "program");
        NewFolder(Path.Combine(registry, "ClassesRoot/installer/assemblies", Win(program).Replace('\\', '|') + "|otoaccess.exe"));
        NewFolder(Path.Combine(registry, "LocalMachine/software/ia/otoaccess"));
        string source = NewFolder(Path.Combine(root, "setup")), bin = NewFolder(Path.Combine(program, "bin"));
        File.WriteAllText(Path.Combine(source, "Lang.dll"), "newer");
        File.WriteAllText(Path.Combine(bin, "Lang.dll"), "older");
        File.SetLastWriteTime(Path.Combine(bin, "Lang.dll"), new DateTime(2001, 1, 1));
        File.WriteAllText(Path.Combine(source, "Text.dll"), "older");
        File.SetLastWriteTime(Path.Combine(source, "Text.dll"), new DateTime(2001, 1, 1));
        File.WriteAllText(Path.Combine(bin, "Text.dll"), "up to date");

        string error;
        Assert.Equal(0, Host(registry, out error, "004", "/filename1=" + Win(Path.Combine(source, "Lang.dll")),
            "/filename2=" + Win(Path.Combine(source, "Text.dll")), "/destination=bin"));

        Assert.Contains(">" + Win(program) + "</value>",
            File.ReadAllText(Path.Combine(registry, "LocalMachine/software/ia/otoaccess/languagepackage/values.xml")));
        Assert.Equal("newer", File.ReadAllText(Path.Combine(bin, "Lang.dll")));
        Assert.Equal("up to date", File.ReadAllText(Path.Combine(bin, "Text.dll")));
    }

    // A program found under Assemblies is recorded even when no key under HKLM\Software\IA\OtoAccess exists yet.
    [Fact]
    public void InstallRecordsTheProgramFolderWithoutItsSoftwareKey()
    {
        string root = NewFolder(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        string registry = Path.Combine(root, "reg"), program = Path.Combine(root, "program");
        NewFolder(Path.Combine(registry, "ClassesRoot/installer/assemblies", Win(program).Replace('\\', '|') + "|otoaccess.exe"));

        string error;
        Assert.Equal(0, Host(registry, out error, "004", "/destination=bin"));
        Assert.Contains(">" + Win(program) + "</value>",
            File.ReadAllText(Path.Combine(registry, "LocalMachine/software/ia/otoaccess/languagepackage/values.xml")));
    }

    // Under Mono reading or setting an access list throws PlatformNotSupportedException, so a key or folder that is found ends
    // in the installer's own "Unable to set ... permissions" error; with IGNORE every error is passed over.
    [Fact]
    public void AfterInstallReachesEachKeyAndFolderAndRefusesAnUnknownHive()
    {
        string root = NewFolder(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        string registry = Path.Combine(root, "reg");
        NewFolder(Path.Combine(registry, "LocalMachine/software/permtest"));
        string error;

        Assert.Equal(1, Host(registry, out error, "013", @"/REG=HKLM\Software\PermTest"));
        Assert.Contains("Unable to set registry permissions", error);
        Assert.Equal(1, Host(registry, out error, "013", "/DIR=" + Win(root)));
        Assert.Contains("Unable to set directory permissions", error);
        Assert.Equal(1, Host(registry, out error, "013", @"/REG=HKXX\Software\PermTest"));
        Assert.Contains("Invalid subkey", error);
        Assert.Equal(0, Host(registry, out error, "013", @"/REG=HKLM\Software\Missing", "/DIR=" + Win(root) + @"\missing"));
        Assert.Equal(0, Host(registry, out error, "013", @"/REG=HKXX\Software,HKLM\Software\PermTest", "/DIR=" + Win(root), "/IGNORE"));
    }
}
