/*
 * Journal is a rich-text editor control built on an AdvRichTextBox. It has a toolbar for font,
 * size, alignment, style, printing and RTF export, and a context menu that inserts text macros
 * read from macros.xml beside the executable. Session tags are protected bracketed runs such as
 * "[12]" that split the text into sessions. FindTag locates the nearest tag forward or backward
 * and selects its inner text. FindSessionTag, SelectSession and GetSessionText build on FindTag;
 * because FindTag moves the selection, each of them unhooks SelectionChanged while it searches.
 * Printing pages through the text using firstCharOnPage, which BeginPrint resets and PrintPage
 * advances.
 */
namespace ZenveNo.WELBEVIO.UI
{
    using System;
    using System.IO;
    using System.Text;
    using System.Data;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Xml;
    using System.Globalization;
    using System.Collections.Generic;

    /// <summary>
    /// Journal user control
    /// </summary>
    public class Journal : UserControl
    {
        /// <summary>
        /// Shared by the preview and page-setup dialogs, so margins chosen in page setup also apply
        /// to previews, and both routes page through the same handlers.
        /// </summary>
        private PrintDocument printDocument1;
        private PrintPreviewDialog printPreviewDialog1;
        private PageSetupDialog pageSetupDialog1;
        private FontDialog fontDialog1;
        /// <summary>
        /// Index of the first character the next printed page must start from; 0 at the start of
        /// every print or preview run.
        /// </summary>
        private int firstCharOnPage;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private AdvRichTextBox advRichTextBox1;
        /// <summary>
        /// Last session tag reported through SessionChangedEvent; FindSessionTag compares the tag
        /// before the caret against it to decide whether to raise the event again.
        /// </summary>
        private string sessionTag;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonFont;
        private ToolStripComboBox toolStripComboBoxFontSize;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonAlignLeft;
        private ToolStripButton toolStripButtonAlignCenter;
        private ToolStripButton toolStripButtonAlignRight;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonBold;
        private ToolStripButton toolStripButtonItalic;
        private ToolStripButton toolStripButtonUnderline;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton printPreviewToolStripButton;
        private ToolStripButton printToolStripButton;
        private ToolStripButton saveToolStripButton;
        /// <summary>
        /// Macro texts kept parallel to the subject entries in toolStripComboBoxMacros: the combo
        /// item at index i inserts macros[i].
        /// </summary>
        private List<string> macros = new List<string>();
        /// <summary>
        /// Set after the first drop-down of the macro list so the file is read lazily once; Edit
        /// Macros reloads it regardless.
        /// </summary>
        private bool macrosLoaded = false;
        private ContextMenuStrip contextMenuStripMacro;
        private ToolStripMenuItem editMacrosToolStripMenuItem;
        private ToolStripMenuItem selectMacroToolStripMenuItem;
        private ToolStripComboBox toolStripComboBoxMacros;

        /// <summary>
        /// Session tag as described in journal user control
        /// user can select text and if from the start of text there is a session tag, signal will emit to SessionTag_Changed.
        /// </summary>
        [CategoryAttribute("Behavior"),
        DescriptionAttribute("Event occurs when selected Session has changed")]
        public event SessionTagChangedDelegate SessionChangedEvent;

        /// <summary>
        /// Constructor for Journal user control
        /// </summary>
        public Journal()
        {
            // This call is required by the designer.
            this.InitializeComponent();
        }

