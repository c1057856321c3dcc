/*
 * Builds a panel with two group boxes: one holds a two-column table of caption and value labels
 * for client statistics, the other a single-day month calendar with a two-item context menu.
 * InitializeComponent takes every size, position and caption from the resource file. The two menu
 * clicks and the calendar's mouse-down go through private handlers that raise events with no
 * arguments. Owners subscribe to those events, then read the calendar and fill the value labels
 * through the public properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// Panel showing a client's visit statistics and a one-day calendar; it holds no schedule logic
	/// and only forwards menu picks and calendar clicks to whoever subscribes.
	/// </summary>
	public class InfoControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Labels ending in Text sit in column 1 of the statistics table and show values. Their
		/// caption twins sit in column 0 of the same row, for example labelVisits at (0,0) beside
		/// labelVisitsText at (1,0).
		/// </summary>
		private System.Windows.Forms.Label labelSessionsText;
		private System.Windows.Forms.Label labelScheduledAppointmentText;
		private System.Windows.Forms.Label labelLastEditedByText;
		private System.Windows.Forms.Label labelLastSessionText;
		private System.Windows.Forms.Label labelVisitsText;
		/// <summary>
		/// Placed at cell (1,1) of tableLayoutPanel1, with contextMenuClientCalendar attached, so a
		/// right-click on it opens the add and remove items.
		/// </summary>
		private System.Windows.Forms.MonthCalendar monthCalendarClientSessions;
		private System.Windows.Forms.MenuItem menuItemAddDailySchedule;
		private System.Windows.Forms.MenuItem menuItemRemoveDailySchedule;
		private System.Windows.Forms.GroupBox groupBoxClientStatistics;
		private System.Windows.Forms.Label labelSessions;
		private System.Windows.Forms.Label labelScheduledAppointment;
		private System.Windows.Forms.Label labelLastEditedBy;
		private System.Windows.Forms.Label labelLastSession;
		private System.Windows.Forms.Label labelVisits;
		private System.Windows.Forms.ContextMenu contextMenuClientCalendar;
		private System.Windows.Forms.GroupBox groupBoxSchedules;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Frees the designer container before the base control releases the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoControl));
			this.groupBoxClientStatistics = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.labelVisits = new System.Windows.Forms.Label();
			this.labelScheduledAppointmentText = new System.Windows.Forms.Label();
			this.labelSessionsText = new System.Windows.Forms.Label();
			this.labelLastEditedByText = new System.Windows.Forms.Label();
			this.labelSessions = new System.Windows.Forms.Label();
			this.labelLastSessionText = new System.Windows.Forms.Label();
			this.labelLastSession = new System.Windows.Forms.Label();
			this.labelLastEditedBy = new System.Windows.Forms.Label();
			this.labelScheduledAppointment = new System.Windows.Forms.Label();
			this.labelVisitsText = new System.Windows.Forms.Label();
			this.groupBoxSchedules = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.monthCalendarClientSessions = new System.Windows.Forms.MonthCalendar();
			this.contextMenuClientCalendar = new System.Windows.Forms.ContextMenu();
			this.menuItemAddDailySchedule = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveDailySchedule = new System.Windows.Forms.MenuItem();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.groupBoxClientStatistics.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.groupBoxSchedules.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxClientStatistics
			// 
			this.groupBoxClientStatistics.Controls.Add(this.tableLayoutPanel2);
			resources.ApplyResources(this.groupBoxClientStatistics, "groupBoxClientStatistics");
			this.groupBoxClientStatistics.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxClientStatistics.Name = "groupBoxClientStatistics";
			this.groupBoxClientStatistics.TabStop = false;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.labelVisits, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.labelScheduledAppointmentText, 1, 4);
			this.tableLayoutPanel2.Controls.Add(this.labelSessionsText, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.labelLastEditedByText, 1, 3);
			this.tableLayoutPanel2.Controls.Add(this.labelSessions, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.labelLastSessionText, 1, 2);
			this.tableLayoutPanel2.Controls.Add(this.labelLastSession, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.labelLastEditedBy, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.labelScheduledAppointment, 0, 4);
			this.tableLayoutPanel2.Controls.Add(this.labelVisitsText, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// labelVisits
			// 
			resources.ApplyResources(this.labelVisits, "labelVisits");
			this.labelVisits.Name = "labelVisits";
			// 
			// labelScheduledAppointmentText
			// 
			resources.ApplyResources(this.labelScheduledAppointmentText, "labelScheduledAppointmentText");
			this.labelScheduledAppointmentText.Name = "labelScheduledAppointmentText";
			// 
			// labelSessionsText
			// 
			resources.ApplyResources(this.labelSessionsText, "labelSessionsText");
			this.labelSessionsText.Name = "labelSessionsText";
			// 
			// labelLastEditedByText
			// 
			resources.ApplyResources(this.labelLastEditedByText, "labelLastEditedByText");
			this.labelLastEditedByText.Name = "labelLastEditedByText";
			// 
			// labelSessions
			// 
			resources.ApplyResources(this.labelSessions, "labelSessions");
			this.labelSessions.Name = "labelSessions";
			// 
			// labelLastSessionText
			// 
			resources.ApplyResources(this.labelLastSessionText, "labelLastSessionText");
			this.labelLastSessionText.Name = "labelLastSessionText";
			// 
			// labelLastSession
			// 
			resources.ApplyResources(this.labelLastSession, "labelLastSession");
			this.labelLastSession.Name = "labelLastSession";
			// 
			// labelLastEditedBy
			// 
			resources.ApplyResources(this.labelLastEditedBy, "labelLastEditedBy");
			this.labelLastEditedBy.Name = "labelLastEditedBy";
			// 
			// labelScheduledAppointment
			// 
			resources.ApplyResources(this.labelScheduledAppointment, "labelScheduledAppointment");
			this.labelScheduledAppointment.Name = "labelScheduledAppointment";
			// 
			// labelVisitsText
			// 
			resources.ApplyResources(this.labelVisitsText, "labelVisitsText");
			this.labelVisitsText.Name = "labelVisitsText";
			// 
			// groupBoxSchedules
			// 
			this.groupBoxSchedules.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this.groupBoxSchedules, "groupBoxSchedules");
			this.groupBoxSchedules.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxSchedules.Name = "groupBoxSchedules";
			this.groupBoxSchedules.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.monthCalendarClientSessions, 1, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// monthCalendarClientSessions
			// 
			resources.ApplyResources(this.monthCalendarClientSessions, "monthCalendarClientSessions");
			this.monthCalendarClientSessions.ContextMenu = this.contextMenuClientCalendar;
			this.monthCalendarClientSessions.MaxSelectionCount = 1;
			this.monthCalendarClientSessions.Name = "monthCalendarClientSessions";
			this.monthCalendarClientSessions.TitleBackColor = System.Drawing.Color.FromArgb(((System.Byte)(92)), ((System.Byte)(127)), ((System.Byte)(150)));
			this.monthCalendarClientSessions.TitleForeColor = System.Drawing.Color.White;
			this.monthCalendarClientSessions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UpdateContext);
			// 
			// contextMenuClientCalendar
			// 
			this.contextMenuClientCalendar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.menuItemAddDailySchedule,
																									 this.menuItemRemoveDailySchedule
																								 });
			// 
			// menuItemAddDailySchedule
			// 
			this.menuItemAddDailySchedule.Index = 0;
			resources.ApplyResources(this.menuItemAddDailySchedule, "menuItemAddDailySchedule");
			this.menuItemAddDailySchedule.Click += new System.EventHandler(this.AddDailySchedule_RightClickEvent);
			// 
			// menuItemRemoveDailySchedule
			// 
			this.menuItemRemoveDailySchedule.Index = 1;
			resources.ApplyResources(this.menuItemRemoveDailySchedule, "menuItemRemoveDailySchedule");
			this.menuItemRemoveDailySchedule.Click += new System.EventHandler(this.RemoveDailySchedule_RightClickEvent);
			// 
			// splitter1
			// 
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// InfoControl
			// 
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.groupBoxSchedules);
			this.Controls.Add(this.groupBoxClientStatistics);
			this.Name = "InfoControl";
			resources.ApplyResources(this, "$this");
			this.groupBoxClientStatistics.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.groupBoxSchedules.ResumeLayout(false);
			this.groupBoxSchedules.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// All three events are raised with no arguments, so subscribers get no sender or day and
		/// must query this control.
		/// </summary>
		[Description("Event occurs when a schedule is trying to be added")]
		[Category("Behavior")]
		public event AddScheduleDelegate AddScheduleEvent;
		[Description("Event occurs when a schedule is trying to be removed")]
		[Category("Behavior")]
		public event RemoveScheduleDelegate RemoveScheduleEvent;
		[Description("Event occurs when mouse down on calendar")]
		[Category("Behavior")]
		public event UpdateContextDelegate UpdateContextEvent;

		/// <summary>
		/// This value label sits in the sessions row (row 1) and is exposed read-only.
		/// </summary>
		public Label SessionsText
		{
			get{ return labelSessionsText; }
		}
		public Label ScheduledAppointmentText
		{
			// The setter replaces only the field; the label already placed in the layout stays on
			// screen, so set Text on the returned label instead.
			get{ return this.labelScheduledAppointmentText; }
			set{ this.labelScheduledAppointmentText = value; }
		}
		/// <summary>
		/// Like ScheduledAppointmentText, the setter swaps only the field, not the label in the
		/// table.
		/// </summary>
		public Label LastEditedByText
		{
			get{ return this.labelLastEditedByText; }
			set{ this.labelLastEditedByText = value; }
		}
		public Label LastSessionText
		{
			get{ return this.labelLastSessionText; }
			set{ this.labelLastSessionText = value; }
		}
		public Label VisitsText
		{
			get{ return labelVisitsText;}
			set{this.labelVisitsText = value;}
		}
		/// <summary>
		/// The calendar allows one selected day at a time, so its selection start is the day a
		/// schedule applies to.
		/// </summary>
		public MonthCalendar ClientSessions
		{
			// A calendar assigned here does not get the MouseDown wiring or context menu that
			// InitializeComponent gave the original.
			get{return this.monthCalendarClientSessions;}
			set{monthCalendarClientSessions = value;}
		}
		public MenuItem AddDailySchedule
		{
			// The Click handler stays on the item already in the context menu, so assigning a new
			// item here does not move that wiring.
			get {return this.menuItemAddDailySchedule;}
			set {this.menuItemAddDailySchedule = value;}
		}
		public MenuItem RemoveDailySchedule
		{
			get {return this.menuItemRemoveDailySchedule;}
			set {this.menuItemRemoveDailySchedule = value;}
		}

		/// <summary>
		/// Every field stays null until InitializeComponent runs, so the properties return controls
		/// only after construction.
		/// </summary>
		public InfoControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


		#region right click events
		/// <summary>
		/// Raises AddScheduleEvent with no arguments, so a handler must read the day from
		/// ClientSessions itself; with no subscriber the menu pick does nothing.
		/// </summary>
		private void AddDailySchedule_RightClickEvent(object sender, EventArgs e)
		{
			if (this.AddScheduleEvent != null)
			{
				this.AddScheduleEvent();
			}
		}
		/// <summary>
		/// Same as the add handler: no arguments, and nothing happens with no subscriber.
		/// </summary>
		private void RemoveDailySchedule_RightClickEvent(object sender, EventArgs e)
		{
			if (this.RemoveScheduleEvent != null)
			{
				this.RemoveScheduleEvent();
			}
		}
		#endregion right click events
		/// <summary>
		/// Bound to the calendar's MouseDown, so it fires before the context menu opens on a
		/// right-click; a subscriber can use it to set up the menu for the clicked day.
		/// </summary>
		private void UpdateContext(object sender, MouseEventArgs e)
		{
			// The MouseDown handler does not check e.Button, so the event fires for left clicks as
			// well as right clicks.
			if (this.UpdateContextEvent != null)
			{
				this.UpdateContextEvent();
			}
		}
	}
}
