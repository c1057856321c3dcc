using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// RichTextBox that can hold back its layout while the text is searched, and print itself
	/// page by page.
	/// </summary>
	public class AdvRichTextBox : RichTextBox
	{
		private int updating;
		private StringFormat pageFormat;

		/// <summary>
		/// Calls nest; the layout is held until the matching last EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			if (this.updating++ == 0)
			{
				this.SuspendLayout();
			}
		}

		public void EndUpdate()
		{
			if (--this.updating == 0)
			{
				this.ResumeLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Lays the text from charFrom up to charTo into the page's margins in the control's font
		/// and colour, and draws it unless measureOnly is set. Returns the index of the first
		/// character that did not fit, which is where the next page starts.
		/// </summary>
		public int FormatRange(bool measureOnly, PrintPageEventArgs e, int charFrom, int charTo)
		{
			if (this.pageFormat == null)
			{
				// Only whole lines are laid out, so what is measured is what is drawn.
				this.pageFormat = new StringFormat(StringFormatFlags.LineLimit);
			}

			string text = this.Text.Substring(charFrom, Math.Min(charTo, this.Text.Length) - charFrom);
			int charsFitted;
			int linesFilled;

			e.Graphics.MeasureString(text, this.Font, e.MarginBounds.Size, this.pageFormat, out charsFitted, out linesFilled);

			if (!measureOnly)
			{
				using (Brush brush = new SolidBrush(this.ForeColor))
				{
					e.Graphics.DrawString(text.Substring(0, charsFitted), this.Font, brush, e.MarginBounds, this.pageFormat);
				}
			}

			return charFrom + charsFitted;
		}

		/// <summary>
		/// Frees what FormatRange kept between the pages of one print run.
		/// </summary>
		public void FormatRangeDone()
		{
			if (this.pageFormat != null)
			{
				this.pageFormat.Dispose();
				this.pageFormat = null;
			}
		}
	}
}
