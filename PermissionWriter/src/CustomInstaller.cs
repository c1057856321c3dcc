/*
 * Runs as an installer custom action that, after installation, grants the built-in Users group
 * access to the registry keys and directories named in the install context's REG and DIR
 * parameters. The AfterInstall handler first reads the DEBUG and IGNORE flags into fields, and
 * both setter methods consult those fields. Each setter splits its parameter on commas and
 * resolves each entry. It then takes the entry's current access list with an added allow rule from
 * a helper and writes that list back. Failures abort the install by throwing unless IGNORE is
 * given, in which case the entry is skipped. Uninstall does nothing.
 */
#region Using directives

using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Configuration.Install;

#endregion

namespace PermissionWriter
{
    /// <summary>
    /// RunInstaller(true) lets installation tools such as InstallUtil discover and run this
    /// installer.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class CustomInstaller : System.Configuration.Install.Installer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// True when the DEBUG parameter is present; it makes each step show a message box.
        /// </summary>
        private bool debug;
        /// <summary>
        /// True when the IGNORE parameter is present; failing entries are then skipped instead of
        /// throwing.
        /// </summary>
        private bool ignoreErrors;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }                
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AfterUninstall += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_AfterUninstall);
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_AfterInstall);
        }

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public CustomInstaller()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Code generated code further
        /// <summary>
        /// Only the presence of a parameter is tested, so DEBUG or IGNORE with any value enables
        /// that flag.
        /// </summary>
        private void CustomInstaller_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            debug = Context.Parameters["DEBUG"] != null;
            if (debug)
                System.Windows.Forms.MessageBox.Show("DEBUG is set. Attach to process now.");

            // Both flags must be set before the setter calls below, because those methods read the
            // fields rather than the parameters.
            ignoreErrors = Context.Parameters["IGNORE"] != null;
            SetRegistryPermissions(Context.Parameters["REG"]);
            SetDirectoryPermissions(Context.Parameters["DIR"]);
            if (debug)
                System.Windows.Forms.MessageBox.Show("PermissionWriters' job is ended.");
            
        }

        private void CustomInstaller_AfterUninstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Expects comma-separated entries of the form HIVE\Sub\Key, for example
        /// "HKLM\Software\Foo, HKCU\Software\Bar".
        /// </summary>
        private void SetRegistryPermissions(String regs)
        {
            if (regs == null) return;

            String[] rKeys = regs.Split(new Char[] { ',' });

            foreach (String regkey in rKeys)
            {
                if (debug) System.Windows.Forms.MessageBox.Show("REG:" +regkey);

                // Entries shorter than five trimmed characters (a four-letter hive plus at least
                // one more character) are skipped silently, even in debug mode.
                if (regkey.Trim().Length >= 5)
                {
                    // Only the first four characters are compared, upper-cased invariantly, so
                    // "hklm\..." matches HKLM.
                    String hive = regkey.Trim().Substring(0, 4).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                    // The limit of 2 splits at the first backslash only: "HKLM\Software\Foo" gives
                    // "HKLM" and "Software\Foo", and the second part becomes the subkey.
                    String[] keywords = regkey.Split(new String[] { @"\" }, 2, StringSplitOptions.None);
                    
                    String subkey;
              
                    // An entry with no backslash is skipped, whether or not IGNORE is set.
                    if (keywords.Length==2)
                        subkey = keywords[1];
                    else 
                    {
                        if (debug)
                            System.Windows.Forms.MessageBox.Show("Wrong key format: " + regkey);
                        continue; 
                    }

                    Microsoft.Win32.RegistryKey rKey = null;

                    try
                    {
                        switch (hive)
                        {
                            case "HKLM":
                                // Opening with writable true is needed for the SetAccessControl
                                // call below. A missing key yields null rather than an exception.
                                rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey, true);
                                break;
                            case "HKCU":
                                rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subkey, true);
                                break;
                            case "HKCR":
                                rKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subkey, true);
                                break;
                            case "HKCC":
                                rKey = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(subkey, true);
                                break;
                            default:
                                {
                                    // The ArgumentException is thrown inside the try, so the catch
                                    // below turns it into an InstallException.
                                    if (!ignoreErrors)
                                        throw new ArgumentException("Registry hive not set.");
                                    else
                                        continue;
                                }
                        }
                    }
                    catch (Exception e)
                    {
                        // With IGNORE set, rKey stays null and the entry falls through to the
                        // not-found branch.
                        if (!ignoreErrors)
                            throw new InstallException("Invalid subkey \n\r " +
                            "Format is: [HKLM|HKCC|HKCU|HKCR]\\Key\\SubKey");
                    }

                    // A missing key is never treated as an error; it is only reported in debug
                    // mode.
                    if (rKey == null)
                    {
                        if (debug)
                            System.Windows.Forms.MessageBox.Show("Key not found:" + regkey);
                    }
                    else
                    {
                        try
                        {
                            // The helper returns the key's existing access list with the new rule
                            // merged in, so existing rules are kept when it is written back.
                            RegistrySecurity rSecurity = GetRegSecuritySettings(rKey);
                            rKey.SetAccessControl(rSecurity);
                        }
                        catch (Exception e)
                        {
                            if (!ignoreErrors)
                                throw new InstallException("Unable to set registry permissions:\n\r" + regkey);
                        }
                    }
                }
            }

        }

        private void SetDirectoryPermissions(String dirs)
        {
            if (dirs == null) return;
            // Entries are trimmed individually below, so spaces after commas are tolerated.
            String[] fsEntries = dirs.Split(new Char[] { ',' });
            foreach (String fsEntry in fsEntries)
            {   
                if (debug) System.Windows.Forms.MessageBox.Show("Path:" + fsEntry);

                System.IO.DirectoryInfo dInfo = null;

                try
                {
                    dInfo = new System.IO.DirectoryInfo(fsEntry.Trim());
                    // Missing directories are skipped regardless of IGNORE.
                    if (!dInfo.Exists) { 
                        if (debug) 
                            System.Windows.Forms.MessageBox.Show("Path not found: " +fsEntry.Trim()); 
                        continue; 
                    }
                }
                catch (Exception e)
                {
                    // Unlike the registry path, this rethrows the original exception, for example
                    // from an invalid path, instead of wrapping it.
                    if (!ignoreErrors)
                        throw;
                }

                // If the DirectoryInfo constructor failed under IGNORE, dInfo is still null and
                // the entry is skipped here.
                if (dInfo != null)
                {
                    try
                    {                        
                        DirectorySecurity fsSecurity = GetDirSecuritySettings(dInfo);
                        // Writes the merged access list back to the directory by its full path.
                        Directory.SetAccessControl(dInfo.FullName, fsSecurity);
                    }
                    catch (Exception e)
                    {
                        if (!ignoreErrors)
                            throw new InstallException("Unable to set directory permissions:\n\r" + fsEntry);
                    }
                }
            }
        }

        /// <summary>
        /// The key's own access list with read and write rights added for the users group.
        /// </summary>
        private static RegistrySecurity GetRegSecuritySettings(Microsoft.Win32.RegistryKey rKey)
        {
            // Resolving the well-known SID gives the Users group's local account name without
            // hard-coding it.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            NTAccount ntAccount = sid.Translate(typeof(NTAccount)) as NTAccount;
            RegistrySecurity rs = rKey.GetAccessControl();
            
            // ContainerInherit with no propagation flags applies the rule to this key and lets its
            // subkeys inherit it.
            RegistryAccessRule rule =
            new RegistryAccessRule(ntAccount, RegistryRights.ReadKey | RegistryRights.WriteKey | RegistryRights.Delete, InheritanceFlags.ContainerInherit,
            PropagationFlags.None, AccessControlType.Allow);

            // AddAccessRule merges the new rule with any allow rule already held by the same
            // account.
            rs.AddAccessRule(rule);

            return rs;

        }

        /// <summary>
        /// The folder's own access list with modify rights on it and everything below added for the
        /// users group.
        /// </summary>
        private static DirectorySecurity GetDirSecuritySettings(System.IO.DirectoryInfo dInfo)
        {
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            NTAccount ntAccount = sid.Translate(typeof(NTAccount)) as NTAccount;

            DirectorySecurity sd = dInfo.GetAccessControl();
            // ObjectInherit and ContainerInherit make files and subfolders below the directory
            // inherit Modify as well.
            FileSystemAccessRule rule =
            new FileSystemAccessRule(ntAccount,
            FileSystemRights.Modify,
            InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None,
            AccessControlType.Allow);
            
            sd.AddAccessRule(rule);

            return sd;

        }
        }
    }
