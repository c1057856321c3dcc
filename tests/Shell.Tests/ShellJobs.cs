/*
 * Runs the whole WinForms program end to end. Each test seeds the database and the registry, then
 * hands Run a list of steps. Run starts the program's entry point and feeds the steps, one at a
 * time, to whichever form is on top. Steps pass what they read to the test through captured
 * locals, which the test asserts once the program has exited. The test also checks registry values
 * and rows read back over its own connection. Run fails when a step throws, when the deadline
 * passes with steps left, or when the program ends before every step has run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.Shell;
using ZenveNo.WELBEVIO.UI;

// The WinForms program as a user runs it: Program.Main against the SQL Server stand-in, the shell,
// the MIA's client list and the setup dialog's tabs. Steps act on the forms from a timer on the UI
// thread, so modal dialogs (MessageBoxes, file dialogs) are answered as they open.
public class ShellJobs
{
    /// <summary>
    /// A static constructor runs before the class is first used, so the variable is set before any
    /// test touches Application.CommonAppDataRegistry. A variable already set by the environment is
    /// left as it is.
    /// </summary>
    static ShellJobs()
    {
        // Mono reads the registry folder once per process: point it at a folder of this run.
        if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
        {
            // The "N" format gives 32 hex digits without hyphens, so each process gets a fresh
            // folder under the temp path and tests start with no DSN or other values from earlier
            // runs.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N")));
        }
    }

    // A step looks at the newest visible form and gives the action to run on it, or null to wait.
    delegate Action Step(Form top);

    /// <summary>
    /// Matches by the form's runtime type, so a subclass of T matches too; any other top form makes
    /// the step wait.
    /// </summary>
    static Step On<T>(Action<T> act) where T : Form
    {
        return top => top is T ? () => act((T)top) : (Action)null;
    }

    // Answers the MessageBox that opens, noting its caption.
    static Step Answer(DialogResult result, List<string> captions)
    {
        // The MessageBox form is matched by its type name rather than by a type. Setting
        // DialogResult on a modal form ends its ShowDialog, which closes the box with that result.
        return top => top.GetType().Name == "MessageBoxForm" ? () => { captions.Add(top.Text); top.DialogResult = result; } : (Action)null;
    }

    // Types the path into a file dialog and accepts it.
    static Step Pick(string path)
    {
        // Matches by elimination: any top form that is neither the setup dialog nor a MessageBox
        // is taken as the file dialog, so this step must only follow an action that opens one.
        return top => top is SetupForm || top.GetType().Name == "MessageBoxForm" ? (Action)null : () => FormControls.PickFile(top, path);
    }

    // Runs the program with the steps; each action runs from the message loop once the previous one began.
    static void Run(params Step[] steps)
    {
        // Index of the next step to ask. It is advanced when an action is scheduled, not when it
        // finishes.
        int next = 0;
        // True from scheduling an action until that action starts, so no tick hands out a second
        // action meanwhile.
        bool pending = false;
        Exception failure = null;
        // One deadline for the whole run: after 60 seconds, forms are closed even if steps remain.
        DateTime deadline = DateTime.Now.AddSeconds(60);
        // With System.Windows.Forms imported, this is the Forms timer, which ticks on the UI
        // thread and only while a message loop runs, including the nested loop of a modal dialog.
        using (Timer timer = new Timer { Interval = 100 })
        {
            timer.Tick += delegate
            {
                // OpenForms keeps the order in which forms were opened, so the last visible one is
                // the newest. MDI children such as the client list are skipped, so their parent
                // shell is the target instead.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !f.IsMdiChild);
                if (top == null || pending)
                {
                    return;
                }
                // Once a step has failed or every step has been used, no step is asked again, and
                // the tick falls through to the shutdown branch only when there is a failure or
                // the deadline has passed.
                Action act = next < steps.Length && failure == null ? steps[next](top) : null;
                if (act != null)
                {
                    next++;
                    pending = true;
                    // BeginInvoke posts the action instead of calling it, so it runs from the
                    // message loop after this tick returns, and the pending flag keeps later ticks
                    // from scheduling meanwhile.
                    top.BeginInvoke((MethodInvoker)delegate
                    {
                        // Cleared before the action runs, because an action that opens a modal
                        // dialog does not return until the dialog closes. Ticks inside that
                        // dialog's loop must be free to schedule the step that answers it.
                        pending = false;
                        try { act(); }
                        catch (Exception e) { failure = e; }
                    });
                }
                else if (failure != null || DateTime.Now > deadline)
                {
                    // Gives up: closes the forms one a tick, so the program ends.
                    if (top.Modal)
                    {
                        // Ends the modal dialog's ShowDialog. The next tick then finds the form
                        // beneath it.
                        top.DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        // Closing the shell, the last non-modal form, lets the entry point return.
                        top.Close();
                    }
                }
            };
            timer.Start();
            // Runs the program's Main on this test thread with no arguments. This call blocks
            // until the program's forms are closed, and all steps run inside it.
            typeof(ShellForm).Assembly.EntryPoint.Invoke(null, null);
        }
        if (failure != null)
        {
            // next was advanced when the failing action was scheduled, so it is the failing step's
            // 1-based number: a throw in steps[0] reports "step 1 failed".
            throw new Exception("step " + next + " failed", failure);
        }
        // For example, three steps and a shell closed after the second leave next at 2, giving
        // "stopped before step 3".
        Assert.True(next == steps.Length, "stopped before step " + (next + 1));
    }

    static T Find<T>(Control root, string name) where T : Control
    {
        // Controls.Find with true searches every descendant. Index [0] takes the first match and
        // throws when no control has that name.
        return (T)root.Controls.Find(name, true)[0];
    }

    static void Click(Control root, string name)
    {
        Find<Button>(root, name).PerformClick();
    }

    static void Tab(SetupForm setup, string name)
    {
        // Setting SelectedTab switches pages as a user click would, so the page's controls are
        // shown before they are used.
        Find<TabControl>(setup, "tabControl1").SelectedTab = Find<TabPage>(setup, name);
    }

    static string[] Clients(ShellForm shell)
    {
        // Single throws unless exactly one client list is an MDI child. The indexer looks only at
        // the client list's direct children for the key.
        ListView list = (ListView)shell.MdiChildren.OfType<Mia>().Single().Controls["listViewClients"];
        // Each item's Text is its first column: the client's first name, as the asserts show.
        return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
    }

    static object Registry(string name)
    {
        // Reads from the per-run registry folder set up in the static constructor; a missing value
        // reads as null.
        return Application.CommonAppDataRegistry.GetValue(name);
    }

    [Fact]
    public void StartWithoutDsnAsksForTheDatabaseThenListsTheClients()
    {
        using (SqlServerStub db = new SqlServerStub())
        {
            // With false, no exception is thrown when DSN is already absent. With no DSN, the
            // program first shows SetupForm with only the database tab.
            Application.CommonAppDataRegistry.DeleteValue("DSN", false);
            using (SqlConnection cn = db.Open())
            {
                new Client { Connection = cn, FirstName = "Anna", LastName = "Berg", DefaultExaminerId = 59 }.SaveNew();
            }
            string[] before = null, after = null;

            Run(On<SetupForm>(setup =>
                {
                    Assert.Equal(new[] { "tabPageDatabase" }, Find<TabControl>(setup, "tabControl1").TabPages.Cast<TabPage>().Select(p => p.Name));
                    // Only the server part of the connection string is typed. The catalog name
                    // that the registry later shows is added by the program.
                    Find<ComboBox>(setup, "comboBoxServername").Text = new SqlConnectionStringBuilder(db.ConnectionString).DataSource;
                    Find<TextBox>(setup, "textBoxLogin").Text = "sa";
                    Click(setup, "buttonOk");
                }),
                On<ShellForm>(shell =>
                {
                    before = Clients(shell);
                    using (SqlConnection cn = db.Open())
                    {
                        // Written past the program, so only a re-query can show this client.
                        new Client { Connection = cn, FirstName = "Carl", LastName = "Dahl", DefaultExaminerId = 59 }.SaveNew();
                    }
                    // The shell's first MDI child holds the toolbar whose "Refresh" item reloads
                    // the list.
                    FormControls.All(shell.MdiChildren[0]).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Text == "Refresh").PerformClick();
                    after = Clients(shell);
                    shell.Close();
                }));

            // The DSN saved from the database tab must name the MIA catalog, although none was
            // typed.
            Assert.Contains("Initial Catalog=MIA", (string)Registry("DSN"));
            Assert.Equal(new[] { "Anna" }, before);
            Assert.Equal(new[] { "Anna", "Carl" }, after);
        }
    }

    static Step Setup()
    {
        // Clicks the main menu's second item, which every test that uses it expects to open
        // SetupForm.
        return On<ShellForm>(shell => ((ToolStripMenuItem)shell.MainMenuStrip.Items[1]).PerformClick());
    }

    [Fact]
    public void SetupKeepsTheSettingsListsTheModulesSavesTheClinicAndResets()
    {
        using (SqlServerStub db = SqlServerStub.Start(true))
        {
            // A DSN is present, so the program skips the database prompt and opens the shell
            // directly.
            Application.CommonAppDataRegistry.SetValue("DSN", db.ConnectionString);
            using (SqlConnection cn = db.Open())
            {
                new Client { Connection = cn, FirstName = "Anna", DefaultExaminerId = 59 }.SaveNew();
                new Client { Connection = cn, FirstName = "Carl", DefaultExaminerId = 59 }.SaveNew();
            }
            List<string> captions = new List<string>();
            string[][] modules = null;
            int listed = 0;

            Run(Setup(), On<SetupForm>(setup =>
                {
                    // A limit of one record holds the later client list to one of the two seeded
                    // clients (listed is asserted to be 1).
                    Find<NumericUpDown>(setup, "numericUpDownMaxRecords").Value = 1;
                    Find<CheckBox>(setup, "checkBoxLogging").Checked = true;
                    Find<CheckBox>(setup, "checkBoxMaximizedFromStart").Checked = true;
                    Find<CheckBox>(setup, "checkBoxPromptUser").Checked = true;
                    Find<CheckBox>(setup, "checkBoxPasswordDontExpire").Checked = false;
                    Find<NumericUpDown>(setup, "numericUpDownPasswordExpiration").Value = 45;
                    Find<ListView>(setup, "listViewRequiredFields").Items[9].Checked = true;
                    Tab(setup, "tabPageClinicInfo");
                    FormControls.All(Find<Control>(setup, "clinicInfo1")).OfType<TextBox>().First().Text = "North Clinic";
                    Click(setup, "buttonOk");
                }),
                On<ShellForm>(shell => shell.Close()));
            // The first OK has written the maximized setting as "1".
            Assert.Equal("1", Registry("Maximized"));
            Run(On<ShellForm>(shell =>
                {
                    // Read while the record limit of 1 is in force.
                    listed = Clients(shell).Length;
                    ((ToolStripMenuItem)shell.MainMenuStrip.Items[1]).PerformClick();
                }),
                On<SetupForm>(setup =>
                {
                    // The values set in the first run are read back in a new run, so they come
                    // from storage and not from the earlier dialog.
                    Assert.Equal(1, Find<NumericUpDown>(setup, "numericUpDownMaxRecords").Value);
                    Assert.True(Find<CheckBox>(setup, "checkBoxLogging").Checked && Find<CheckBox>(setup, "checkBoxPromptUser").Checked);
                    Assert.Equal(45, Find<NumericUpDown>(setup, "numericUpDownPasswordExpiration").Value);
                    Assert.True(Find<ListView>(setup, "listViewRequiredFields").Items[9].Checked);
                    Tab(setup, "tabPageModules");
                    // Each module row is cut to its first three columns, to compare with the
                    // three-element arrays asserted below.
                    modules = Find<ListView>(setup, "listViewModules").Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(t => t.Text).ToArray()).ToArray();
                    Click(setup, "buttonReset");
                }),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup =>
                {
                    // After the Reset box is answered, the dialog shows defaults: 100 records and
                    // item 9 no longer required.
                    Assert.Equal(100, Find<NumericUpDown>(setup, "numericUpDownMaxRecords").Value);
                    Assert.False(Find<ListView>(setup, "listViewRequiredFields").Items[9].Checked);
                    Click(setup, "buttonCancel");
                }),
                On<ShellForm>(shell => shell.Close()));

            Assert.Equal(1, listed);
            Assert.Contains(new[] { "IAP", "1.1.0.0", "ZALNERO" }, modules);
            Assert.Contains(new[] { "VNG", "1.3.0.0", "IA" }, modules);
            Assert.Equal(new[] { "Reset" }, captions);
            // The dialog was left with Cancel, yet the asserts expect Reset's defaults, a cleared
            // maximized flag and a DSN for the ZALNERO server, already in the registry.
            Assert.Equal("0", Registry("Maximized"));
            Assert.Contains(Environment.MachineName + "\\ZALNERO", (string)Registry("DSN"));
            using (SqlConnection cn = db.Open())
            {
                // Clinic 1 holds the name typed on the clinic tab in the first run, saved through
                // that run's OK.
                Clinic clinic = new Clinic { Connection = cn, Id = 1 };
                clinic.Load();
                Assert.Equal("North Clinic", clinic.Name);

                // Another session holds the catalog alone: the clinic cannot be saved, and OK says so.
                Run(Setup(), On<SetupForm>(setup =>
                    {
                        // Runs on the test's open connection, which stays open for this whole
                        // block. SINGLE_USER with ROLLBACK IMMEDIATE ends the program's sessions
                        // and leaves this one as the only user, so the program cannot reconnect to
                        // save.
                        new SqlCommand("ALTER DATABASE MIA SET SINGLE_USER WITH ROLLBACK IMMEDIATE", cn).ExecuteNonQuery();
                        Click(setup, "buttonOk");
                    }),
                    Answer(DialogResult.OK, captions),
                    On<ShellForm>(shell =>
                    {
                        // Multi-user access is restored before the shell closes, and before this
                        // connection is disposed, so later work can reach the catalog again.
                        new SqlCommand("ALTER DATABASE MIA SET MULTI_USER", cn).ExecuteNonQuery();
                        shell.Close();
                    }));
                // Exactly one new box appeared, captioned "Error", for the refused save.
                Assert.Equal(new[] { "Reset", "Error" }, captions);
            }
        }
    }

    static ExaminerEditor Examiners(SetupForm setup, string select)
    {
        ExaminerEditor editor = Find<ExaminerEditor>(setup, "examinerEditor1");
        // Selects by first name. Passing null matches only an examiner without a first name, so in
        // these tests it clears the selection.
        editor.Examiners.SelectedItem = editor.Examiners.Items.Cast<Examiner>().FirstOrDefault(e => e.FirstName == select);
        return editor;
    }

    static void AddExaminer(ExaminerEditor editor, string first, string username)
    {
        Click(editor, "buttonNew");
        editor.FirstName.Text = first;
        // Checking User gives the examiner a login, so the username and password below belong to a
        // user record.
        editor.User.Checked = true;
        editor.Username.Text = username;
        editor.Password.Text = "pw";
        Click(editor, "buttonSave");
    }

    [Fact]
    public void ExaminersAreListedAddedRefusedChangedGivenGroupsAndDeleted()
    {
        using (SqlServerStub db = new SqlServerStub())
        {
            Application.CommonAppDataRegistry.SetValue("DSN", db.ConnectionString);
            List<string> captions = new List<string>();
            string[] listed = null, left = null;
            string shown = null;

            Run(Setup(), On<SetupForm>(setup =>
                {
                    Tab(setup, "tabPageExaminer");
                    ExaminerEditor editor = Examiners(setup, null);
                    listed = editor.Examiners.Items.Cast<Examiner>().Select(e => e.FirstName).ToArray();
                    AddExaminer(editor, "Eva", "eva");
                    // A second examiner with the username already used by Eva is refused with an
                    // "Error" box, answered by the next step.
                    AddExaminer(editor, "Per", "eva");
                }),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup =>
                {
                    ExaminerEditor editor = Examiners(setup, "Eva");
                    // Read back when Eva is selected. It is asserted to be empty, so the stored
                    // password is not shown in the editor.
                    shown = editor.Password.Text;
                    editor.LastName.Text = "Lund";
                    Click(editor, "buttonSave");
                    // The Administrator's permissions button only brings up a box captioned
                    // "Permissions", answered by the next step, and no PermissionView.
                    Click(Examiners(setup, "Administrator"), "buttonPermissions");
                }),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup => Click(Examiners(setup, "Eva"), "buttonPermissions")),
                On<PermissionView>(view =>
                {
                    // Checks the first group in the list for Eva before accepting.
                    Find<CheckedListBox>(view, "checkedListBoxView").SetItemChecked(0, true);
                    Click(view, "buttonOk");
                }),
                On<SetupForm>(setup => Click(Examiners(setup, "Per"), "buttonDelete")),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup =>
                {
                    // Only Administrator and Eva remain after the delete step.
                    left = Examiners(setup, null).Examiners.Items.Cast<Examiner>().Select(e => e.FirstName).ToArray();
                    Click(setup, "buttonCancel");
                }),
                On<ShellForm>(shell => shell.Close()));

            Assert.Equal(new[] { "Administrator" }, listed);
            Assert.Equal(new[] { "Error", "Permissions", "Delete" }, captions);
            Assert.Equal(new[] { "Administrator", "Eva" }, left);
            using (SqlConnection cn = db.Open())
            {
                User user = new User { Connection = cn, Username = "eva" };
                user.Load();
                // The examiner is loaded with the user's Id, so the two records share their key.
                Examiner eva = new Examiner { Connection = cn, Id = user.Id };
                eva.Load();
                Assert.Equal("Lund", eva.LastName);
                // The password is not stored as typed. The stored value is Base64 text that
                // decodes to 48 bytes.
                Assert.NotEqual("pw", user.Password);
                Assert.Equal("", shown);
                Assert.Equal(48, Convert.FromBase64String(user.Password).Length);
                // Group ids are sorted before comparing, so their order in the table does not
                // matter.
                Assert.Equal(new[] { 1, 2 }, user.GetUserGroups().Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["fld_group_id"])).OrderBy(g => g));
            }
        }
    }

    [Fact]
    public void InstrumentsAreAddedToAModulesHardwareGroupAndRemoved()
    {
        using (SqlServerStub db = new SqlServerStub())
        {
            Application.CommonAppDataRegistry.SetValue("DSN", db.ConnectionString);
            string[] added = null, left = null;
            string shownModule = null;
            int vng = -1, iap = -1;

            Run(Setup(), On<SetupForm>(setup =>
                {
                    Tab(setup, "tabPageInstruments");
                    Instruments instruments = Find<Instruments>(setup, "instruments1");
                    // Without a module and hardware chosen, Add does nothing.
                    instruments.InstrumentName.Text = "Vng 1";
                    Click(instruments, "buttonAddInstrument");
                    // Matched by the item's text. Single throws unless exactly one module is named
                    // VNG.
                    instruments.SoftwareModules.SelectedItem = instruments.SoftwareModules.Items.Cast<ComboBoxExItem>().Single(i => i.Text.ToString() == "VNG");
                    instruments.Hardware.SelectedIndex = instruments.Hardware.FindStringExact("VNG");
                    instruments.InstrumentName.Text = "Vng 1";
                    Click(instruments, "buttonAddInstrument");
                    added = instruments.SessionInstruments.Items.Cast<ListBoxExItem>().Select(i => i.Text.ToString()).ToArray();

                    Mia mia = Application.OpenForms.OfType<Mia>().Single();
                    // The client list resolves a module name to an instrument id while the dialog
                    // is still open. VNG gets the instrument just added, and IAP, with none, gets
                    // 0.
                    mia.ChooseInstrument("VNG");
                    vng = mia.CurrentInstrumentId;
                    mia.ChooseInstrument("IAP");
                    iap = mia.CurrentInstrumentId;

                    // Index 0 of the module list is expected to show VNG, whose instrument is then
                    // selected and removed.
                    instruments.SoftwareModules.SelectedIndex = 0;
                    instruments.SessionInstruments.SelectedIndex = 0;
                    shownModule = ((ComboBoxExItem)instruments.SoftwareModules.SelectedItem).Text.ToString();
                    Click(instruments, "buttonRemoveInstrument");
                    left = instruments.SessionInstruments.Items.Cast<ListBoxExItem>().Select(i => i.Text.ToString()).ToArray();
                    Click(setup, "buttonCancel");
                }),
                On<ShellForm>(shell => shell.Close()));

            Assert.Equal(new[] { "Vng 1" }, added);
            Assert.Equal("VNG", shownModule);
            Assert.Empty(left);
            Assert.Equal(0, iap);
            Assert.NotEqual(0, vng);
            using (SqlConnection cn = db.Open())
            {
                // Nothing remains in the instrument table after the dialog was cancelled, so the
                // removal was not undone by Cancel.
                Assert.Equal(0, new Instrument { Connection = cn }.List().Tables[0].Rows.Count);
            }
        }
    }

    [Fact]
    public void DatabaseTabTestsAndSavesTheConnectionAndTheCatalogIsBackedUpAndRestored()
    {
        using (SqlServerStub db = SqlServerStub.Start(true))
        {
            Application.CommonAppDataRegistry.SetValue("DSN", db.ConnectionString);
            using (SqlConnection cn = db.Open())
            {
                new Client { Connection = cn, FirstName = "Anna", DefaultExaminerId = 59 }.SaveNew();
            }
            string backup = Path.Combine(db.DataFolder, "mia.bak");
            List<string> captions = new List<string>();
            // Each flag starts at the value its assert rejects, so a step that never ran cannot
            // pass by default.
            bool bad = true, good = false;
            string[] changed = null, restored = null, examiners = null;

            Run(Setup(), On<SetupForm>(setup =>
                {
                    Tab(setup, "tabPageDatabase");
                    // A server name that cannot be reached, so the connection test reports through
                    // a "Connection" box.
                    Find<ComboBox>(setup, "comboBoxServername").Text = Environment.MachineName + "\\NOSUCH";
                    Click(setup, "buttonTestConnection");
                }),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup =>
                {
                    bad = Find<SqlSelector>(setup, "sqlSelector1").ConnectionIsValid;
                    Find<ComboBox>(setup, "comboBoxServername").Text = Environment.MachineName + "\\ZALNERO";
                    Find<TextBox>(setup, "textBoxLogin").Text = "user";
                    Click(setup, "buttonTestConnection");
                }),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup =>
                {
                    good = Find<SqlSelector>(setup, "sqlSelector1").ConnectionIsValid;
                    // Apply saves the DSN while the dialog stays open, which the registry assert
                    // on Data Source checks.
                    Click(setup, "buttonApply");
                    Tab(setup, "tabPageBackup");
                    // Backup opens a file dialog, answered by Pick, then a "Backup" box.
                    Click(setup, "buttonBackup");
                }),
                Pick(backup),
                Answer(DialogResult.OK, captions),
                On<SetupForm>(setup =>
                {
                    // After the backup the dialog still works on the catalog.
                    Tab(setup, "tabPageExaminer");
                    AddExaminer(Examiners(setup, null), "Eva", "eva");
                    examiners = Examiners(setup, null).Examiners.Items.Cast<Examiner>().Select(e => e.FirstName).ToArray();
                    Tab(setup, "tabPageBackup");
                    using (SqlConnection cn = db.Open())
                    {
                        new Client { Connection = cn, FirstName = "Carl", DefaultExaminerId = 59 }.SaveNew();
                    }
                    Mia mia = Application.OpenForms.OfType<Mia>().Single();
                    // The test inserted Carl past the program, so the list is reloaded by hand to
                    // show the state before the restore.
                    mia.LoadClients();
                    changed = Clients((ShellForm)mia.MdiParent);
                    // Restore opens a file dialog, then two "Restore" boxes, each answered OK.
                    Click(setup, "buttonRestore");
                }),
                Pick(backup),
                Answer(DialogResult.OK, captions),
                Answer(DialogResult.OK, captions),
                On<ShellForm>(shell =>
                {
                    // No reload is done by the test here, so the list must already reflect the
                    // restored catalog, which lacks Carl.
                    restored = Clients(shell);
                    shell.Close();
                }));

            Assert.False(bad);
            Assert.True(good);
            Assert.Contains("Data Source=" + Environment.MachineName + "\\ZALNERO", (string)Registry("DSN"));
            Assert.Equal(new[] { "Connection", "Connection", "Backup", "Restore", "Restore" }, captions);
            Assert.Equal(new[] { "Administrator", "Eva" }, examiners);
            Assert.Equal(new[] { "Anna", "Carl" }, changed);
            Assert.Equal(new[] { "Anna" }, restored);
        }
    }
}
