using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.Logic;
using ZenveNo.WELBEVIO.UI;

public class FormsTests
{
    // LogView reads the log through the MIA; this one hands out two fixed rows.
    class LogMia : Loader, ILog
    {
        public override ILog GetLogObject { get { return this; } }

        public DataSet List()
        {
            DataSet set = new DataSet();
            DataTable logs = set.Tables.Add("Logs");
            logs.Columns.Add("fld_createdate");
            logs.Columns.Add("fld_event");
            logs.Rows.Add("2024-05-01 10:00:00", "<event><text>Client saved</text></event>");
            logs.Rows.Add("2024-05-01 09:00:00", "<event><text>Login</text></event>");
            return set;
        }
    }

    static IEnumerable<Control> All(Control root)
    {
        foreach (Control child in root.Controls)
        {
            yield return child;
            foreach (Control grandChild in All(child))
            {
                yield return grandChild;
            }
        }
    }

    static void AssertLabelled(Control root, string name)
    {
        foreach (Control c in All(root))
        {
            bool labelled = c is Label || c is GroupBox || c is TabPage || (c is ButtonBase && ((ButtonBase)c).Image == null);
            Assert.False(labelled && string.IsNullOrEmpty(c.Text), name + "." + c.Name + " shows no text");
        }
    }

    [Fact]
    public void EachFormAndControlOpensWithItsResources()
    {
        Clinic clinic = new Clinic();
        clinic.Name = "North Clinic";
        clinic.CountryId = 1033;

        Dictionary<string, Func<Control>> makers = new Dictionary<string, Func<Control>>
        {
            { "SetupForm", () => new SetupForm(null, null) }, { "PermissionView", () => new PermissionView() },
            { "ClientExport", () => new ClientExport() }, { "ClientInfo1", () => new ClientInfo1() },
            { "ClientInfo2", () => new ClientInfo2() }, { "ClientPicture", () => new ClientPicture() },
            { "ExaminerEditor", () => new ExaminerEditor() }, { "InfoControl", () => new InfoControl() },
            { "Instruments", () => new Instruments() }, { "Journal", () => new Journal() },
            { "RequiredFields", () => new RequiredFields() }, { "SqlSelector", () => new SqlSelector() },
            { "LogView", () => new LogView(new LogMia()) }, { "ClinicInfo", () => new ClinicInfo { Clinic = clinic } },
        };
        List<string> failures = new List<string>();

        foreach (KeyValuePair<string, Func<Control>> make in makers)
        {
            try
            {
                Control control = make.Value();
                Form form = control as Form ?? new Form { Controls = { control }, ClientSize = control.Size };
                form.Show();
                Application.DoEvents();
                AssertLabelled(form, make.Key);

                if (control is Instruments)
                {
                    Assert.NotEqual(-1, ((Instruments)control).BaudRate.FindString("USB"));
                }
                else if (control is RequiredFields)
                {
                    Assert.Equal(18, ((RequiredFields)control).listViewShowFields.Items.Count);
                    Assert.Equal(18, ((RequiredFields)control).listViewRequiredFields.Items.Count);
                }
                else if (control is Journal)
                {
                    Assert.Contains(All(control).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripComboBox>()), c => c.Items.Count == 12);
                }
                else if (control is LogView)
                {
                    Assert.Equal(2, All(control).OfType<ListView>().Single().Items.Count);
                }
                else if (control is ClinicInfo)
                {
                    // An edit goes straight into the clinic that SetupForm saves.
                    All(control).OfType<TextBox>().Single(t => t.Text == "North Clinic").Text = "South Clinic";
                    Assert.Equal("South Clinic", clinic.Name);
                    Assert.Equal(1033, clinic.CountryId);
                }

                form.Close();
                form.Dispose();
            }
            catch (Exception e)
            {
                failures.Add(make.Key + ": " + e.GetType().Name + ": " + e.Message);
            }
        }

        // MacroEditor is only built: showing it writes macros.xml beside the test runner.
        try
        {
            AssertLabelled(new MacroEditor(), "MacroEditor");
        }
        catch (Exception e)
        {
            failures.Add("MacroEditor: " + e.GetType().Name + ": " + e.Message);
        }

        Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void HexEncodingRoundTripsAndSkipsNonHexCharacters()
    {
        byte[] data = { 0x00, 0x7F, 0x80, 0xFF, 0x1A };
        string hex = HexEncoding.ToString(data);
        int discarded;

        Assert.Equal("007F80FF1A", hex);
        Assert.Equal(data, HexEncoding.GetBytes(hex.ToLowerInvariant(), out discarded));
        Assert.Equal(0, discarded);

        // Line breaks and a last unpaired digit are dropped.
        Assert.Equal(new byte[] { 0x00, 0x7F }, HexEncoding.GetBytes("00\r\n7F1", out discarded));
        Assert.Equal(3, discarded);

        // A client without picture exports an empty element, which imports as no bytes.
        Assert.Equal(string.Empty, HexEncoding.ToString(null));
        Assert.Empty(HexEncoding.GetBytes(string.Empty, out discarded));
    }

    [Fact]
    public void JoinKeepsTheMatchingRowsWithTheColumnsOfBoth()
    {
        DataTable groups = new DataTable("HardwareGroups");
        groups.Columns.Add("fld_id", typeof(int));
        groups.Columns.Add("fld_groupname");
        groups.Rows.Add(1, "ERA");
        groups.Rows.Add(2, "VNG");
        groups.Rows.Add(3, "IAP");
        DataTable modules = new DataTable("EnabledModules");
        modules.Columns.Add("ModuleName");
        modules.Rows.Add("IAP");
        modules.Rows.Add("ERA");
        modules.Rows.Add("OAE");

        DataTable joined = new DataTableHelper().Join(groups, modules, "fld_groupname", "ModuleName");

        Assert.Equal(new[] { "fld_id", "fld_groupname", "ModuleName" }, joined.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(new object[] { 1, 3 }, joined.Rows.Cast<DataRow>().Select(r => r["fld_id"]));
        Assert.Equal("IAP", joined.Rows[1]["ModuleName"]);
    }

    [Fact]
    public void FormatRangePrintsTheJournalPageByPage()
    {
        AdvRichTextBox box = new AdvRichTextBox();
        box.Text = string.Join("\n", Enumerable.Range(1, 300).Select(i => "Session " + i + ": hearing test done, results normal"));

        using (Bitmap page = new Bitmap(850, 1100))
        using (Graphics graphics = Graphics.FromImage(page))
        {
            PrintPageEventArgs e = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
            List<int> starts = new List<int> { 0 };

            while (starts.Last() < box.TextLength)
            {
                starts.Add(box.FormatRange(false, e, starts.Last(), box.TextLength));
                Assert.True(starts.Last() > starts[starts.Count - 2], "a page printed nothing");
            }

            box.FormatRangeDone();

            // Pages break after whole lines, and the last page ends at the text's end.
            Assert.True(starts.Count > 3);
            Assert.All(starts.Skip(1).Take(starts.Count - 2), s => Assert.Equal('\n', box.Text[s - 1]));
        }
    }
}
