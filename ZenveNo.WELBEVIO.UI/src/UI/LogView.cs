/*
 * Reads the log once, in the constructor. Every row of the first table from ILog.List becomes one
 * list item with its date and event text, in the order the rows come, and the list is not
 * refreshed afterwards.
 */
using System.Data;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// Shows the logged events (t_log), newest first.
	/// </summary>
	public class LogView : Form
	{
		private ListView listViewLog;

		public LogView(IMia mia)
		{
			this.listViewLog = new ListView();
			this.listViewLog.Dock = DockStyle.Fill;
			this.listViewLog.View = View.Details;
			this.listViewLog.FullRowSelect = true;
			this.listViewLog.Columns.Add("Date", 140);
			this.listViewLog.Columns.Add("Event", 600);

			foreach (DataRow row in mia.GetLogObject.List().Tables[0].Rows)
			{
				ListViewItem item = new ListViewItem(row["fld_createdate"].ToString());
				item.SubItems.Add(row["fld_event"].ToString());
				this.listViewLog.Items.Add(item);
			}

			this.Controls.Add(this.listViewLog);
			this.ClientSize = new System.Drawing.Size(760, 400);
			this.Text = "Log";
		}
	}
}
