/*
 * Draws list entries by hand, with an optional icon from an assigned ImageList ahead of the text.
 * OnDrawItem casts each entry to ListBoxExItem. When that cast or its drawing fails, it falls back
 * to the entry's ToString, and with no entry index it draws the control's Text. ListBoxExItem
 * pairs any object with an image index, where -1 means no icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	public class ListBoxEx : ListBox
	{
		private ImageList imageList;

        public ImageList ImageList
        {
            get
            {
                return this.imageList;
            }
            set
            {
                this.imageList = value;
            }
        }

		public ListBoxEx()
		{
			this.DrawMode = DrawMode.OwnerDrawFixed;
		}

		protected override void OnDrawItem(DrawItemEventArgs ea)
		{
			ea.DrawBackground();
			ea.DrawFocusRectangle();

			Size imageSize;

			try
			{
				// Width is the image width capped at the row height, and height is always the row
				// height; a 16-wide image in a 13-pixel row draws at 13 by 13. With no ImageList,
				// the null access lands in the catch and the size becomes zero.
				int size = imageList.ImageSize.Width > ea.Bounds.Height ?
					ea.Bounds.Height : imageList.ImageSize.Width;
					
				imageSize = new Size(size, ea.Bounds.Height);
			}
			catch (NullReferenceException)
			{
				imageSize = new Size(0, 0);
			}

			Rectangle bounds = ea.Bounds;

			try	// Try ListBoxItem
			{
				// Any failure in this block falls to the catch below, such as an entry that is not
				// a ListBoxExItem or an index of -1.
				ListBoxExItem item = (ListBoxExItem)this.Items[ea.Index];

				if (item.ImageIndex != -1)
				{
					imageList.Draw(ea.Graphics, bounds.Left, bounds.Top, 
						imageSize.Width, imageSize.Height, item.ImageIndex);

					ea.Graphics.DrawString(item.Text.ToString(), ea.Font, 
						new SolidBrush(ea.ForeColor), bounds.Left + 
						imageSize.Width, bounds.Top);
				}
				else
				{
					ea.Graphics.DrawString(item.Text.ToString(), ea.Font, 
						new SolidBrush(ea.ForeColor), bounds.Left, bounds.Top);
				}
			}
			catch	// Try ToString()
			{
				if (ea.Index != -1)	// If an Item exists at index
				{
					try
					{
						// A failure from the entry's ToString is swallowed, leaving the row blank.
						ea.Graphics.DrawString(this.Items[ea.Index].ToString(), ea.Font, 
                            new SolidBrush(ea.ForeColor), bounds.Left, bounds.Top);
					}
					catch	// Print empty data
					{}
				}
				else	// Print Control.Text
				{
					ea.Graphics.DrawString(this.Text, ea.Font, 
                        new SolidBrush(ea.ForeColor), bounds.Left, bounds.Top);
				}
			}

			base.OnDrawItem(ea);
		}
	}

	public class ListBoxExItem
	{
		#region Members

		private object _text;
		public object Text
		{
			get
			{
                return this._text;
			}
			set
			{
				this._text = value;
			}
		}

		private int _imageIndex = -1;
        public int ImageIndex
        {
            get
            {
                return this._imageIndex;
            }
            set
            {
                this._imageIndex = value;
            }
        }

		#endregion Members

		public ListBoxExItem() : this("") {}
		public ListBoxExItem(object text) : this(text, -1) {}
		
		public ListBoxExItem(object text, int imageIndex)
		{
			this._text = text;
			this._imageIndex = imageIndex;
		}

		public override string ToString()
		{
			return this._text.ToString();
		}
	}
}
