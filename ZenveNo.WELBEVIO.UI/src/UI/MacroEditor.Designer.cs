namespace ZenveNo.WELBEVIO.UI
{
    partial class MacroEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MacroEditor));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.listBoxMacros = new System.Windows.Forms.ListBox();
            this.richTextBoxMacroText = new System.Windows.Forms.RichTextBox();
            this.textBoxMacroName = new System.Windows.Forms.TextBox();
            this.labelMacroName = new System.Windows.Forms.Label();
            this.labelMacroText = new System.Windows.Forms.Label();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonNew = new System.Windows.Forms.Button();
            this.groupBoxMacros = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBoxMacros.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.listBoxMacros, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.richTextBoxMacroText, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.textBoxMacroName, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelMacroName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelMacroText, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonDelete, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.buttonAdd, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.buttonNew, 1, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // listBoxMacros
            // 
            resources.ApplyResources(this.listBoxMacros, "listBoxMacros");
            this.listBoxMacros.FormattingEnabled = true;
            this.listBoxMacros.Name = "listBoxMacros";
            this.tableLayoutPanel1.SetRowSpan(this.listBoxMacros, 4);
            this.listBoxMacros.SelectedIndexChanged += new System.EventHandler(this.listBoxMacros_SelectedIndexChanged);
            // 
            // richTextBoxMacroText
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.richTextBoxMacroText, 2);
            resources.ApplyResources(this.richTextBoxMacroText, "richTextBoxMacroText");
            this.richTextBoxMacroText.Name = "richTextBoxMacroText";
            // 
            // textBoxMacroName
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxMacroName, 2);
            resources.ApplyResources(this.textBoxMacroName, "textBoxMacroName");
            this.textBoxMacroName.Name = "textBoxMacroName";
            // 
            // labelMacroName
            // 
            resources.ApplyResources(this.labelMacroName, "labelMacroName");
            this.tableLayoutPanel1.SetColumnSpan(this.labelMacroName, 2);
            this.labelMacroName.Name = "labelMacroName";
            // 
            // labelMacroText
            // 
            resources.ApplyResources(this.labelMacroText, "labelMacroText");
            this.tableLayoutPanel1.SetColumnSpan(this.labelMacroText, 2);
            this.labelMacroText.Name = "labelMacroText";
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // groupBoxMacros
            // 
            this.groupBoxMacros.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBoxMacros, "groupBoxMacros");
            this.groupBoxMacros.Name = "groupBoxMacros";
            this.groupBoxMacros.TabStop = false;
            // 
            // MacroEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxMacros);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MacroEditor";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.MacroEditor_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBoxMacros.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox listBoxMacros;
        private System.Windows.Forms.RichTextBox richTextBoxMacroText;
        private System.Windows.Forms.TextBox textBoxMacroName;
        private System.Windows.Forms.Label labelMacroName;
        private System.Windows.Forms.Label labelMacroText;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.GroupBox groupBoxMacros;
        private System.Windows.Forms.Button buttonNew;
    }
}
