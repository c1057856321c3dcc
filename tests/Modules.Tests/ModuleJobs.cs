using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;
using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.Shell;
using File = System.IO.File;

// What a measuring run needs, laid out once: the SQL Server stand-in, an install folder with the
// module folders, their .i2a files and the stand-in measuring program, InstallPath and DSN in a
// registry of this run, and an instrument in each module's hardware group.
public sealed class InstallFixture : IDisposable
{
    public readonly SqlServerStub Db = new SqlServerStub();
    public readonly string Root = Path.Combine(Path.GetTempPath(), "modules-" + Guid.NewGuid().ToString("N"));
    readonly string registryPath = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");

    public InstallFixture()
    {
        // Mono takes the registry folder when this test domain first opens a key.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        string repo = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "ZenveNo.sln"))) repo = Path.GetDirectoryName(repo.TrimEnd('/'));
        string program = Path.Combine(repo, "stubs", "MeasuringProgram", "bin", "Debug", "MeasuringProgram.exe");
        foreach (string folder in new[] { "ERA", "TEOAE", "DPOAE", "VNG", "IAP" })
        {
            Directory.CreateDirectory(Folder(folder));
            File.Copy(program, Folder(folder) + (folder == "IAP" ? "IADBWIN.EXE" : "MeasuringProgram.exe"));
        }
        foreach (string config in new[] { "ERA/Ep10", "ERA/Ep15", "ERA/Ep25", "ERA/EclipseEP", "TEOAE/EclipseTE", "DPOAE/EclipseDP" })
            File.WriteAllText(Folder(config) + ".i2a", "\"ZenmeTo\",\"MeasuringProgram.exe\"\r\n");
        File.WriteAllText(Folder("VNG") + "VN1.i2a", "\"ZenmeTo\",\"" + Folder("VNG") + "MeasuringProgram.exe\"\r\n");

        Registry.LocalMachine.CreateSubKey(@"Software\Evrovex\ZenmeTo").SetValue("InstallPath", Folder(""));
        Application.CommonAppDataRegistry.SetValue("DSN", Db.ConnectionString);
        foreach (string[] i in new[] { new[] { "ABRIS", "Eclipse" }, new[] { "EPx5", "Eclipse" }, new[] { "TEOAE", "Eclipse" },
            new[] { "DPOAE", "Eclipse" }, new[] { "VNG", "VNG" }, new[] { "IAP", "AC40", "3", "9600" } })
            AddInstrument(i[0], i[1], i.Length > 2 ? int.Parse(i[2]) : 0, i.Length > 2 ? int.Parse(i[3]) : 0);
    }

    public string Folder(string name)
    {
        return Path.Combine(Root, "install") + "/" + name + (name.Contains("/") ? "" : "/");
    }

    // As the setup dialog's instruments tab adds one: named after its group and port, in the clinic.
    public void AddInstrument(string group, string hardware, int comport, int baudRate)
    {
        using (SqlConnection cn = Db.Open())
        {
            HardwareGroup software = new HardwareGroup { Connection = cn, GroupName = group };
            software.Load();
            Hardware model = new Hardware { Connection = cn, InstrumentName = hardware };
            model.Load();
            new Instrument { Connection = cn, FirmId = 1, GroupId = software.Id, HardwareId = model.Id, InstrumentName = hardware + (comport == 0 ? " on USB" : " on COM" + comport),
                Comport = comport, BaudRate = baudRate, Usb = comport == 0 }.SaveNew();
        }
    }

    public void Dispose()
    {
        Db.Dispose();
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registryPath);
        Application.CommonAppDataRegistry.Flush();
        Registry.LocalMachine.OpenSubKey(@"Software\Evrovex\ZenmeTo").Flush();
        Directory.Delete(Root, true);
    }
}

// Measuring runs as a user starts them: the shell (Program.Main), the client chosen in the MIA window,
// the module activated through its entry in the Modules menu, the stand-in measuring program started
// from the install folder; afterwards the sessions and tests stored for the client. Steps run on the
// UI thread from a timer; MessageBoxes are answered (No, or a test's answer) as they open and their captions noted.
public class ModuleJobs : IClassFixture<InstallFixture>
{
    readonly InstallFixture install;
    readonly System.Collections.Generic.List<string> boxes = new System.Collections.Generic.List<string>();
    DialogResult answer = DialogResult.No;

    public ModuleJobs(InstallFixture install)
    {
        this.install = install;
    }

    // A step gets the shell and its MIA and says whether it is done; it is tried again until it is.
    delegate bool Step(ShellForm shell, Mia mia);

