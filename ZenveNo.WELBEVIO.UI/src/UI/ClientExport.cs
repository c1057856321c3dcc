/*
 * Shows a fixed dialog for choosing whether to export sessions and whether to encrypt, then opens
 * a save-file dialog when OK is pressed. Callers read ExportSessions, EncryptData and Filename
 * once the form has closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	public class ClientExport : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBoxClientExport;
		private System.Windows.Forms.CheckBox checkBoxSessions;
		private System.Windows.Forms.CheckBox checkBoxEncrypt;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private string fileName;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientExport));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.checkBoxSessions = new System.Windows.Forms.CheckBox();
			this.checkBoxEncrypt = new System.Windows.Forms.CheckBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxClientExport = new System.Windows.Forms.GroupBox();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.tableLayoutPanel1.SuspendLayout();
			this.groupBoxClientExport.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.checkBoxSessions, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxEncrypt, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.buttonOk, 0, 2);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// checkBoxSessions
			// 
			resources.ApplyResources(this.checkBoxSessions, "checkBoxSessions");
			this.checkBoxSessions.Checked = true;
			this.checkBoxSessions.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxSessions.Name = "checkBoxSessions";
			this.checkBoxSessions.UseVisualStyleBackColor = true;
			// 
			// checkBoxEncrypt
			// 
			resources.ApplyResources(this.checkBoxEncrypt, "checkBoxEncrypt");
			this.checkBoxEncrypt.Name = "checkBoxEncrypt";
			this.checkBoxEncrypt.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// groupBoxClientExport
			// 
			this.groupBoxClientExport.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this.groupBoxClientExport, "groupBoxClientExport");
			this.groupBoxClientExport.Name = "groupBoxClientExport";
			this.groupBoxClientExport.TabStop = false;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "xml";
			this.saveFileDialog1.DereferenceLinks = false;
			resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
			// 
			// ClientExport
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxClientExport);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ClientExport";
			this.ShowIcon = false;
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.groupBoxClientExport.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public ClientExport()
		{
			InitializeComponent();
		}

		public bool ExportSessions
		{
			get { return checkBoxSessions.Checked; }
		}

		public bool EncryptData
		{
			get { return checkBoxEncrypt.Checked; }
		}

		public string Filename
		{
			get { return fileName; }
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			// Encryption swaps the save dialog's extension from xml to enc before it opens, so the
			// suggested name and filter match.
			if (EncryptData)
			{
				saveFileDialog1.DefaultExt = "enc";
				saveFileDialog1.Filter = "Encrypted file(*.enc)|*.enc";
			}

			if (DialogResult.OK == saveFileDialog1.ShowDialog())
			{
				fileName = saveFileDialog1.FileName;
			}
			else
			{
				// An empty name and a Cancel result let the caller tell a dismissed save dialog
				// from a real export.
				fileName = "";
				this.DialogResult = DialogResult.Cancel;
			}
			Close();
		}
	}
}
