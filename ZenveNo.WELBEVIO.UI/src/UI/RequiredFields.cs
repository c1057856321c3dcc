/*
 * Lets a user choose which person fields are shown and which are required, using two checkbox
 * lists whose items are loaded from resources. At load, SetViewTags gives each item in both lists
 * a field name by position, and the shared click handler then attaches ListViewCheck to both lists
 * once. After that, each check change goes through ListViewCheck. It keeps the fixed required
 * fields checked, links the two lists by item index and passes the change on to CheckChangeEvent.
 * Both lists are public and are also exposed as properties, so outside code can reach their
 * checked items and tags.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ZenveNo.WELBEVIO.UI
{
    /// <summary>
    /// Panel with two parallel checkbox lists over the same person fields; item i in each list
    /// always refers to the same field, because SetViewTags tags both lists by position.
    /// </summary>
    public class RequiredFields : UserControl
    {
        private GroupBox groupBoxEnabledFields;

        // Definições de campo
        public ListView listViewShowFields;
        private GroupBox groupBoxRequiredFields;
        public ListView listViewRequiredFields;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Child controls held in Controls are disposed by base.Dispose, so only the designer
        /// container is handled here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequiredFields));
            this.groupBoxEnabledFields = new System.Windows.Forms.GroupBox();
            this.listViewShowFields = new System.Windows.Forms.ListView();
            this.groupBoxRequiredFields = new System.Windows.Forms.GroupBox();
            this.listViewRequiredFields = new System.Windows.Forms.ListView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxEnabledFields.SuspendLayout();
            this.groupBoxRequiredFields.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxEnabledFields
            // 
            this.groupBoxEnabledFields.Controls.Add(this.listViewShowFields);
            resources.ApplyResources(this.groupBoxEnabledFields, "groupBoxEnabledFields");
            this.groupBoxEnabledFields.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxEnabledFields.Name = "groupBoxEnabledFields";
            this.groupBoxEnabledFields.TabStop = false;
            // 
            // listViewShowFields
            // 
            resources.ApplyResources(this.listViewShowFields, "listViewShowFields");
            this.listViewShowFields.CheckBoxes = true;
            this.listViewShowFields.FullRowSelect = true;
            this.listViewShowFields.GridLines = true;
            this.listViewShowFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewShowFields.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items2"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items3"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items4"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items5"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items6"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items7"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items8"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items9"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items10"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items11"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items12"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items13"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items14"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items15"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items16"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewShowFields.Items17")))});
            this.listViewShowFields.Name = "listViewShowFields";
            this.listViewShowFields.UseCompatibleStateImageBehavior = false;
            this.listViewShowFields.View = System.Windows.Forms.View.List;
            this.listViewShowFields.Click += new System.EventHandler(this.listViewRequiredFields_Click);
            // 
            // groupBoxRequiredFields
            // 
            this.groupBoxRequiredFields.Controls.Add(this.listViewRequiredFields);
            resources.ApplyResources(this.groupBoxRequiredFields, "groupBoxRequiredFields");
            this.groupBoxRequiredFields.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxRequiredFields.Name = "groupBoxRequiredFields";
            this.groupBoxRequiredFields.TabStop = false;
            // 
            // listViewRequiredFields
            // 
            resources.ApplyResources(this.listViewRequiredFields, "listViewRequiredFields");
            this.listViewRequiredFields.CheckBoxes = true;
            this.listViewRequiredFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewRequiredFields.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items2"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items3"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items4"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items5"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items6"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items7"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items8"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items9"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items10"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items11"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items12"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items13"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items14"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items15"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items16"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewRequiredFields.Items17")))});
            this.listViewRequiredFields.Name = "listViewRequiredFields";
            this.listViewRequiredFields.UseCompatibleStateImageBehavior = false;
            this.listViewRequiredFields.View = System.Windows.Forms.View.List;
            this.listViewRequiredFields.Click += new System.EventHandler(this.listViewRequiredFields_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupBoxRequiredFields, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBoxEnabledFields, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // RequiredFields
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "RequiredFields";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.RequiredFields_Load);
            this.groupBoxEnabledFields.ResumeLayout(false);
            this.groupBoxRequiredFields.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Raised after every accepted check change in either list, with the possibly altered
        /// ItemCheckEventArgs.
        /// </summary>
        [Description("Event occurs when an Examiner is saved or added")]
        [Category("Behavior")]
        public event CheckChangeDelegate CheckChangeEvent;

        /// <summary>
        /// The setter only replaces the field. It does not put the new list in the group box, tag
        /// its items or attach ListViewCheck to it.
        /// </summary>
        public ListView ShowFieldsList
        {
            get
            {
                return this.listViewShowFields;
            }
            set
            {
                this.listViewShowFields = value;
            }
        }
        /// <summary>
        /// As with ShowFieldsList, the setter replaces only the field reference.
        /// </summary>
        public ListView RequiredFieldsList
        {
            get
            {
                return this.listViewRequiredFields;
            }
            set
            {
                this.listViewRequiredFields = value;
            }
        }

        /// <summary>
        /// Set once the ItemCheck handlers are attached.
        /// </summary>
        private bool loaded;
        // Definir aqui os campos sempre required
        private string[] required = { "FirstName", "LastName", "BirthDate" };
        private TableLayoutPanel tableLayoutPanel1;

        public RequiredFields()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Tags must be set before the handlers are hooked, because ListViewCheck calls ToString on
        /// the Tag at e.Index and would throw on a null Tag.
        /// </summary>
        private void RequiredFields_Load(object sender, EventArgs e)
        {
            this.SetViewTags();
            // The click handler is reused here only for its one-time hookup; it ignores sender and
            // e.
            this.listViewRequiredFields_Click(sender, e);
        }

        /// <summary>
        /// Runs only while someone subscribes to CheckChangeEvent; with no subscriber the
        /// always-required rule and the link between the lists are not enforced.
        /// </summary>
        private void ListViewCheck(object sender, ItemCheckEventArgs e)
        {
            if (CheckChangeEvent != null)
            {
                StringCollection requeridos = new StringCollection();

                // The lookup below always reads the tag from listViewRequiredFields, whichever
                // list raised the event, which works because both lists carry the same tag at each
                // index. The match is exact and case-sensitive, and any NewValue other than
                // Checked, Indeterminate included, takes the uncheck branch. Example: unchecking
                // Phone (index 6) in the shown list is allowed, and item 6 of the required list is
                // unchecked too. Unchecking BirthDate (index 4) in the required list is turned
                // back into Checked.
                requeridos.AddRange(required);

                // Impedir uncheck nos campos sempre required
                if (e.NewValue != CheckState.Checked)
                {
                    // Verificar se o campo é Required
                    if (requeridos.Contains(listViewRequiredFields.Items[e.Index].Tag.ToString()) == true)
                        e.NewValue = CheckState.Checked;

                    // Forçar uncheck no Required se o uncheck foi no Enabled
                    if (sender.Equals(listViewShowFields))
                        listViewRequiredFields.Items[e.Index].Checked = false;
                }
                else
                {
                    // Marking a field required also ticks it in the shown list, so a mandatory
                    // field is never hidden.
                    if (sender.Equals(listViewRequiredFields))
                        listViewShowFields.Items[e.Index].Checked = true;
                }

                // Chamar evento externo
                CheckChangeEvent(sender, e);
            }
        }

        /// <summary>
        /// The check handlers are hooked at load, once the lists' handles exist, so the item states
        /// restored from resources do not raise ItemCheck through this logic; the flag keeps them
        /// from being added twice.
        /// </summary>
        private void listViewRequiredFields_Click(object sender, EventArgs e)
        {
            // Both the load call and every later click on either list reach this method; without
            // the flag, each click would add another handler copy and ListViewCheck would run
            // several times per change.
            if (!loaded)
            {
                // One handler serves both lists; ListViewCheck tells them apart by comparing
                // sender with each list.
                listViewRequiredFields.ItemCheck += new ItemCheckEventHandler(this.ListViewCheck);
                listViewShowFields.ItemCheck += new ItemCheckEventHandler(this.ListViewCheck);
                loaded = true;
            }
        }

        private void SetViewTags()
        {
            // Order must match the designer items Items through Items17 in both lists; with fewer
            // than 18 items the indexer throws, and extra items stay untagged.
            string[] fields = new string[] {"FirstName",
                                           "LastName",
                                           "Initials",
                                           "PersonId",
                                           "BirthDate",
                                           "Gender",
                                           "Phone",
                                           "Mobile",
                                           "Fax",
                                           "Email",
                                           "Picture",
                                           "Address",
                                           "Address2",
                                           "Zipcode",
                                           "City",
                                           "Country",
                                           "State",
                                           "County"};
            // cont moves in step with the fields array, so field k tags item k in both lists;
            // Email, at position 9, tags Items9 of each.
            int cont = 0;
            foreach (string field in fields)
            {
                listViewShowFields.Items[cont].Tag = field;
                listViewRequiredFields.Items[cont].Tag = field;
                cont++;
            }
        }
    }
}
