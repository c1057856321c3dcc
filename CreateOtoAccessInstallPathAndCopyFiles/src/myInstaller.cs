/*
 * Runs at install time to find the target application's install folder in the registry and copy
 * files named in installer parameters into a subfolder of it. Install first scans the subkey names
 * under HKEY_CLASSES_ROOT\Installer\Assemblies for the executable's name. On a match it turns the
 * name into a folder path and stores that path under HKLM in the LanguagePackage key. Otherwise it
 * falls back to the InstallPath value of the HKLM key. If a folder was found and parameters exist,
 * a parameter whose key contains "destination" picks the subfolder, and each "filename"
 * parameter's file is copied there unless the existing copy is not older.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Data;
using System.IO;
using System.Linq;
using System.Diagnostics;
using Microsoft.Win32; // necessary for registry access

namespace CreateOtoAccessInstallPathAndCopyFiles
{
  /// <summary>
  /// RunInstaller(true) lets installer tools discover and run this class as a custom action.
  /// </summary>
  [RunInstaller(true)]
  public class myInstaller : Installer
  {
    /// <summary>
    /// Created in InitializeComponent and released in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    // Add custom installer code.
    public myInstaller()
    {
      // Flushes every trace line at once, so the log keeps each step even if a later step throws.
      Trace.AutoFlush = true;

      Trace.WriteLine("Constructor in myInstaller instantiated.");
      InitializeComponent();
    }

    public override void Install(IDictionary stateSaver)
    {
      // Runs the base installer's own install work before the custom steps below.
      base.Install(stateSaver);
      Trace.WriteLine("Install called");

      // Variables
      string strOtoAccessDirectoryComplete = "";
      // Stays empty until a folder is found; the fallback and the copy phase both test it against
      // "".
      string strOtoAccessDirectory = "";
      int i;

      // OA is installed by deploying app via Visual Studio
      // In this scenario the Registry Key will be:
      // \HKEY_CLASSES_ROOT\Installer\Assemblies\*\OtoAccess|exe
      RegistryKey rkeyRoot = Registry.ClassesRoot;
      RegistryKey rkeyInstallerRoot = rkeyRoot.OpenSubKey("Installer");
      RegistryKey rkeyAssemblies;

      if (rkeyInstallerRoot != null)
      {
        rkeyAssemblies = rkeyRoot.OpenSubKey("Installer").OpenSubKey("Assemblies");

        if (rkeyAssemblies != null)
        {
          using (RegistryKey rkeyNew = rkeyRoot.OpenSubKey("Installer").OpenSubKey("Assemblies"))
          {
            Trace.WriteLine("Assemblies in Registry found...");
            Trace.WriteLine(@"Installer->Assemblies in Root will be searched.");
            foreach (string strSubkeyName in rkeyNew.GetSubKeyNames())
            {
              Trace.WriteLine(string.Format(" Valuename is:{0}", strSubkeyName));
              // The match is case-insensitive, and the first matching subkey wins because of the
              // break below.
              if (strSubkeyName.IndexOf("OtoAccess.exe", StringComparison.OrdinalIgnoreCase) >= 0)
              {
                // Subkey names encode a path with '|' for '\', e.g. "C:|Apps|X|<exe>" becomes
                // "C:\Apps\X\<exe>".
                strOtoAccessDirectoryComplete = strSubkeyName.Replace("|", "\\");
                Trace.WriteLine(string.Format(" strOtoAccessDirectoryComplete is:{0}", strOtoAccessDirectoryComplete));
                // Cuts from "\<exe>" onward, leaving "C:\Apps\X" with no trailing backslash, the
                // same form as InstallPath in the fallback.
                strOtoAccessDirectory = strOtoAccessDirectoryComplete.Remove(strOtoAccessDirectoryComplete.IndexOf("\\OtoAccess.exe", 0, StringComparison.OrdinalIgnoreCase));
                // CreateSubKey opens the key or creates it, so the value is written even on a
                // first run.
                RegistryKey rkeyLocalMachineOtoAccess = Registry.LocalMachine.CreateSubKey(@"Software\IA\OtoAccess");
                RegistryKey rkeyLanguagePackage = rkeyLocalMachineOtoAccess.CreateSubKey("LanguagePackage");
                rkeyLanguagePackage.SetValue("OtoAccessInstallPath", strOtoAccessDirectory);
                break;
              }
            }
          }
        }
        else
        {
          Trace.WriteLine("Assemblies in Registry not found...");
        }  // Registry Key != null;
      }
      else
      {
        Trace.WriteLine("Installer in Registry not found...");
      }  // Registry Key != null;

      // Used only when the Assemblies search found nothing.
      if (strOtoAccessDirectory == "")
      {
        // OA was installed classic: SQL and OA separately
        Trace.WriteLine("OA hasn't been found yet - try to look after InstallPath in LOCAL_MACHINE\\Software\\IA\\OtoAccess");

        // rkeyLocalMachine.GetValue("InstallPath") delivers InstallPath which is without END-\!
        RegistryKey rkeyLocalMachine = Registry.LocalMachine;
        RegistryKey rkeyLocalMachineOtoAccess = rkeyLocalMachine.OpenSubKey(@"Software\IA\OtoAccess");

        if (rkeyLocalMachineOtoAccess != null)
        {
          strOtoAccessDirectory = rkeyLocalMachineOtoAccess.GetValue("InstallPath").ToString();
          Trace.WriteLine(string.Format("Key found - retrieved InstallPath which is :{0}", strOtoAccessDirectory));
          // Appends the executable name so both branches leave the complete path set, which the
          // copy phase requires.
          strOtoAccessDirectoryComplete = strOtoAccessDirectory + @"\OtoAccess.exe";
          Trace.WriteLine(string.Format(" strOtoAccessDirectoryComplete is:{0}", strOtoAccessDirectoryComplete));
        }

      }  // look in SOFTWARE|OtoAccess for InstallPath


     if (Context.Parameters.Count > 0 && strOtoAccessDirectoryComplete != "" && strOtoAccessDirectory != "")
      {
        // If no parameter key contains "destination", this stays "" and files go straight into the
        // install folder.
        String strDestination = "";  // will contain '\????' e.g. '\\bin'

        // Find destination
        foreach (string Key in Context.Parameters.Keys)
        {
          Key.ToLower();
          if (Key.Contains("destination"))
          {
            strDestination = Context.Parameters[Key];  // will contain '\bin' or '????'
            if (strDestination[0] != '\\'){
              // Ensures the folder and subfolder concatenate correctly, e.g. "C:\Apps\X" + "\bin".
              strDestination = @"\"+ strDestination;  // add front-\: '\\bin'
            }  // if
            break;
          }  // if
        }  // foreach
        Trace.WriteLine(strDestination);

        foreach (string Key in Context.Parameters.Keys)
        {
          // Initialize variable
          string strFileName = "";
          String strSourceFilename = "";

          // Substring matching lets several parameters such as "filename1" and "filename2" each
          // name a file.
          if (Key.Contains("filename"))
          {
            strSourceFilename = Context.Parameters[Key];
            Trace.WriteLine(strSourceFilename);

            // Extract File-Name
            for (i = (strSourceFilename.Length - 1); i > 0; i--)
            {
              if (strSourceFilename[i] == '\\')
              {
                strFileName = strSourceFilename.Substring(i);
                Trace.WriteLine("Do " + strOtoAccessDirectory + strDestination + strFileName + " exists?");
                if (System.IO.File.Exists(strOtoAccessDirectory + strDestination + strFileName))
                {
                  Trace.WriteLine(strOtoAccessDirectory + strDestination + strFileName + " exists");

                  // Check Modify Date                 
                  DateTime lastWriteTimeDestination;
                  lastWriteTimeDestination = System.IO.File.GetLastWriteTime(strOtoAccessDirectory + strDestination + strFileName);
                  FileVersionInfo FileVersionInfoDestination = FileVersionInfo.GetVersionInfo(@strOtoAccessDirectory + strDestination + strFileName);
                  DateTime lastWriteTimeSource;
                  lastWriteTimeSource = System.IO.File.GetLastWriteTime(strSourceFilename);
                  FileVersionInfo FileVersionInfoSource = FileVersionInfo.GetVersionInfo(@strSourceFilename);

                  // Copies only when the installed file's last-write time is strictly earlier;
                  // equal or newer files are left alone.
                  if (lastWriteTimeDestination.CompareTo(lastWriteTimeSource) < 0)
                  {
                    Trace.WriteLine("Copying file " + strSourceFilename + " to " + strOtoAccessDirectory + strDestination + strFileName);
                    if (System.IO.File.Exists(strOtoAccessDirectory + strDestination + strFileName))
                    {
                      // File.Copy without an overwrite flag throws if the target exists, so the
                      // old file is deleted first.
                      System.IO.File.Delete(strOtoAccessDirectory + strDestination + strFileName);
                    }
                    System.IO.File.Copy(strSourceFilename, strOtoAccessDirectory + strDestination + strFileName);
                  } // check Modify Date
                }
                else
                {
                  Trace.WriteLine("Copying file " + strSourceFilename + " to " + strOtoAccessDirectory + strDestination + strFileName + " because it isn't already in the folder");
                  // File.Copy does not create folders, so the destination subfolder must already
                  // exist.
                  System.IO.File.Copy(strSourceFilename, strOtoAccessDirectory + strDestination + strFileName);
                }
                // Ends the backward scan once the file-name boundary has been handled.
                break;  // stop for
              }  // if
            } // for
          } // if "filename"
        }  // foreach
      }  // parameter > 0
    }  // public Install()
  } // public class
} // namespace
