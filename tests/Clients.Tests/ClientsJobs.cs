/*
 * Drives the program's forms end to end against a SqlServerStub database. It covers a client
 * exported encrypted from the MIA and imported back, a macro written in the MacroEditor and
 * inserted by the Journal, the Journal's print preview, and unticking in the LoadedClients dialog.
 * Modal dialogs block the calling test, so each run goes through WithDialogs. Its WinForms timer
 * fires on the UI message loop while the dialog runs, and it hands the latest modal form to an
 * answer callback that fills fields and presses buttons.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZALNERO.MIA.GDT;
using ZALNERO.MIA.GDT.Data;
using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.Shell;
using ZenveNo.WELBEVIO.UI;

// Client export/import, the Journal's macros and the GDT import dialog, as the program joins them.
public class ClientsJobs
{
    /// <summary>
    /// A static constructor runs once, before the class is first used and ahead of any test; a
    /// value already set in the environment is left alone.
    /// </summary>
    static ClientsJobs()
    {
        // Mono reads the registry folder once per process: point it at a folder of this run.
        if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N")));
        }
    }

    // Runs act while a timer hands each modal dialog that opens to answer (MessageBoxes block under Xvfb).
    static T WithDialogs<T>(Action<Form> answer, Func<T> act)
    {
        // System.Windows.Forms.Timer ticks through the UI message loop, which a modal dialog keeps
        // pumping, so the handler runs every 300 ms while act is still blocked.
        using (Timer timer = new Timer { Interval = 300 })
        {
            timer.Tick += delegate
            {
                // The last visible modal form in OpenForms is the one opened most recently, so a
                // dialog opened from another dialog is answered first.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog != null)
                {
                    // Ticks pause while answer runs and resume afterwards, so a later dialog, such
                    // as the next prompt or a file dialog, is found too; a dialog that answer
                    // leaves open is handed to it again on a later tick.
                    timer.Stop();
                    answer(dialog);
                    timer.Start();
                }
            };
            timer.Start();
            // The using block disposes the timer as soon as act returns, so no tick outlives this
            // step.
            return act();
        }
    }

    [Fact]
    public void ClientExportedEncryptedThroughTheMiaMenuIsImportedAgainWithItsSessionsAndTestBytes()
    {
        using (SqlServerStub db = new SqlServerStub())
        using (SqlConnection cn = db.Open())
        {
            // The field values hold a non-ASCII letter, an ampersand and embedded XML, all of
            // which the export and import must carry unchanged.
            Client client = new Client { Connection = cn, FirstName = "Åsa", LastName = "Berg & Co", PersonNumber = "19610314-1234", BirthDate = "03/14/1961 00:00:00", Male = false, DefaultExaminerId = 59, XmlInfo = "<root><ERA>x</ERA></root>", City = "Lund", CountryId = 1053, Email = "asa@example.org" };
            client.SaveNew();
            new ZenveNo.WELBEVIO.File { Connection = cn, PersonId = client.Id, Picture = new byte[] { 137, 80, 78, 71 }, IsPicture = true, FileTypeId = 1 }.SaveNew();
            SessionGroup group = new SessionGroup { Connection = cn, CreateDate = "05/01/2024 10:00:00", UpdateDate = "05/01/2024 11:00:00" };
            group.SaveNew();
            client.AddSessionGroup(group.Id, 59);
            Session session = new Session { Connection = cn, SessionGroupId = group.Id, ExaminerId = 59, HardwareId = 1, HardwareGroupId = 1, SessionName = "ABR", SessionDescription = "{\\rtf1 notes}", SessionSettings = "<settings/>" };
            session.SaveNew();
            byte[] data = new byte[5000];
            new Random(3).NextBytes(data);
            new Test { Connection = cn, SessionId = session.Id, TestData = data, TestName = "Left", TestSettings = "<s/>" }.SaveNew();
            string path = Path.Combine(db.DataFolder, "client.enc");

            // The user chooses the client in the MIA, exports it with Encrypt ticked, then imports the file;
            // the client exists already, and the user goes on.
            int prompts = 0;
            // BeginInvoke posts the answer to the dialog's UI thread, where it runs after the tick
            // handler returns. The export dialog gets Encrypt ticked and OK pressed. Each message
            // box is counted and closed by setting DialogResult, which ends a modal form. Any
            // other form is taken for a file dialog and given path.
            Action<Form> answer = d => d.BeginInvoke((MethodInvoker)delegate
            {
                if (d is ClientExport)
                {
                    ((CheckBox)d.Controls.Find("checkBoxEncrypt", true)[0]).Checked = true;
                    ((Button)d.Controls.Find("buttonOk", true)[0]).PerformClick();
                }
                else if (d.GetType().Name == "MessageBoxForm")
                {
                    prompts++;
                    d.DialogResult = DialogResult.Yes;
                }
                else
                {
                    FormControls.PickFile(d, path);
                }
            });
            using (Mia mia = new Mia(cn))
            {
                mia.Show();
                ((ListView)mia.Controls["listViewClients"]).Items[0].Selected = true;
                // The test uses the first item of the MIA menu's first drop-down for export and
                // the second for import.
                ToolStripItemCollection commands = ((ToolStripMenuItem)mia.MiaMenu.Items[0]).DropDownItems;
                WithDialogs<object>(answer, () => { commands[0].PerformClick(); return null; });
                // The exported file must fail to load as XML, which shows that Encrypt took
                // effect.
                Assert.Throws<XmlException>(() => new XmlDocument().Load(path));
                WithDialogs<object>(answer, () => { commands[1].PerformClick(); return null; });
            }

            Assert.Equal(1, prompts);
            // The imported client is the single row other than the original; Single fails when the
            // import made none or several.
            DataRow[] rows = new Client { Connection = cn }.List().Tables[0].Rows.Cast<DataRow>().Where(r => (int)r["fld_id"] != client.Id).ToArray();
            Client imported = new Client { Connection = cn, Id = (int)rows.Single()["fld_id"] };
            imported.Load();
            // Id and DefaultExaminerId are left out of the comparison, since the copy is expected
            // to differ there.
            Func<Client, object[]> fields = c => new object[] { c.FirstName, c.LastName, c.PersonNumber, c.BirthDate, c.Male, c.XmlInfo, c.City, c.CountryId, c.Email };
            Client chosen = new Client { Connection = cn, Id = client.Id };
            chosen.Load();
            Assert.Equal(fields(chosen), fields(imported));
            ZenveNo.WELBEVIO.File picture = new ZenveNo.WELBEVIO.File { Connection = cn };
            picture.GetFile(imported.Id);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, picture.Picture);
            // The imported client must carry exactly one session, and that session exactly one
            // test.
            DataRow row = imported.GetSessionList().Tables[0].Rows.Cast<DataRow>().Single();
            Session again = new Session { Connection = cn, Id = (int)row["fld_id"] };
            again.Load();
            Assert.Equal(new object[] { "ABR", "{\\rtf1 notes}", "<settings/>", 1, 1 }, new object[] { again.SessionName, again.SessionDescription, again.SessionSettings, again.HardwareId, again.HardwareGroupId });
            Test test = new Test { Connection = cn, Id = (int)again.GetTestList().Tables[0].Rows.Cast<DataRow>().Single()["fld_id"] };
            test.Load();
            Assert.Equal(new object[] { "Left", "<s/>", data }, new object[] { test.TestName, test.TestSettings, test.TestData });
        }
    }

    [Fact]
    public void MacroSavedInMacroEditorIsInsertedByTheJournal()
    {
        // The macros file lives beside the program (here the test runner); leave it as it was.
        string macros = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "macros.xml");
        // Null records that no macros file existed, so the finally block deletes the file instead
        // of writing old text back.
        string before = System.IO.File.Exists(macros) ? System.IO.File.ReadAllText(macros) : null;
        try
        {
            Journal journal = new Journal();
            using (Form form = new Form { Controls = { journal }, ClientSize = journal.Size })
            {
                form.Show();
                journal.RichText.Text = "Hearing: ";
                // With the caret at the end, the macro text lands after the existing words.
                journal.RichText.SelectionStart = journal.RichText.TextLength;

                // The Journal's context menu opens the MacroEditor; the user writes a macro and adds it.
                ContextMenuStrip menu = journal.RichText.ContextMenuStrip;
                // The second context menu item opens the editor; the answer names the macro, gives
                // its text, adds it and closes the editor.
                WithDialogs<object>(editor =>
                {
                    editor.Controls.Find("textBoxMacroName", true)[0].Text = "Normal";
                    editor.Controls.Find("richTextBoxMacroText", true)[0].Text = "normal on both ears";
                    ((Button)editor.Controls.Find("buttonAdd", true)[0]).PerformClick();
                    editor.Close();
                }, () => { menu.Items[1].PerformClick(); return null; });

                // The first context menu item's first drop-down entry is a combo of macro names,
                // and choosing one inserts its text at the caret. If Normal was not saved, IndexOf
                // gives -1, nothing is inserted and the assertion fails.
                ToolStripComboBox choice = (ToolStripComboBox)((ToolStripMenuItem)menu.Items[0]).DropDownItems[0];
                choice.SelectedIndex = choice.Items.IndexOf("Normal");

                Assert.Equal("Hearing: normal on both ears", journal.RichText.Text);
            }
        }
        finally
        {
            if (before == null) System.IO.File.Delete(macros); else System.IO.File.WriteAllText(macros, before);
        }
    }

    [Fact]
    public void JournalPreviewLaysTheTextOutPageByPageOnEveryRun()
    {
        Journal journal = new Journal();
        using (Form form = new Form { Controls = { journal }, ClientSize = journal.Size })
        {
            form.Show();
            // Three hundred lines joined with \n, enough to run over several pages.
            journal.RichText.Text = string.Join("\n", Enumerable.Range(1, 300).Select(i => "Session " + i + ": hearing test done, results normal"));

            // The toolbar's preview button shows the pages; the document run again (as printing does)
            // starts from the text's beginning.
            PreviewPageInfo[] pages = null;
            // Searches all of the Journal's nested controls for the toolbar button; Single throws
            // when there is none or more than one.
            ToolStripItem preview = FormControls.All(journal).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Name == "printPreviewToolStripButton");
            WithDialogs<object>(d =>
            {
                // The answer prints the preview dialog's document a second time into a new
                // PreviewPrintController, so the pages counted come from a layout that must begin
                // again at the text's first line.
                PreviewPrintController again = new PreviewPrintController();
                PrintDocument document = ((PrintPreviewDialog)d).Document;
                document.PrintController = again;
                document.Print();
                pages = again.GetPreviewPageInfo();
                d.Close();
            }, () => { preview.PerformClick(); return null; });

            // A range rather than one count, since how many lines fit on a page depends on fonts
            // and page size.
            Assert.InRange(pages.Length, 4, 20);
        }
    }

    [Fact]
    public void LoadedClientsRemovesExactlyTheUntickedPatients()
    {
        using (SqlServerStub db = new SqlServerStub())
        using (SqlConnection cn = db.Open())
        {
            // P03 with person number 1003 is saved before the dialog opens, so it matches one of
            // the imported patients.
            new Client { Connection = cn, FirstName = "P03", LastName = "Known", PersonNumber = "1003", DefaultExaminerId = 59 }.SaveNew();
            // Seventeen patients: enough for the sorted list to come out of the collection's order.
            GdtClientCollection patients = new GdtClientCollection();
            // P00 to P16; the 00 format pads one-digit numbers, so P03 and P10 are among them.
            string[] names = Enumerable.Range(0, 17).Select(i => "P" + i.ToString("00")).ToArray();
            foreach (string name in names)
            {
                ((IList)patients).Add(new GdtClient { FirstName = name, SurName = name == "P03" ? "Known" : "New", PatientNumber = name == "P03" ? "1003" : "2" + name, BirthDate = "14031961" });
            }
            IMia mia = new Mia(cn);

            // The known patient (found once) starts unticked; the user also unticks P10 and presses OK.
            string[] unticked = null;
            // The collection is passed by ref and read afterwards, so the test sees whatever the
            // dialog leaves in it.
            using (LoadedClients dialog = new LoadedClients(ref patients, ref mia))
            {
                WithDialogs(d =>
                {
                    ListView list = (ListView)d.Controls.Find("listViewClients", true)[0];
                    // Records each unticked row as its fourth and seventh columns joined by a
                    // space, before the answer changes any tick.
                    unticked = list.Items.Cast<ListViewItem>().Where(i => !i.Checked).Select(i => i.SubItems[3].Text + " " + i.SubItems[6].Text).ToArray();
                    list.Items.Cast<ListViewItem>().Single(i => i.SubItems[3].Text == "P10").Checked = false;
                    ((Button)d.Controls.Find("buttonOk", true)[0]).PerformClick();
                }, () => dialog.ShowDialog());
            }

            Assert.Equal(new[] { "P03 1" }, unticked);
            // Except keeps the order of names, so the remaining patients must stay in their
            // original order, with P03 and P10 removed, whatever order the list showed.
            Assert.Equal(names.Except(new[] { "P03", "P10" }), patients.Cast<GdtClient>().Select(p => p.FirstName));
        }
    }
}
