/*
 * Main window that picks a module from the command-line arguments, opens the matching database
 * application and hands control to a ModuleLauncher. The constructor tests the arguments against
 * setting values in a fixed order, and for the first match it calls AtlasDatabase.Create with that
 * application id and stores AtlasDatabase.Instance in database. Unhandled dispatcher exceptions
 * are written to a log file in the temp folder before the process exits with code 1. With no
 * recognised argument, the process exits with code 0.
 */
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using ZALNERO.Atlas.Interface.Properties;
using ZALNERO.Database.AtlasDatabase;
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Threading;
using File = System.IO.File;

namespace ZALNERO.Atlas.Interface
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set in the constructor from AtlasDatabase.Instance right after the matching Create call;
        /// it stays null when no argument matched.
        /// </summary>
        private readonly IDatabase database;

        public MainWindow()
        {
            InitializeComponent();
            // Built from the full argument array, whose first element is the executable path.
            var arguments = new Arguments(Environment.GetCommandLineArgs());

            // Registered before any database is created, so exceptions thrown while selecting the
            // module are logged too. Any failure while logging, disconnecting or exiting is
            // swallowed by the empty catch.
            Application.Current.DispatcherUnhandledException += (sender, args) =>
            {
                try
                {
                    var tempPath = Path.GetTempPath();
                    // Produces one file per process name and day; StreamWriter overwrites an
                    // existing file, so a later crash on the same day replaces the earlier log.
                    var logFileName = Path.Combine(tempPath, Process.GetCurrentProcess().ProcessName + "_" + DateTime.Now.Date.ToISO8601String() + ".txt");

                    using (var writer = new StreamWriter(logFileName))
                    {
                        writer.WriteLine($"Arguments: \n{Environment.CommandLine}");
                        writer.WriteLine("Message: \n" + args.Exception.Message);
                        writer.WriteLine("\nHelp link: \n" + args.Exception.HelpLink);
                        writer.WriteLine("\nSource: \n" + args.Exception.Source);
                        writer.WriteLine("\nStackTrace: \n" + args.Exception.StackTrace);
                        writer.WriteLine($"\nTargetSite: \n{args.Exception.TargetSite}");
                        writer.Flush();
                    }

                    // Disconnects, then exits with code 1, which tells a crash apart from the code
                    // 0 used by the normal exit paths.
                    database.Disconnect();
                    Environment.Exit(1);
                }
#pragma warning disable RECS0022 // A catch clause that catches System.Exception and has an empty body
                catch
#pragma warning restore RECS0022 // A catch clause that catches System.Exception and has an empty body
                {
                }
            };

            // Nullable so it stays unset until a branch matches; module.Value below depends on a
            // match, because the unmatched branch exits.
            Module? module = null;

            // The checks run in this order, so when several recognised arguments are present, the
            // first one listed here decides the module.
            if (arguments.Contains(Settings.Default.AbrisArgument))
            {
                AtlasDatabase.Create(Applications.AbrisMfc);
                database = AtlasDatabase.Instance;
                module = Module.ABRIS;
            }
            else if (arguments.Contains(Settings.Default.AssrArgument))
            {
                AtlasDatabase.Create(Applications.AssrMfc);
                database = AtlasDatabase.Instance;
                module = Module.ASSR;
            }
            else if (arguments.Contains(Settings.Default.EpArgument))
            {
                AtlasDatabase.Create(Applications.EpMfc);
                database = AtlasDatabase.Instance;
                module = Module.EP;
            }
            else if (arguments.Contains(Settings.Default.DpArgument))
            {
                AtlasDatabase.Create(Applications.DpMfc);
                database = AtlasDatabase.Instance;
                module = Module.DPOAE;
            }
            else if (arguments.Contains(Settings.Default.TeArgument))
            {
                AtlasDatabase.Create(Applications.TeMfc);
                database = AtlasDatabase.Instance;
                module = Module.TEOAE;
            }
            else if (arguments.Contains(Settings.Default.SVVArgument))
            {
                // This relaunches the application under a new name.

                if (!Environment.GetCommandLineArgs()[0].Contains("OtoAccess.exe"))
                    Relaunch();

                // Reached in the copied executable, or when Relaunch returned early for lack of a
                // second argument; otherwise Relaunch ends the process through Close.
                AtlasDatabase.Create(Applications.Csvv);
                database = AtlasDatabase.Instance;
                module = Module.SVV;
            }
            else if (arguments.Contains(Settings.Default.EscArgument))
            {
                AtlasDatabase.Create(Applications.EyeSeeCam);
                database = AtlasDatabase.Instance;
                module = Module.EYESEECAM;
            }
            else if (arguments.Contains(Settings.Default.VngArgument))
            {
                AtlasDatabase.Create(Applications.VngMfc);
                database = AtlasDatabase.Instance;
                module = Module.VNG;
            }
            else
            {
                // No recognised argument, so the process exits before any database is opened.
                Environment.Exit(0);
            }

            if (AtlasDatabase.Instance != null)
            {
                // Access is restricted when the Session permission lacks the Create flag.
                bool restrictAccess = AtlasDatabase.Permissions.GetPermission(PermissionObject.Session).HasFlag(Crud.Create) == false;
                var launcher = new ModuleLauncher(database);
                // Close is passed as the callback so the launched module ends the process through
                // the same disconnect-and-exit path.
                launcher.Launch(module.Value, Close, restrictAccess);
            }

            if (database.SelectedPatient == null)
                Environment.Exit(0);
        }

        /// <summary>
        /// Copies the executable into the temp folder as OtoAccess.exe and starts that copy
        /// with the first command-line argument, then exits.
        /// </summary>
        private void Relaunch()
        {
            string filePath = Environment.GetCommandLineArgs()[0];
            // With no second argument there is nothing to forward, so the method returns and the
            // constructor continues in the current process.
            if (Environment.GetCommandLineArgs().Length == 1) return;
            string screeningArg = Environment.GetCommandLineArgs()[1];
            string newExePath = Path.Combine(Path.GetTempPath(), "OtoAccess.exe");

            // Deletes any older copy first, because File.Copy without overwrite throws when the
            // target file exists.
            if (File.Exists(newExePath))
                File.Delete(newExePath);

            File.Copy(filePath, newExePath);

            // Forwards only the first argument after the executable path; any further arguments
            // are dropped.
            Process.Start(newExePath, screeningArg);

            Close();
        }

        /// <summary>
        /// Serves both as the launcher's exit callback and as the end of Relaunch; the
        /// null-conditional skips Disconnect when no database was created.
        /// </summary>
        public void Close()
        {
            database?.Disconnect();
            Environment.Exit(0);
        }

        /// <summary>
        /// Application id strings passed to AtlasDatabase.Create, one for each module branch in the
        /// constructor.
        /// </summary>
        private static class Applications
        {
            public const string EpMfc = "A6F99CAF-3CEC-442F-81FC-303348107730";
            public const string AssrMfc = "EFAA0B25-2BAA-4195-91C7-93672CEFB243";
            public const string DpMfc = "39C0C866-BA25-4B5B-B13F-2FB4E276C52C";
            public const string TeMfc = "8E8D05A2-063A-40EA-83F2-6A3EA064BC5C";
            public const string AbrisMfc = "FFBF564D-59B5-48CC-A085-24CBC57B6770";
            public const string EyeSeeCam = "C3536980-9E94-47D3-A084-A7A3906CB229";
            public const string VngMfc = "27DB40ED-86A4-4C2A-A772-956120331462";
            public const string Csvv = "401ADC6D-458A-4E36-A463-47A31D586719";
        }
    }
}
