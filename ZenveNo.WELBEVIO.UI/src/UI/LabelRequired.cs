/*
 * A Label that, when Required is true, fills a circle of IndicatorCircleDiameter pixels in the
 * IndicatorBrush color at one of six spots chosen by IndicatorAlign, then lets the base Label
 * paint on top. Each indicator setter calls Refresh, so a change repaints immediately.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// Summary description for Label.
	/// </summary>
	public class LabelRequired : System.Windows.Forms.Label
	{

		/// <summary>
		/// The circle's width and height in pixels, with a default of 5.
		/// </summary>
		private int circleDiameter = 5;
		private Color brushColor = Color.Red;

		[Description("Shows if the label indikate a required option")]
		[Category("Indicator")]
		[DefaultValue(false)]
		public bool Required
		{
			get{ return required; }
			set{ required = value; this.Refresh();}
		}

		[Category("Indicator")]
		[Description("The diameter of the indicator")]
		[DefaultValue(5)]
		public int IndicatorCircleDiameter
		{
			get{ return circleDiameter;}
			set{ circleDiameter = value; this.Refresh();}
		}

		private bool required = false;

	    private Align indicatorAlign = Align.LeftTop;

		public enum Align
		{ LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom}


		[Category("Indicator")]
		[DefaultValue(typeof(Align), "Align.LeftTop")]
		[Description("Align of the Indicator")]
		public Align IndicatorAlign
		{
			get{ return indicatorAlign;}
			set{ indicatorAlign = value; this.Refresh();}
		}

		[DefaultValue(typeof(Color), "Color.Red")]
		[Category("Indicator")]
		[Description("Color of the Indicator")]
		public Color IndicatorBrush
		{
			get{ return brushColor;}
			set{ brushColor = value; this.Refresh();}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			
			Rectangle rect = this.ClientRectangle;
			
			// When Required is false, nothing extra is drawn and only the normal label painting
			// runs.
			if(required)
			{
				Graphics gr = e.Graphics;

				int x = 0;
				int y = 0;

				switch(indicatorAlign)
				{
					case Align.RightBottom:
						x = rect.Right - circleDiameter  ;
						y = rect.Bottom - circleDiameter ;
						break;
					// Example for the centre cases: in a 100 by 20 client area with diameter 5, x
					// = 100 - 5 = 95 and y = 0 + 10 - 2 = 8, because 5/2 truncates to 2.
					case Align.RightCenter:
						x = rect.Right - circleDiameter  ;
						y = rect.Top + rect.Height/2 - circleDiameter/2;
						break;
					case Align.RightTop:
						x = rect.Right - circleDiameter  ;
						y = rect.Top;
						break;

					case Align.LeftBottom:
						x = rect.Left;
						y = rect.Bottom - circleDiameter;
						break;
					case Align.LeftCenter:
						x = rect.Left;
						y = rect.Top + rect.Height/2 - circleDiameter/2;
						break;
					case Align.LeftTop:
						x = rect.Left;
						y = rect.Top;
						break;
				}

				// The brush is created on every paint and disposed right after the fill.
				Brush fillBrush = new SolidBrush(brushColor);
				gr.FillEllipse(fillBrush, x, y,circleDiameter,circleDiameter );
				fillBrush.Dispose();
			}
			// Runs after the circle is filled, so the label text is drawn over the indicator.
			base.OnPaint (e);
		}
	}
}
