/*
 * A WinForms user control that lays out a required-field label, a picture box, a browse button and
 * a delete button in one table row. Clicks on the picture box and on the two buttons are forwarded
 * to subscribers through three custom events. On those clicks the control does not load or clear
 * an image itself; the owner handles the events and pushes an image back through SetImage.
 * ClientImage holds an image separately from the one the picture box shows.
 */
using ZenveNo.WELBEVIO.Properties;
using ZenveNo.Logic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
    public class ClientPicture : UserControl
    {
        /// <summary>
        /// Backing delegates for the three events. Each stays null until a subscriber is added,
        /// which is why the click handlers check for null before invoking.
        /// </summary>
        private ClientPictureClickDelegate clientPictureClickHandler;
        private ClientPictureDeleteDelegate clientPictureDeleteHandler;
        private ClientPictureBrowseDelegate clientPictureBrowseHandler;
        private Image img;
        private IContainer components;
        private Button buttonClientDeletePicture;
        private Button buttonClientBrowsePicture;
        private PictureBox pictureBoxClient;
        private LabelRequired labelClientPicture;
        private System.Windows.Forms.ToolTip toolTipClientPicture;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        public ClientPicture()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// When resize is true, the image is scaled by ImageHandler.ResizeImage to the picture
        /// box's client height and width at the time of the call. When it is false, the image is
        /// shown unchanged.
        /// </summary>
        public void SetImage(Image image, bool resize)
        {
            if (resize)
            {
                this.pictureBoxClient.Image = ImageHandler.ResizeImage(image, this.pictureBoxClient.ClientSize.Height, this.pictureBoxClient.ClientSize.Width);
            }
            else
            {
                this.pictureBoxClient.Image = image;
            }
        }

        /// <summary>
        /// The setter replaces only the field reference. The control that InitializeComponent
        /// placed in the layout and wired to pictureBoxClient_Click stays in place.
        /// </summary>
        public PictureBox PictureBox
        {
            get
            {
                return this.pictureBoxClient;
            }
            set
            {
                this.pictureBoxClient = value;
            }
        }

        public Button BrowseButton
        {
            get
            {
                return this.buttonClientBrowsePicture;
            }
            set
            {
                this.buttonClientBrowsePicture = value;
            }
        }

        public Button DeleteButton
        {
            get
            {
                return this.buttonClientDeletePicture;
            }
            set
            {
                this.buttonClientDeletePicture = value;
            }
        }

        public LabelRequired PictureLabel
        {
            get
            {
                return this.labelClientPicture;
            }
            set
            {
                this.labelClientPicture = value;
            }
        }

        public Image ClientImage
        {
            get
            {
                return this.img;
            }
            set
            {
                this.img = value;
            }
        }

        /// <summary>
        /// Passes the original sender and arguments through, so subscribers receive the picture box
        /// itself as sender.
        /// </summary>
        private void pictureBoxClient_Click(object sender, EventArgs e)
        {
            if (this.clientPictureClickHandler != null)
            {
                this.clientPictureClickHandler(sender, e);
            }
        }

        private void buttonClientBrowsePicture_Click(object sender, EventArgs e)
        {
            if (this.clientPictureBrowseHandler != null)
            {
                this.clientPictureBrowseHandler(sender, e);
            }
        }

        private void buttonClientDeletePicture_Click(object sender, EventArgs e)
        {
            if (this.clientPictureDeleteHandler != null)
            {
                this.clientPictureDeleteHandler(sender, e);
            }
        }

        /// <summary>
        /// The explicit accessors combine into and remove from the private delegate field. Removing
        /// a handler that was never added leaves the field unchanged, and removing the last one
        /// sets it back to null.
        /// </summary>
        public event ClientPictureClickDelegate clientPictureClickEvent
        {
            add
            {
                this.clientPictureClickHandler = (ClientPictureClickDelegate)Delegate.Combine(this.clientPictureClickHandler, value);
            }
            remove
            {
                this.clientPictureClickHandler = (ClientPictureClickDelegate)Delegate.Remove(this.clientPictureClickHandler, value);
            }
        }

        public event ClientPictureDeleteDelegate clientPictureDeleteEvent
        {
            add
            {
                this.clientPictureDeleteHandler = (ClientPictureDeleteDelegate)Delegate.Combine(this.clientPictureDeleteHandler, value);
            }
            remove
            {
                this.clientPictureDeleteHandler = (ClientPictureDeleteDelegate)Delegate.Remove(this.clientPictureDeleteHandler, value);
            }
        }

        public event ClientPictureBrowseDelegate clientPictureBrowseEvent
        {
            add
            {
                this.clientPictureBrowseHandler = (ClientPictureBrowseDelegate)Delegate.Combine(this.clientPictureBrowseHandler, value);
            }
            remove
            {
                this.clientPictureBrowseHandler = (ClientPictureBrowseDelegate)Delegate.Remove(this.clientPictureBrowseHandler, value);
            }
        }

        /// <summary>
        /// Disposing components releases the tooltip, which was created with that container. The
        /// child controls are handled by the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls are configured between BeginInit/SuspendLayout and EndInit/ResumeLayout, so
        /// resource-applied sizes and positions take effect without intermediate layouts. In row 0,
        /// the label goes in column 0, the picture box in column 1, browse in column 2 and delete
        /// in column 3.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ClientPicture));
            this.buttonClientDeletePicture = new Button();
            this.buttonClientBrowsePicture = new Button();
            this.pictureBoxClient = new PictureBox();
            this.labelClientPicture = new LabelRequired();
            this.toolTipClientPicture = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((ISupportInitialize) this.pictureBoxClient).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.buttonClientDeletePicture, "buttonClientDeletePicture");
            this.buttonClientDeletePicture.ForeColor = Color.Transparent;
            this.buttonClientDeletePicture.Image = Resources.Delete_small_active;
            this.buttonClientDeletePicture.Name = "buttonClientDeletePicture";
            this.toolTipClientPicture.SetToolTip(this.buttonClientDeletePicture, resources.GetString("buttonClientDeletePicture.ToolTip"));
            this.buttonClientDeletePicture.Click += new EventHandler(this.buttonClientDeletePicture_Click);
            resources.ApplyResources(this.buttonClientBrowsePicture, "buttonClientBrowsePicture");
            this.buttonClientBrowsePicture.ForeColor = Color.Transparent;
            this.buttonClientBrowsePicture.Image = Resources.Folder_active;
            this.buttonClientBrowsePicture.Name = "buttonClientBrowsePicture";
            this.toolTipClientPicture.SetToolTip(this.buttonClientBrowsePicture, resources.GetString("buttonClientBrowsePicture.ToolTip"));
            this.buttonClientBrowsePicture.Click += new EventHandler(this.buttonClientBrowsePicture_Click);
            resources.ApplyResources(this.pictureBoxClient, "pictureBoxClient");
            this.pictureBoxClient.BackColor = Color.White;
            this.pictureBoxClient.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBoxClient.Name = "pictureBoxClient";
            this.pictureBoxClient.TabStop = false;
            this.toolTipClientPicture.SetToolTip(this.pictureBoxClient, resources.GetString("pictureBoxClient.ToolTip"));
            this.pictureBoxClient.Click += new EventHandler(this.pictureBoxClient_Click);
            resources.ApplyResources(this.labelClientPicture, "labelClientPicture");
            this.labelClientPicture.IndicatorAlign = LabelRequired.Align.RightTop;
            this.labelClientPicture.IndicatorBrush = Color.Red;
            this.labelClientPicture.Name = "labelClientPicture";
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelClientPicture, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonClientDeletePicture, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.pictureBoxClient, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonClientBrowsePicture, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            base.Name = "ClientPicture";
            ((ISupportInitialize) this.pictureBoxClient).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
