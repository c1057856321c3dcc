using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// ComboBox that draws an image from ImageList before each ComboBoxExItem's text, as ListBoxEx
	/// does for a list.
	/// </summary>
	public class ComboBoxEx : ComboBox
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

		public ComboBoxEx()
		{
			this.DrawMode = DrawMode.OwnerDrawFixed;
		}

		protected override void OnDrawItem(DrawItemEventArgs ea)
		{
			ea.DrawBackground();
			ea.DrawFocusRectangle();

			// Index is -1 for the edit part while nothing is selected.
			if (ea.Index != -1)
			{
				int left = ea.Bounds.Left;
				ComboBoxExItem item = this.Items[ea.Index] as ComboBoxExItem;

				// Items that are not ComboBoxExItem are drawn with their ToString and no image.
				if (item != null && item.ImageIndex != -1 && this.imageList != null)
				{
					int size = Math.Min(this.imageList.ImageSize.Width, ea.Bounds.Height);
					this.imageList.Draw(ea.Graphics, left, ea.Bounds.Top, size, ea.Bounds.Height, item.ImageIndex);
					left += size;
				}

				using (Brush brush = new SolidBrush(ea.ForeColor))
				{
					ea.Graphics.DrawString(this.Items[ea.Index].ToString(), ea.Font, brush, left, ea.Bounds.Top);
				}
			}

			base.OnDrawItem(ea);
		}
	}

	/// <summary>
	/// Combo entry pairing a display value with an ImageList index; -1 means no image.
	/// </summary>
	public class ComboBoxExItem : ListBoxExItem
	{
		public ComboBoxExItem(object text, int imageIndex) : base(text, imageIndex)
		{
		}
	}
}