    void Run(params Step[] steps)
    {
        int next = 0;
        bool busy = false;
        Exception failure = null;
        DateTime deadline = DateTime.Now.AddSeconds(120);
        ThreadExceptionEventHandler failed = (sender, e) => failure = e.Exception;
        Application.ThreadException += failed;
        try
        {
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    ShellForm shell = Application.OpenForms.OfType<ShellForm>().FirstOrDefault();
                    if (box != null)
                    {
                        boxes.Add(box.Text);
                        box.DialogResult = answer;
                    }
                    else if (busy)
                    {
                    }
                    else if (next == steps.Length || failure != null || DateTime.Now > deadline)
                    {
                        // A measuring program still running (its cpr.iad still there) may finish first, within a bound.
                        if (!Directory.GetFiles(install.Folder(""), "cpr.iad", SearchOption.AllDirectories).Any() || DateTime.Now > deadline.AddSeconds(30))
                        {
                            foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList()) form.Close();
                        }
                    }
                    else if (shell != null && shell.IsHandleCreated)
                    {
                        busy = true;
                        shell.BeginInvoke((MethodInvoker)delegate
                        {
                            try { if (steps[next](shell, shell.Modules.OfType<Mia>().Single())) next++; }
                            catch (Exception e) { failure = e; }
                            busy = false;
                        });
                    }
                };
                timer.Start();
                typeof(ShellForm).Assembly.EntryPoint.Invoke(null, null);
            }
        }
        finally
        {
            Application.ThreadException -= failed;
        }
        if (failure != null) throw new Exception("step " + (next + 1) + " failed", failure);
        Assert.True(next == steps.Length, "stopped before step " + (next + 1));
    }

    // The client's row chosen in the MIA window.
    static Step Choose(string lastName)
    {
        return (shell, mia) =>
        {
            ListView clients = (ListView)mia.Controls["listViewClients"];
            clients.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == lastName).Selected = true;
            return mia.CurrentClientId != 0;
        };
    }

    // The module's menu entry clicked; done once the run has cleaned up its folder (cpr.iad gone).
    Step Measure(string product, string folder)
    {
        bool clicked = false;
        return (shell, mia) =>
        {
            if (!clicked)
            {
                clicked = true;
                ToolStripMenuItem menu = shell.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Modules");
                menu.ShowDropDown();
                ToolStripItem entry = menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == product);
                Assert.True(entry.Enabled, product + " is offered once a client is chosen");
                menu.HideDropDown();
                entry.PerformClick();
            }
            return !File.Exists(install.Folder(folder) + "cpr.iad");
        };
    }

    static Step Do(Action<Mia> action)
    {
        return (shell, mia) => { action(mia); return true; };
    }

    int NewClient(string firstName, string lastName)
    {
        using (SqlConnection cn = install.Db.Open())
        {
            Client client = new Client { Connection = cn, FirstName = firstName, LastName = lastName, PersonNumber = "7", BirthDate = "03/07/1961 00:00:00",
                CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture), CountryId = 1033, Male = false, DefaultExaminerId = 59 };
            client.SaveNew();
            return client.Id;
        }
    }

    static DataRow[] SessionRows(SqlConnection cn, int clientId)
    {
        Client client = new Client { Connection = cn, Id = clientId };
        client.Load();
        return client.GetSessionList().Tables[0].Rows.Cast<DataRow>().ToArray();
    }

    // The client's sessions as "group/session name: test data + test data ...", by session name.
    string[] Sessions(int clientId)
    {
        using (SqlConnection cn = install.Db.Open())
        {
            return SessionRows(cn, clientId)
                .Select(s => s["fld_groupname"] + "/" + s["fld_sessionname"] + ": " + string.Join(" + ",
                    new Session { Connection = cn, Id = Convert.ToInt32(s["fld_id"]) }.GetTestList().Tables[0].Rows.Cast<DataRow>()
                        .Select(t => Encoding.UTF8.GetString((byte[])t["fld_test_data"]).Replace((char)31, '^'))))
                .OrderBy(s => s).ToArray();
        }
    }

    // The record the stand-in program writes: module folder, set.iad line, client, run number (1 + records in hist.iad).
    static string Record(string folder, string set, string client, int run)
    {
        return folder + "|" + set + "|" + client + "|run " + run;
    }

    // ABRIS, EP15 and EP25 share EraLoader's single-file path; EP25 gets EP15's test of the same group as history.
    [Fact]
    public void EraModulesStoreEachRecordingAsASessionOfTheirGroupWithTheGroupsHistory()
    {
        int client = NewClient("Ann", "Era");
        Run(Choose("Era"), Measure("ABRIS", "ERA"), Measure("EP15", "ERA"), Measure("EP25", "ERA"));

        Assert.Equal(new[]
        {
            "ABRIS/EP10: " + Record("ERA", "\"EP10.100\",\"Eclipse on USB\",0,\"USB\",\"ERA\"", "Ann Era", 1) + "\r\n",
            "EPx5/EP15: " + Record("ERA", "\"EP15.100\",\"Eclipse on USB\",0,\"USB\",\"ERA\"", "Ann Era", 1) + "\r\n",
            "EPx5/EP25: " + Record("ERA", "\"EP25.100\",\"Eclipse on USB\",0,\"USB\",\"ERA\"", "Ann Era", 2) + "\r\n",
        }, Sessions(client));
        Assert.Empty(boxes);
    }

    // Chunks left by a run that never stored them are offered for saving; refused, all of them go.
    [Fact]
    public void Epx5JoinsTheChunkFilesAfterDiscardingTheChunksOfAnInterruptedRun()
    {
        int client = NewClient("Pia", "Chunk");
        for (int i = 1; i <= 3; i++) File.WriteAllText(install.Folder("ERA") + "BackupFile" + i + ".iad", "ABRS00" + i + "stale");
        Run(Choose("Chunk"), Measure("EPx5", "ERA"));

        Assert.Equal(new[] { "Save" }, boxes);
        Assert.Equal(new[] { "EPx5/EclipseEP: " + Record("ERA", "\"EclipseEP.100\",\"Eclipse on USB\",0,\"USB\",\"ERA\"", "Pia Chunk", 1) + "\r\n\r" }, Sessions(client));
        Assert.Empty(Directory.GetFiles(install.Folder("ERA"), "BackupFile*"));
    }

    // No TEOAE25.i2a: "Application not found", the exchange files removed, no session; the shell goes on.
    [Fact]
    public void TeoaeWithoutItsI2aStartsNothingAndTheShellRunsTheNextModule()
    {
        int client = NewClient("Tom", "Teoae");
        Run(Choose("Teoae"), Measure("TEOAE25 ISA", "TEOAE"),
            Do(mia => Assert.Equal(new[] { "appname.iad" }, Directory.GetFiles(install.Folder("TEOAE"), "*.iad").Select(Path.GetFileName))),
            Measure("TEOAE25", "TEOAE"));

        Assert.Equal(new[] { "TEOAE" }, boxes);
        Assert.Equal(new[] { "TEOAE/EclipseTE: " + Record("TEOAE", "\"EclipseTE.100\",\"Eclipse on USB\",0,\"USB\",\"TEOAE\"", "Tom Teoae", 1) + "\r\n" }, Sessions(client));
    }

    // Between the runs the COM-port instrument of the IAP group is removed and a USB one added.
    [Fact]
    public void IapWritesTheComPortOrUsbInstrumentToSetIad()
    {
        int client = NewClient("Ian", "Iap");
        Run(Choose("Iap"), Measure("IAP", "IAP"),
            Do(mia =>
            {
                using (SqlConnection cn = install.Db.Open()) new Instrument { Connection = cn, Id = mia.CurrentInstrumentId }.Delete();
                install.AddInstrument("IAP", "AD229", 0, 0);
            }),
            Measure("IAP", "IAP"));

        Assert.Equal(new[]
        {
            "IAP/Aud: " + Record("IAP", "\"AC40.200\",\"AC40 on COM3\",3,\"96\",\"IAP\"", "Ian Iap", 1) + "\r\n",
            "IAP/Aud: " + Record("IAP", "\"AD229.100\",\"AD229 on USB\",0,\"USB\",\"IAP\"", "Ian Iap", 2) + "\r\n",
        }, Sessions(client));
    }

    // The second run edits the session of the first (chosen in the MIA's session list) and gets it as history.
    [Fact]
    public void DpoaeStoresANewSessionThenReplacesItsTestsWithTheEditedSession()
    {
        int client = NewClient("Dora", "Dpoae");
        Run(Choose("Dpoae"), Measure("DPOAE", "DPOAE"),
            Do(mia => ((ListView)mia.Controls["listViewSessions"]).Items.Cast<ListViewItem>().Single().Selected = true),
            Measure("DPOAE", "DPOAE"));

        string set = "\"EclipseDP.100\",\"Eclipse on USB\",0,\"USB\",\"DPOAE\"";
        Assert.Equal(new[] { "DPOAE/DPOAE: " + Record("DPOAE", set, "Dora Dpoae", 1) + "\r\nedited " + Record("DPOAE", set, "Dora Dpoae", 2) + "\r\n" }, Sessions(client));
    }

    // The second run gets both sessions exported, edits test 1.1 and deletes test 2.2; doclist.iad goes to XmlInfo.
    [Fact]
    public void VngStoresSessionsWithTestsThenAnEditedAndADeletedTestAndTheDocList()
    {
        int client = NewClient("Vic", "Vng");
        Run(Choose("Vng"), Measure("VNG", "VNG"), Measure("VNG", "VNG"));

        string first = Record("VNG", "\"VN1.100\",\"VNG on USB\",0,\"USB\",\"VNG\"", "Vic Vng", 1);
        string second = Record("VNG", "\"VN1.100\",\"VNG on USB\",0,\"USB\",\"VNG\"", "Vic Vng", 3);
        Assert.Equal(new[]
        {
            "VNG/VNG session 1: SVNG session 1^header^<date>^^^^" + first + " + T^test 1.1^" + first + "^edited " + second + " + T^test 1.2^" + first,
            "VNG/VNG session 2: SVNG session 2^header^<date>^^^^" + first + " + T^test 2.1^" + first,
        }, Sessions(client).Select(s => Regex.Replace(s, @"\^header\^[^^]+", "^header^<date>")));
        using (SqlConnection cn = install.Db.Open())
        {
            Client loaded = new Client { Connection = cn, Id = client };
            loaded.Load();
            XmlDocument info = new XmlDocument();
            info.LoadXml(loaded.XmlInfo);
            Assert.Equal(first + "\n" + second + "\n", info.SelectSingleNode("/root/VNG/documents").InnerText.Replace("\r", ""));
        }
    }

    // A run that never came back leaves the history of its client; a client without tests of the group gets none.
    [Fact]
    public void DpoaeAndIapHandAClientWithoutTestsNoHistoryLeftByAnEarlierRun()
    {
        int client = NewClient("Nina", "Nohist");
        foreach (string folder in new[] { "DPOAE", "IAP" }) File.WriteAllText(install.Folder(folder) + "hist.iad", Record(folder, "set", "Old Client", 1) + "\r\n");
        Run(Choose("Nohist"), Measure("DPOAE", "DPOAE"), Measure("IAP", "IAP"));

        Assert.Equal(new[] { "DPOAE/DPOAE", "IAP/Aud" }, Sessions(client).Select(s => s.Split(':')[0]));
        Assert.All(Sessions(client), s => Assert.EndsWith("Nina Nohist|run 1\r\n", s));
    }

    // Files of an interrupted run, saved when asked: both tests of session 1 marked deleted go; a session
    // header of five fields is not read.
    [Fact]
    public void VngSavesTheFilesOfAnInterruptedRunDeletingEachMarkedTest()
    {
        int client = NewClient("Lea", "Leftover");
        answer = DialogResult.Yes;
        Run(Choose("Leftover"), Measure("VNG", "VNG"), Do(mia =>
        {
            string vng = install.Folder("VNG"), sep = ((char)31).ToString();
            using (SqlConnection cn = install.Db.Open())
            {
                DataRow session = SessionRows(cn, client).Single(s => (string)s["fld_sessionname"] == "VNG session 1");
                File.WriteAllBytes(vng + "backupfile001000.iad", (byte[])new Session { Connection = cn, Id = Convert.ToInt32(session["fld_id"]) }.GetTestList().Tables[0].Rows[0]["fld_test_data"]);
            }
            File.WriteAllText(vng + "backupfile001001d.iad", "");
            File.WriteAllText(vng + "backupfile001002d.iad", "");
            File.WriteAllText(vng + "backupfile002000.iad", string.Join(sep, "SVNG session 3", "header", DateTime.Now.AddHours(-2).ToString(CultureInfo.InvariantCulture), "", ""));
            File.WriteAllText(vng + "cpr.iad", string.Join(",", Enumerable.Range(0, 20).Select(i => "\"" + (i == 19 ? client : 0) + "\"")));
        }), Measure("VNG", "VNG"));

        string first = Record("VNG", "\"VN1.100\",\"VNG on USB\",0,\"USB\",\"VNG\"", "Lea Leftover", 1);
        Assert.Equal(new[] { "Save" }, boxes);
        Assert.Equal(new[]
        {
            "VNG/VNG session 1: SVNG session 1^header^<date>^^^^" + first,
            "VNG/VNG session 2: SVNG session 2^header^<date>^^^^" + first + " + T^test 2.1^" + first,
        }, Sessions(client).Select(s => Regex.Replace(s, @"\^header\^[^^]+", "^header^<date>")));
    }
}
