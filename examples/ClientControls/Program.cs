// ClientControls: a short example, not part of the program. It shows 011's client controls (ClientInfo1, ClientInfo2,
// ClientPicture, InfoControl, with their LabelRequired labels), made for a client screen the program does not hold,
// on one form, filled from one client of the database, and the Journal with that client's session notes under
// their session tags (the Journal's context menu holds the macros and the MacroEditor).
// Usage: mono ClientControls.exe "<connection string>" <client id>
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.UI;

namespace ClientControls
{
    /// <summary>
    /// Opens the connection given in args[0] and loads the client whose id is args[1]. It copies
    /// that client's fields into the ClientInfo1, ClientInfo2, ClientPicture and InfoControl
    /// controls, writes each session's notes into the Journal under protected [id] tags, and shows
    /// all of them in one scrolling panel on a single form.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Fewer than two arguments makes the args indexing throw before anything is shown.
            SqlConnection connection = new SqlConnection(args[0]);
            connection.Open();
            Client client = new Client { Connection = connection, Id = int.Parse(args[1], CultureInfo.InvariantCulture) };
            client.Load();

            ClientInfo1 info1 = new ClientInfo1();
            info1.ClientFirstName.Text = client.FirstName;
            info1.ClientLastName.Text = client.LastName;
            info1.ClientInitials.Text = client.Initials;
            info1.ClientPersonNumber.Text = client.PersonNumber;
            info1.ClientPhone.Text = client.Telephone;
            info1.ClientMobile.Text = client.CellularNumber;
            info1.ClientFax.Text = client.FaxNumber;
            info1.ClientEmail.Text = client.Email;
            info1.ClientGender.Items.AddRange(new object[] { "", "M", "F" });
            // The index follows the items added just above. Null gives 0 (blank), true gives 1
            // ("M") and false gives 2 ("F").
            info1.ClientGender.SelectedIndex = client.Male == null ? 0 : client.Male == true ? 1 : 2;
            // Parse throws on text it cannot read. A date below the picker's MinDate is skipped,
            // because DateTimePicker rejects it; 1700-01-01, for example, leaves the picker's own
            // default in place.
            DateTime birthDate = DateTime.Parse(client.BirthDate, CultureInfo.InvariantCulture);
            if (birthDate >= info1.ClientBirthDate.MinDate)
            {
                info1.ClientBirthDate.Value = birthDate;
            }
            info1.LabelFirstName.Required = true;
            info1.LabelLastName.Required = true;

            ClientInfo2 info2 = new ClientInfo2();
            info2.ClientAddress.Text = client.Address;
            info2.ClientAddress2.Text = client.Address2;
            info2.ClientZipcode.Text = client.ZipCode;
            info2.ClientCity.Text = client.City;
            info2.ClientState.Text = client.State;
            info2.ClientCounty.Text = client.County;
            if (client.CountryId != 0)
            {
                // CountryId is used as a culture identifier. Add returns the new item's index,
                // which then selects it, and 0 is skipped.
                info2.Country.SelectedIndex = info2.Country.Items.Add(new CultureInfo(client.CountryId).DisplayName);
            }

            ClientPicture picture = new ClientPicture();
            ZenveNo.WELBEVIO.File file = new ZenveNo.WELBEVIO.File { Connection = connection };
            file.GetFile(client.Id);
            // Only a non-empty picture is decoded. The MemoryStream is left open because
            // Image.FromStream needs its stream for as long as the image lives.
            if (file.Picture != null && file.Picture.Length > 0)
            {
                picture.SetImage(Image.FromStream(new MemoryStream(file.Picture)), true);
            }

            InfoControl info = new InfoControl();
            DataRowCollection sessions = client.GetSessionList().Tables[0].Rows;
            info.VisitsText.Text = client.GetSessionGroupCount().ToString(CultureInfo.InvariantCulture);
            info.SessionsText.Text = sessions.Count.ToString(CultureInfo.InvariantCulture);

            // The Journal: a line for the client, then each session's notes under its tag [session id].
            Journal journal = new Journal();
            AdvRichTextBox notes = journal.RichText;
            notes.Text = client.FirstName + " " + client.LastName;
            foreach (DataRow row in sessions)
            {
                Session session = new Session { Connection = connection, Id = (int)row["fld_id"] };
                session.Load();
                // Each pass overwrites this value, so the CreateDate of the last row in the list
                // is what remains.
                info.LastSessionText.Text = session.CreateDate;
                // Moving the caret to the end makes each SelectedText assignment append the new
                // text.
                notes.SelectionStart = notes.TextLength;
                notes.SelectedText = "\n";
                // Only the text inserted while this flag is set is protected, so the [id] tag
                // cannot be edited but the notes after it can.
                notes.SelectionProtected = true;
                notes.SelectedText = "[" + session.Id.ToString(CultureInfo.InvariantCulture) + "]";
                notes.SelectionProtected = false;
                notes.SelectedText = " " + session.SessionName + " " + session.CreateDate + "\n" + session.SessionDescription;
            }
            // ParentForm is looked up when the event fires, after the panel is on the form, so it
            // refers to the form built below.
            journal.SessionChangedEvent += delegate(string tag) { journal.ParentForm.Text = "Client controls - session " + tag; };

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            panel.Controls.AddRange(new Control[] { info1, info2, picture, info, journal });
            journal.Size = new Size(600, 300);
            Form form = new Form { Text = "Client controls", ClientSize = new Size(1000, 720) };
            form.Controls.Add(panel);
            // Blocks until the form is closed.
            Application.Run(form);
        }
    }
}
