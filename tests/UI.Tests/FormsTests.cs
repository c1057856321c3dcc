/*
 * Opens each form and user control in the UI library and checks that it builds, that its visible
 * labels and buttons carry text, and a few contents specific to each. LogMia takes the client
 * list's place so that LogView reads two fixed log rows instead of a database. Further tests check
 * that RequiredFields keeps its two lists consistent, and that SqlSelector gives back the
 * connection string it was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.UI;

public class FormsTests
{
    // LogView reads the log through the MIA; this one hands out two fixed rows.
    class LogMia : Loader, ILog
    {
        /// <summary>
        /// LogView asks for the log object here, so this instance answers both roles.
        /// </summary>
        public override ILog GetLogObject { get { return this; } }

        public DataSet List()
        {
            // Column values are plain strings, and the rows are returned in this fixed order.
            DataSet set = new DataSet();
            DataTable logs = set.Tables.Add("Logs");
            logs.Columns.Add("fld_createdate");
            logs.Columns.Add("fld_event");
            logs.Rows.Add("2024-05-01 10:00:00", "<event><text>Client saved</text></event>");
            logs.Rows.Add("2024-05-01 09:00:00", "<event><text>Login</text></event>");
            return set;
        }
    }

    static void AssertLabelled(Control root, string name)
    {
        foreach (Control c in FormControls.All(root))
        {
            // ButtonBase also covers check boxes and radio buttons. Buttons that show an image are
            // exempt.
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
                // A control that is not itself a form is hosted in a new form sized to it, so it
                // can be shown.
                Form form = control as Form ?? new Form { Controls = { control }, ClientSize = control.Size };
                form.Show();
                // Lets messages queued by Show be handled before the checks run.
                Application.DoEvents();
                AssertLabelled(form, make.Key);

                if (control is Instruments)
                {
                    // FindString matches a prefix, so any baud rate entry beginning with "USB"
                    // passes.
                    Assert.NotEqual(-1, ((Instruments)control).BaudRate.FindString("USB"));
                }
                else if (control is RequiredFields)
                {
                    Assert.Equal(18, ((RequiredFields)control).listViewShowFields.Items.Count);
                    Assert.Equal(18, ((RequiredFields)control).listViewRequiredFields.Items.Count);
                }
                else if (control is Journal)
                {
                    Assert.Contains(FormControls.All(control).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripComboBox>()), c => c.Items.Count == 12);
                }
                else if (control is LogView)
                {
                    Assert.Equal(2, FormControls.All(control).OfType<ListView>().Single().Items.Count);
                }
                else if (control is ClinicInfo)
                {
                    // An edit goes straight into the clinic that SetupForm saves.
                    FormControls.All(control).OfType<TextBox>().Single(t => t.Text == "North Clinic").Text = "South Clinic";
                    // The clinic object itself reflects the edit, and CountryId keeps its value.
                    Assert.Equal("South Clinic", clinic.Name);
                    Assert.Equal(1033, clinic.CountryId);
                }

                form.Close();
                form.Dispose();
            }
            catch (Exception e)
            {
                // Failures are collected instead of thrown, so one broken maker does not hide the
                // others, and all are reported together.
                failures.Add(make.Key + ": " + e.GetType().Name + ": " + e.Message);
            }
        }

        // MacroEditor is only built: showing it writes macros.xml beside the test runner.
        try
        {
            // The labels are checked on the controls built by the constructor, without the form
            // being shown.
            AssertLabelled(new MacroEditor(), "MacroEditor");
        }
        catch (Exception e)
        {
            failures.Add("MacroEditor: " + e.GetType().Name + ": " + e.Message);
        }

        // Every failure message is joined onto its own line in the assert message.
        Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void RequiredFieldsKeepTheTwoListsTogether()
    {
        RequiredFields fields = new RequiredFields();
        // An empty handler is attached, so the event has a listener while the items toggle.
        fields.CheckChangeEvent += delegate { };
        using (Form form = new Form { Controls = { fields } })
        {
            form.Show();
            Application.DoEvents();

            // Toggled without a click first, as the keyboard or the setup dialog does.
            fields.listViewRequiredFields.Items[9].Checked = true;
            // Making item 9 required also shows it.
            bool emailShown = fields.listViewShowFields.Items[9].Checked;
            fields.listViewShowFields.Items[9].Checked = false;

            Assert.True(emailShown);
            // Hiding item 9 also clears its required mark, so a field is never required without
            // being shown.
            Assert.False(fields.listViewRequiredFields.Items[9].Checked);
        }
    }

    [Fact]
    public void SqlSelectorReadsBackTheConnectionStringItBuilt()
    {
        // The password holds an '=' and Pooling is quoted, so both must survive parsing.
        string dsn = "Persist Security Info=True;Password=p=1;User ID=u;Initial Catalog=MIA;Data Source=s;Pooling='True';Encrypt=True";

        Assert.Equal(dsn, new SqlSelector { DSN = dsn }.DSN);
        Assert.Equal(dsn, new SqlSelector(dsn).DSN);
        // A trailing semicolon is dropped, giving back the same string.
        Assert.Equal(dsn, new SqlSelector { DSN = dsn + ";" }.DSN);
    }
}
