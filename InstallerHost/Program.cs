// InstallerHost: a short example host for the two installer actions, 004 (CreateOtoAccessInstallPathAndCopyFiles.myInstaller)
// and 013 (PermissionWriter.CustomInstaller), which Mono's installutil cannot drive. It does the installer host's part and
// no more: it gives the installer a context made from its own command line and calls Install.
// Usage: mono InstallerHost.exe 004|013 [/key=value ...]
using System;
using System.Collections;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

namespace InstallerHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            Installer installer = args[0] == "004" ? new CreateOtoAccessInstallPathAndCopyFiles.myInstaller() : (Installer)new PermissionWriter.CustomInstaller();
            string[] parameters = args.Skip(1).Select(a => a.TrimStart('/', '-')).ToArray();
            installer.Context = new InstallContext(null, parameters);
            // Mono's InstallContext lower-cases the values; they are set back as given, as .NET's keeps them.
            foreach (string p in parameters.Where(p => p.Contains("=")))
                installer.Context.Parameters[p.Remove(p.IndexOf('='))] = p.Substring(p.IndexOf('=') + 1);
            IDictionary stateSaver = new Hashtable();
            installer.Install(stateSaver);
            // .NET's Installer.Install raises AfterInstall itself; Mono's raises nothing.
            if (Type.GetType("Mono.Runtime") != null)
                typeof(Installer).GetMethod("OnAfterInstall", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { stateSaver });
        }
    }
}