        /// <summary>
        /// Dispose functionality
        /// </summary>
        /// <param name="disposing">bool value for diposing status.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Builds the child controls, applies localized text and images from resources and wires
        /// every toolbar button, print event and macro menu item to the handlers below; the font
        /// dialog limits sizes to 7 through 50.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Journal));
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFont = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBoxFontSize = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAlignLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAlignCenter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAlignRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonItalic = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUnderline = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printPreviewToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.advRichTextBox1 = new ZenveNo.WELBEVIO.UI.AdvRichTextBox();
            this.contextMenuStripMacro = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectMacroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBoxMacros = new System.Windows.Forms.ToolStripComboBox();
            this.editMacrosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStripMacro.SuspendLayout();
            this.SuspendLayout();
            // 
            // printDocument1
            // 
            this.printDocument1.DocumentName = "Journal";
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            this.printDocument1.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_EndPrint);
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            // 
            // printPreviewDialog1
            // 
            resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
            this.printPreviewDialog1.Document = this.printDocument1;
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            // 
            // pageSetupDialog1
            // 
            this.pageSetupDialog1.Document = this.printDocument1;
            // 
            // fontDialog1
            // 
            this.fontDialog1.AllowVectorFonts = false;
            this.fontDialog1.AllowVerticalFonts = false;
            this.fontDialog1.Font = new System.Drawing.Font("Arial", 8.25F);
            this.fontDialog1.FontMustExist = true;
            this.fontDialog1.MaxSize = 50;
            this.fontDialog1.MinSize = 7;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.advRichTextBox1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.SetColumnSpan(this.toolStrip1, 2);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFont,
            this.toolStripComboBoxFontSize,
            this.toolStripSeparator3,
            this.toolStripButtonAlignLeft,
            this.toolStripButtonAlignCenter,
            this.toolStripButtonAlignRight,
            this.toolStripSeparator1,
            this.toolStripButtonBold,
            this.toolStripButtonItalic,
            this.toolStripButtonUnderline,
            this.toolStripSeparator2,
            this.printPreviewToolStripButton,
            this.printToolStripButton,
            this.saveToolStripButton});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonFont
            // 
            this.toolStripButtonFont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonFont, "toolStripButtonFont");
            this.toolStripButtonFont.Name = "toolStripButtonFont";
            this.toolStripButtonFont.Click += new System.EventHandler(this.buttonFont_Click);
            // 
            // toolStripComboBoxFontSize
            // 
            this.toolStripComboBoxFontSize.AutoToolTip = true;
            this.toolStripComboBoxFontSize.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBoxFontSize.Items"),
            resources.GetString("toolStripComboBoxFontSize.Items1"),
            resources.GetString("toolStripComboBoxFontSize.Items2"),
            resources.GetString("toolStripComboBoxFontSize.Items3"),
            resources.GetString("toolStripComboBoxFontSize.Items4"),
            resources.GetString("toolStripComboBoxFontSize.Items5"),
            resources.GetString("toolStripComboBoxFontSize.Items6"),
            resources.GetString("toolStripComboBoxFontSize.Items7"),
            resources.GetString("toolStripComboBoxFontSize.Items8"),
            resources.GetString("toolStripComboBoxFontSize.Items9"),
            resources.GetString("toolStripComboBoxFontSize.Items10"),
            resources.GetString("toolStripComboBoxFontSize.Items11")});
            this.toolStripComboBoxFontSize.Name = "toolStripComboBoxFontSize";
            resources.ApplyResources(this.toolStripComboBoxFontSize, "toolStripComboBoxFontSize");
            this.toolStripComboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButtonAlignLeft
            // 
            this.toolStripButtonAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAlignLeft, "toolStripButtonAlignLeft");
            this.toolStripButtonAlignLeft.Name = "toolStripButtonAlignLeft";
            this.toolStripButtonAlignLeft.Click += new System.EventHandler(this.buttonAlignLeft_Click);
            // 
            // toolStripButtonAlignCenter
            // 
            this.toolStripButtonAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAlignCenter, "toolStripButtonAlignCenter");
            this.toolStripButtonAlignCenter.Name = "toolStripButtonAlignCenter";
            this.toolStripButtonAlignCenter.Click += new System.EventHandler(this.buttonAlignCenter_Click);
            // 
            // toolStripButtonAlignRight
            // 
            this.toolStripButtonAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAlignRight, "toolStripButtonAlignRight");
            this.toolStripButtonAlignRight.Name = "toolStripButtonAlignRight";
            this.toolStripButtonAlignRight.Click += new System.EventHandler(this.buttonAlignRight_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonBold
            // 
            this.toolStripButtonBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonBold, "toolStripButtonBold");
            this.toolStripButtonBold.Name = "toolStripButtonBold";
            this.toolStripButtonBold.Click += new System.EventHandler(this.buttonBold_Click);
            // 
            // toolStripButtonItalic
            // 
            this.toolStripButtonItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonItalic, "toolStripButtonItalic");
            this.toolStripButtonItalic.Name = "toolStripButtonItalic";
            this.toolStripButtonItalic.Click += new System.EventHandler(this.buttonItalic_Click);
            // 
            // toolStripButtonUnderline
            // 
            this.toolStripButtonUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonUnderline, "toolStripButtonUnderline");
            this.toolStripButtonUnderline.Name = "toolStripButtonUnderline";
            this.toolStripButtonUnderline.Click += new System.EventHandler(this.buttonUnderline_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // printPreviewToolStripButton
            // 
            this.printPreviewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.printPreviewToolStripButton, "printPreviewToolStripButton");
            this.printPreviewToolStripButton.Name = "printPreviewToolStripButton";
            this.printPreviewToolStripButton.Click += new System.EventHandler(this.buttonPrintPreview_Click);
            // 
            // printToolStripButton
            // 
            this.printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.printToolStripButton, "printToolStripButton");
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = global::ZenveNo.WELBEVIO.Properties.Resources.Export;
            resources.ApplyResources(this.saveToolStripButton, "saveToolStripButton");
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripButton_Click);
            // 
            // advRichTextBox1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.advRichTextBox1, 2);
            this.advRichTextBox1.ContextMenuStrip = this.contextMenuStripMacro;
            resources.ApplyResources(this.advRichTextBox1, "advRichTextBox1");
            this.advRichTextBox1.Name = "advRichTextBox1";
            this.advRichTextBox1.SelectionChanged += new System.EventHandler(this.advRichTextBox1_SelectionChanged);
            // 
            // contextMenuStripMacro
            // 
            resources.ApplyResources(this.contextMenuStripMacro, "contextMenuStripMacro");
            this.contextMenuStripMacro.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectMacroToolStripMenuItem,
            this.editMacrosToolStripMenuItem});
            this.contextMenuStripMacro.Name = "contextMenuStripMacro";
            this.contextMenuStripMacro.DoubleClick += new System.EventHandler(this.contextMenuStripMacro_DoubleClick);
            // 
            // selectMacroToolStripMenuItem
            // 
            this.selectMacroToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBoxMacros});
            this.selectMacroToolStripMenuItem.Name = "selectMacroToolStripMenuItem";
            resources.ApplyResources(this.selectMacroToolStripMenuItem, "selectMacroToolStripMenuItem");
            // 
            // toolStripComboBoxMacros
            // 
            this.toolStripComboBoxMacros.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxMacros.Name = "toolStripComboBoxMacros";
            resources.ApplyResources(this.toolStripComboBoxMacros, "toolStripComboBoxMacros");
            this.toolStripComboBoxMacros.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxMacros_SelectedIndexChanged);
            this.toolStripComboBoxMacros.DropDown += new System.EventHandler(this.toolStripComboBoxMacros_DropDown);
            // 
            // editMacrosToolStripMenuItem
            // 
            this.editMacrosToolStripMenuItem.Name = "editMacrosToolStripMenuItem";
            resources.ApplyResources(this.editMacrosToolStripMenuItem, "editMacrosToolStripMenuItem");
            this.editMacrosToolStripMenuItem.Click += new System.EventHandler(this.editMacrosToolStripMenuItem_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "rtf";
            this.saveFileDialog1.FileName = "journal";
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // Journal
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Journal";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStripMacro.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sets a RichTextBox of Journal
        /// </summary>
        public AdvRichTextBox RichText
        {
            set
            {
                this.advRichTextBox1 = value;
            }

            get
            {
                return this.advRichTextBox1;
            }
        }

        /// <summary>
        /// Property for SessionTag
        /// </summary>
        public string SessionTag
        {
            // Setting this changes the value FindSessionTag compares against, so setting it to the
            // tag already before the caret suppresses the next change event.
            set
            {
                this.sessionTag = value;
            }

            get
            {
                return this.sessionTag;
            }
        }

        private void buttonFont_Click(object sender, EventArgs e)
        {
            DialogResult result = this.fontDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                // With no text selected this sets the font used for text typed at the caret.
                this.advRichTextBox1.SelectionFont = this.fontDialog1.Font;
            }
        }

        private void buttonUnderline_Click(object sender, EventArgs e)
        {
            this.SetStyle(FontStyle.Underline);
        }

        private void buttonItalic_Click(object sender, EventArgs e)
        {
            this.SetStyle(FontStyle.Italic);
        }

        private void buttonBold_Click(object sender, EventArgs e)
        {
            this.SetStyle(FontStyle.Bold);
        }

        private void buttonAlignRight_Click(object sender, EventArgs e)
        {
            this.advRichTextBox1.SelectionAlignment = HorizontalAlignment.Right;
        }

        private void buttonAlignCenter_Click(object sender, EventArgs e)
        {
            this.advRichTextBox1.SelectionAlignment = HorizontalAlignment.Center;
        }

        private void buttonAlignLeft_Click(object sender, EventArgs e)
        {
            this.advRichTextBox1.SelectionAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Toggles one style flag on the selection, keeping its family and size.
        /// </summary>
        private void SetStyle(FontStyle ft)
        {
            try
            {
                // XOR flips only the requested bit: Bold|Italic ^ Bold gives Italic, Italic ^ Bold
                // gives Bold|Italic. SelectionFont is null when the selection mixes fonts, so
                // reading Style throws and the empty catch leaves the formatting as it was.
                this.advRichTextBox1.SelectionFont = new Font(this.advRichTextBox1.SelectionFont, this.advRichTextBox1.SelectionFont.Style ^ ft);
            }
            catch
            {
            }
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // Printing happens only when the page setup dialog is confirmed; cancelling it
                // prints nothing.
                if (DialogResult.OK == this.pageSetupDialog1.ShowDialog())
                {
                    this.printDocument1.Print();
                }
            }
            catch (Exception ecp)
            {
                MessageBox.Show(ecp.ToString());
            }
        }

        /// <summary>
        /// Opens the print preview.
        /// </summary>
        private void buttonPrintPreview_Click(object sender, EventArgs e)
        {
            // Preview renders through the same BeginPrint, PrintPage and EndPrint handlers as real
            // printing.
            this.printPreviewDialog1.ShowDialog();
        }

        // Printing methods
        private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            // Without this reset, a second print or preview would begin where the previous run
            // stopped.
            this.firstCharOnPage = 0;
        }

        private void printDocument1_EndPrint(object sender, PrintEventArgs e)
        {
            // Runs once after the last page, after all FormatRange calls of this run.
            this.advRichTextBox1.FormatRangeDone();
        }

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            // FormatRange lays out text from firstCharOnPage to the end onto this page and returns
            // the index where the next page must begin. Example: a 5000-character text where page
            // one fits 2200 characters returns 2200, which is less than 5000, so another page
            // follows; the run stops once the returned index reaches 5000.
            this.firstCharOnPage = this.advRichTextBox1.FormatRange(false, e, this.firstCharOnPage, this.advRichTextBox1.TextLength);
            if (this.firstCharOnPage < this.advRichTextBox1.TextLength)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        }

        private void editMacrosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MacroEditor me = new MacroEditor();
            me.ShowDialog();
            // Reloads after the modal editor closes so the combo and the macros list reflect any
            // edits.
            this.LoadMacros();
        }

        private void toolStripComboBoxMacros_DropDown(object sender, EventArgs e)
        {
            if (!this.macrosLoaded)
            {
                this.LoadMacros();
            }

            // The flag is set even if LoadMacros failed, because it reports errors itself instead
            // of throwing; a failed load is retried only through Edit Macros.
            this.macrosLoaded = true;
        }

        private void toolStripComboBoxMacros_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking the already selected subject again does not raise this event;
            // double-clicking the menu re-inserts the current choice.
            this.InsertMacro();
            this.contextMenuStripMacro.Close();
        }

        private void contextMenuStripMacro_DoubleClick(object sender, EventArgs e)
        {
            this.InsertMacro();
            this.contextMenuStripMacro.Close();
        }

        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            DialogResult result = this.saveFileDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                // SaveFile with only a path writes the content in RTF format, matching the
                // dialog's "rtf" default extension.
                this.advRichTextBox1.SaveFile(this.saveFileDialog1.FileName);
            }
        }

        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectionFont is null when the selection spans several fonts; the size change is
            // then ignored.
            Font font = this.advRichTextBox1.SelectionFont;

            if (font == null)
            {
                return;
            }

            // Items must be whole numbers in invariant format; any other text makes
            // Convert.ToInt32 throw FormatException.
            float newSize = Convert.ToInt32(toolStripComboBoxFontSize.SelectedItem.ToString(), CultureInfo.InvariantCulture);

            this.advRichTextBox1.SelectionFont = new Font(font.Name, newSize, font.Style);
        }

        private void advRichTextBox1_SelectionChanged(object sender, EventArgs e)
        {
            // Every caret move re-evaluates which session the caret is in.
            this.FindSessionTag();
        }

        /// <summary>
        /// finds tag that is similar to param id
        /// </summary>
        /// <param name="id">session id that must be selected</param>
        public void SelectSession(int id)
        {
            // Unhooked so that FindTag moving the selection does not trigger FindSessionTag during
            // the search.
            this.advRichTextBox1.SelectionChanged -= advRichTextBox1_SelectionChanged;
            // Searches backward from the end of the text, one tag at a time.
            int pos = this.advRichTextBox1.Text.Length;
            while (pos > 0)
            {
                // The loop ends on a tag matching id, or when a search did not move the selection,
                // meaning no earlier tag exists. Example: with "[7]" at 40 and "[3]" at 10, id 3
                // first selects "7" at 41, pos becomes 40, the next search selects "3" at 11 and
                // the loop breaks.
                if ((id.ToString(CultureInfo.InvariantCulture) == FindTag(pos,
                    RichTextBoxFinds.NoHighlight | RichTextBoxFinds.Reverse))
                    || pos == this.advRichTextBox1.SelectionStart - 1)
                {
                    break;
                }

                // Continues from the '[' of the tag just found, which lies one character before
                // its selected content.
                pos = this.advRichTextBox1.SelectionStart - 1;
            }

            // Leaves the selection on the last tag found, normally the matching one, and scrolls
            // it into view.
            this.advRichTextBox1.ScrollToCaret();
            this.advRichTextBox1.SelectionChanged += advRichTextBox1_SelectionChanged;
        }

        /// <summary>
        /// Returns all texts from RichtextBox as a Dictionary
        /// key is id of session tag
        /// value is a text of that session
        /// </summary>
        /// <returns>Dictionary that holds session id and corresponding text from rtb</returns>
        public Dictionary<int, string> GetSessionText()
        {
            Dictionary<int, string> ret = new Dictionary<int, string>();
            // The user's selection is saved because both passes below move it to read tags and
            // text.
            this.advRichTextBox1.BeginUpdate();
            int selectedStart = this.advRichTextBox1.SelectionStart;
            int selectedLength = this.advRichTextBox1.SelectionLength;
            this.advRichTextBox1.SelectionChanged -= advRichTextBox1_SelectionChanged;
            Dictionary<int, string> positionToId = new Dictionary<int, string>();

            // First pass: records the content start of each tag with its text, ending with an
            // entry at the text end. A forward search from a content start skips that tag, because
            // its '[' lies before it.
            for (int pos = 0; pos < this.advRichTextBox1.Text.Length; )
            {
                string tag = this.FindTag(pos, RichTextBoxFinds.NoHighlight);

                // when pname is empty it means that there are no more tags
                if (string.IsNullOrEmpty(tag))
                {
                    positionToId.Add(this.advRichTextBox1.Text.Length, string.Empty);
                    break;
                }

                // saving position after finding pid(pname) is more optimal
                pos = this.advRichTextBox1.SelectionStart;
                positionToId.Add(pos, tag);
            }

            bool first = true;
            string newline = "\n";
            string sectionTag = string.Empty;

            // Second pass: each entry closes the section started by the previous tag. With no
            // tags, only the end entry exists and the result is empty.
            foreach (KeyValuePair<int, string> entry in positionToId)
            {
                if (first)
                {
                    this.advRichTextBox1.SelectionStart = entry.Key;
                    sectionTag = entry.Value;
                    first = false;
                    continue;
                }

                if (entry.Key != this.advRichTextBox1.Text.Length)
                {
                    // Sections end just before the next tag's content start; the last section runs
                    // to the end of the text.
                    this.advRichTextBox1.SelectionLength = entry.Key - this.advRichTextBox1.SelectionStart - 2;
                    //// -2 because i don't need [13] and [10] which are \r and \n consequently
                }
                else
                {
                    this.advRichTextBox1.SelectionLength = entry.Key - this.advRichTextBox1.SelectionStart;
                }

                // store id and text in Dictionary
                int pos = this.advRichTextBox1.SelectedText.IndexOf(newline);

                if (pos != -1)
                {
                    this.advRichTextBox1.SelectionLength -= pos;
                    this.advRichTextBox1.SelectionStart += pos + newline.Length;
                    // Tags must be integers, or int.Parse throws FormatException; two tags with
                    // the same id make Add throw ArgumentException.
                    ret.Add(int.Parse(sectionTag, CultureInfo.InvariantCulture), this.advRichTextBox1.SelectedRtf);
                }
                else
                {
                    ret.Add(int.Parse(sectionTag, CultureInfo.InvariantCulture), string.Empty);
                }

                sectionTag = entry.Value;
                this.advRichTextBox1.SelectionStart = entry.Key;
            }

            // Restores the user's selection and the selection handler before returning.
            this.advRichTextBox1.SelectionStart = selectedStart;
            this.advRichTextBox1.SelectionLength = selectedLength;
            this.advRichTextBox1.SelectionChanged += advRichTextBox1_SelectionChanged;
            this.advRichTextBox1.EndUpdate();
            this.advRichTextBox1.Refresh();
            return ret;
        }

        /// <summary>
        /// Updates Specific status of control
        /// </summary>
        private void UpdateStatus()
        {
            // SelectionFont is null for mixed-font selections; the size box is then left
            // unchanged.
            if (this.advRichTextBox1.SelectionFont == null)
            {
                return;
            }

            float size = this.advRichTextBox1.SelectionFont.Size;
            // The size is truncated for display, so 10.5 shows as "10".
            this.toolStripComboBoxFontSize.Text = Convert.ToString((int)size, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Finds a session tag.
        /// </summary>
        private void FindSessionTag()
        {
            // Only a bare caret is checked, so extending a selection does not change the session.
            if (this.advRichTextBox1.SelectionLength != 0)
            {
                return;
            }

            this.advRichTextBox1.BeginUpdate();
            this.advRichTextBox1.SelectionChanged -= advRichTextBox1_SelectionChanged;
            this.UpdateStatus();
            
            int selectionStart = this.advRichTextBox1.SelectionStart;
            int selectionLength = this.advRichTextBox1.SelectionLength;

            // Nearest tag before the caret; an empty string when there is none.
            string tsession =
                this.FindTag(this.advRichTextBox1.SelectionStart,
                RichTextBoxFinds.NoHighlight | RichTextBoxFinds.Reverse);

            if ((tsession != this.sessionTag))
            {
                // After a successful search SelectedText is the tag text FindTag selected; when
                // none was found the selection is still empty, so the event reports an empty tag.
                this.sessionTag = this.advRichTextBox1.SelectedText;

                // fire session changed event
                if (this.SessionChangedEvent != null)
                {
                    this.SessionChangedEvent(this.sessionTag);
                }
            }

            // Puts the caret back where the user left it, since FindTag moved the selection.
            this.advRichTextBox1.SelectionStart = selectionStart;
            this.advRichTextBox1.SelectionLength = selectionLength;
            this.advRichTextBox1.Focus();

            this.advRichTextBox1.SelectionChanged += advRichTextBox1_SelectionChanged;
            this.advRichTextBox1.EndUpdate();
            this.advRichTextBox1.Refresh();
        }

        /// <summary>
        /// Find a session tag from a given position.
        /// requires begin and end tag to be protected text.
        /// </summary>
        /// <param name="position"> from which position to look for tag</param>
        /// <param name="props"> what search method to use</param>
        /// <returns>founded tag protect identifier i.e. [text]</returns>
        private string FindTag(int position, RichTextBoxFinds props)
        {
            // Accepts a '[' only when its following character is protected and a ']' follows it.
            // Reverse searches look in [0, position) and forward searches look from position to
            // the end. On success the selection is left on the tag text.
            int startPos;
            int toPosition = this.advRichTextBox1.Text.Length;
            bool up = (props & RichTextBoxFinds.Reverse) == RichTextBoxFinds.Reverse;

            if (up)
            {
                startPos = this.advRichTextBox1.Find("[", 0, position, props);
            }
            else
            {
                startPos = this.advRichTextBox1.Find("[", position, toPosition, props);
            }

            // A '[' at index 0 or at position itself is not accepted.
            if ((startPos > 0) && (startPos != position) && (startPos < toPosition))
            {
                //// start search after found char
                this.advRichTextBox1.SelectionStart = startPos + 1;

                //// if is protected
                if (this.advRichTextBox1.SelectionProtected)
                {
                    int endPos;

                    if (up)
                    {
                        // In a reverse search the closing bracket must lie before position.
                        if (startPos < position)
                        {
                            endPos = this.advRichTextBox1.Find("]", startPos, position, RichTextBoxFinds.NoHighlight);
                        }
                        else
                        {
                            endPos = -1;
                        }
                    }
                    else
                    {
                        endPos = this.advRichTextBox1.Find("]", startPos, toPosition, RichTextBoxFinds.NoHighlight);
                    }
                    
                    // Example: '[' at 40 and ']' at 43 select the two characters from 41, giving
                    // "12".
                    if (startPos < endPos)
                    {
                        this.advRichTextBox1.SelectionStart = startPos + 1;
                        this.advRichTextBox1.SelectionLength = endPos - startPos - 1;
                        return this.advRichTextBox1.SelectedText;
                    }
                }
                else
                {
                    // The '[' is not protected, so the search retries past it: a reverse search
                    // from the bracket's own index, a forward search from just after it.
                    return this.FindTag(up ? startPos : startPos + 1, props);
                }
            }

            return string.Empty;
        }

        private void InsertMacro()
        {
            try
            {
                // Replaces the selection, or inserts at the caret, with the text of the chosen
                // subject. With no subject chosen the index is -1 and the
                // ArgumentOutOfRangeException is caught, so nothing is inserted.
                this.advRichTextBox1.SelectedText = this.macros[this.toolStripComboBoxMacros.SelectedIndex];
            }
            catch (ArgumentOutOfRangeException aore)
            {
                aore.ToString();
            }
            catch (IndexOutOfRangeException iofe)
            {
                iofe.ToString();
            }
            catch (NullReferenceException nre)
            {
                nre.ToString();
            }
        }

        private void LoadMacros()
        {
            // Cleared before the try, so a failed load leaves the menu empty while macros keeps
            // its earlier entries.
            this.toolStripComboBoxMacros.Items.Clear();
            XmlDocument xmlDoc;

            FileInfo appPath = new FileInfo(Application.ExecutablePath);
            string mPath = appPath.DirectoryName + @"\macros.xml";
            
            try
            {
                xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(mPath);
                XmlElement root = xmlDoc.DocumentElement;
                // The paths require a root element named macros; subjects and texts are matched by
                // position, so each macro element needs exactly one subject and one text for the
                // lists to stay aligned.
                XmlNodeList subjects = root.SelectNodes("/macros/macro/subject");
                foreach (XmlNode subject in subjects)
                {
                    this.toolStripComboBoxMacros.Items.Add(subject.InnerText);
                }

                macros.Clear();
                XmlNodeList texts = root.SelectNodes("/macros/macro/text");
                foreach (XmlNode text in texts)
                {
                    this.macros.Add(text.InnerText);
                }
            }
            catch (Exception exception)
            {
                // Load and parse errors are shown to the user and are not rethrown.
                MessageBox.Show(exception.Message);
            }
        }
    }
}
