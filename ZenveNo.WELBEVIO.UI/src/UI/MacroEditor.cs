/*
 * Keeps a list of named text macros in a macros.xml file beside the executable. Every action
 * reloads the file from disk, edits the XmlDocument and saves it straight back, so the file holds
 * the state and the form only mirrors it. The list box shows each macro's subject in file order,
 * and its selected index is used as the position of the macro element when loading, replacing and
 * deleting. Handlers that change the selection themselves detach SelectedIndexChanged first, so
 * LoadMacro does not run on the passing -1 selection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ZenveNo.WELBEVIO.UI
{
    public partial class MacroEditor : Form
    {
        /// <summary>
        /// Full path of the macro file, set once in the constructor; every read and write goes
        /// through it.
        /// </summary>
        private string macroFile;

        public MacroEditor()
        {
            InitializeComponent();
            FileInfo exeInfo = new FileInfo(Application.ExecutablePath);
            macroFile = exeInfo.DirectoryName + "\\macros.xml";
        }

        private void MacroEditor_Load(object sender, EventArgs e)
        {
            LoadMacros();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Detached so that clearing the selection and rebuilding the list do not call
            // LoadMacro with an index of -1.
            listBoxMacros.SelectedIndexChanged -= new EventHandler(listBoxMacros_SelectedIndexChanged);
            if (listBoxMacros.SelectedIndex != -1)
            {
                DeleteMacro(listBoxMacros.SelectedIndex);
                // With the selection at -1, UpdateList restores nothing and leaves the fields
                // empty.
                listBoxMacros.SelectedIndex = -1;
                UpdateList();
            }
            listBoxMacros.SelectedIndexChanged += new EventHandler(listBoxMacros_SelectedIndexChanged);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // A selected entry is overwritten in place; with no selection the fields become a new
            // macro appended at the end.
            if (listBoxMacros.SelectedIndex != -1)
            {
                SaveMacro(listBoxMacros.SelectedIndex);
            }
            else
            {
                SaveNewMacro();
            }
            // UpdateList reselects the same index, which fires SelectedIndexChanged and shows the
            // saved content again.
            UpdateList();
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            // The handler is off so that clearing the selection leaves the fields empty, putting
            // the editor in append mode for the next Add.
            listBoxMacros.SelectedIndexChanged -= new EventHandler(listBoxMacros_SelectedIndexChanged);
            listBoxMacros.ClearSelected();
            UpdateList();
            listBoxMacros.SelectedIndexChanged += new EventHandler(listBoxMacros_SelectedIndexChanged);
        }

        private void listBoxMacros_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadMacro(listBoxMacros.SelectedIndex);
        }

        private void LoadMacros()
        {
            XmlDocument document;
            FileInfo fileInfo = new FileInfo(macroFile);
            // A missing file is first written as an empty macros document, so the Load below has
            // something to read.
            if (!fileInfo.Exists)
            {
                CreateNewMacroFile();
            }
            try
            {
                document = new XmlDocument();
                // With no resolver the loader does not fetch external DTDs or entities.
                document.XmlResolver = null;
                document.Load(macroFile);
                XmlElement root = document.DocumentElement;
                // Items are appended to whatever the list already holds; UpdateList clears it
                // first. The n-th subject in the file becomes list item n.
                foreach (XmlNode subject in root.SelectNodes("/macros/macro/subject"))
                {
                    listBoxMacros.Items.Add(subject.InnerText);
                }
            }
            catch (Exception ex)
            {
                // A load or parse error is only reported; the list keeps any items added before
                // it.
                MessageBox.Show(ex.Message);
            }
        }

        private void DeleteMacro(int index)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(macroFile);
                // The macro is picked by its document-order position among all macro elements,
                // which matches the list index as long as each macro has exactly one subject.
                XmlNode macro = document.GetElementsByTagName("macro")[index];
                XmlElement root = document.DocumentElement;
                // RemoveChild on the root needs the macro to be a direct child of it.
                root.RemoveChild(macro);
                document.Save(macroFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CreateNewMacroFile()
        {
            FileInfo fileInfo = new FileInfo(macroFile);
            // Any existing file is removed first; a failed delete is ignored, and the Save below
            // overwrites the file anyway.
            if (fileInfo.Exists)
            {
                try
                {
                    fileInfo.Delete();
                }
                catch
                {
                }
            }
            XmlDocument document = new XmlDocument();
            // The new file holds only an empty macros root, with no XML declaration.
            XmlElement root = document.CreateElement("macros");
            document.AppendChild(root);
            document.Save(macroFile);
        }

        private void SaveNewMacro()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(macroFile);
                XmlElement root = document.DocumentElement;
                XmlElement macro = document.CreateElement("macro");
                XmlElement subject = document.CreateElement("subject");
                // CDATA keeps characters such as < and & in the name and body exactly as typed.
                XmlCDataSection subjectData = document.CreateCDataSection(textBoxMacroName.Text);
                subject.AppendChild(subjectData);
                XmlElement text = document.CreateElement("text");
                XmlCDataSection textData = document.CreateCDataSection(richTextBoxMacroText.Text);
                text.AppendChild(textData);
                macro.AppendChild(subject);
                macro.AppendChild(text);
                // Appending at the end makes the new macro the last list item after UpdateList.
                root.AppendChild(macro);
                document.Save(macroFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SaveMacro(int index)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(macroFile);
                XmlElement root = document.DocumentElement;
                XmlElement macro = document.CreateElement("macro");
                XmlElement subject = document.CreateElement("subject");
                XmlCDataSection subjectData = document.CreateCDataSection(textBoxMacroName.Text);
                subject.AppendChild(subjectData);
                XmlElement text = document.CreateElement("text");
                XmlCDataSection textData = document.CreateCDataSection(richTextBoxMacroText.Text);
                text.AppendChild(textData);
                macro.AppendChild(subject);
                macro.AppendChild(text);
                // The new element takes the old one's place, so list order and indexes stay the
                // same; with three macros and index 1 selected, only the second is rewritten.
                root.ReplaceChild(macro, document.GetElementsByTagName("macro")[index]);
                document.Save(macroFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void UpdateList()
        {
            // Captured before Clear, because clearing the items drops the selection.
            int selectedIndex = listBoxMacros.SelectedIndex;
            listBoxMacros.Items.Clear();
            LoadMacros();
            textBoxMacroName.Text = string.Empty;
            richTextBoxMacroText.Text = string.Empty;
            if (selectedIndex != -1)
            {
                // When the handler is attached, setting the index fires SelectedIndexChanged, so
                // LoadMacro refills the fields emptied just above.
                listBoxMacros.SelectedIndex = selectedIndex;
            }
        }

        private void LoadMacro(int index)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(macroFile);
                XmlElement root = document.DocumentElement;
                // Subjects and texts come from two separate node lists at the same index, so this
                // relies on every macro having exactly one of each.
                textBoxMacroName.Text = root.SelectNodes("/macros/macro/subject")[index].InnerText;
                richTextBoxMacroText.Text = root.SelectNodes("/macros/macro/text")[index].InnerText;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
