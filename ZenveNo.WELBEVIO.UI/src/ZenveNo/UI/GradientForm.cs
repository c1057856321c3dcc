/*
 * Base form that paints its own background as a linear gradient from BackColor1 to BackColor2 at
 * Angle degrees, with any BackgroundImage drawn unscaled in the centre. The constructor turns on
 * double buffering and user painting, and each color or angle setter invalidates the form so that
 * OnPaint redraws it through PaintBackground. Setting IsMdiContainer to true also routes the
 * MdiClient's Paint event to the same painter, so the MDI area shows the gradient as well.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Reflection;



namespace ZenveNo.UI
{
    public class GradientForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private Color _backColor1 = Color.White;
        private Color _backColor2 = Color.CornflowerBlue;
        /// <summary>
        /// Gradient angle in degrees; the default of zero runs the gradient from left to right.
        /// </summary>
        private int _angle;


        public GradientForm()
        {
            InitializeComponent();
            // reduce flicker
            SetStyle( ControlStyles.DoubleBuffer, true );
            SetStyle( ControlStyles.AllPaintingInWmPaint, true );
            // ResizeRedraw repaints the whole client area on resize, which the gradient needs
            // because its span depends on the form size.
            SetStyle( ControlStyles.ResizeRedraw, true );
            SetStyle( ControlStyles.UserPaint, true );
        }


        /// <summary>
        /// Declared with new, so the gradient hook runs only when the property is set through a
        /// GradientForm-typed reference, not through a plain Form.
        /// </summary>
        public new bool IsMdiContainer
        {
            get { return base.IsMdiContainer; }
            set
            {
                base.IsMdiContainer = value;
                if( value )
                {
                    // paint the MdiClient area with a gradient too, reduce flicker
                    for( int i = 0; i < Controls.Count; i++ )
                    {
                        // Only the first MdiClient found is hooked; the loop breaks after it.
                        MdiClient mdi = Controls[i] as MdiClient;
                        if( mdi != null )
                        {
                            ControlStyles cs = ControlStyles.DoubleBuffer;
                            try	{ 
                                // SetStyle is protected on MdiClient, so it is reached by
                                // reflection; a SecurityException leaves the client without double
                                // buffering but it is still painted.
                                typeof( MdiClient )
                                    .GetMethod( "SetStyle", BindingFlags.NonPublic | BindingFlags.Instance ).
                                    Invoke( mdi,  new object[] {cs, true} ); 
                            }
                            catch( SecurityException ) {};
                            mdi.Paint += new PaintEventHandler( MdiClient_Paint );
                            break;
                        }
                    }
                }
            }
        }

        public Color BackColor1
        {
            get { return _backColor1; }
            set
            {
                if( _backColor1 == value )
                    return;

                _backColor1 = value;
                Invalidate();
            }
        }

        public Color BackColor2
        {
            get { return _backColor2; }
            set
            {
                if( _backColor2 == value )
                    return;

                _backColor2 = value;
                Invalidate();
            }
        }

        public int Angle
        {
            get { return _angle; }
            set 
            {
                // Values outside 0 to 360 are ignored without error; setting 400 leaves Angle
                // unchanged and triggers no repaint.
                if( _angle == value || value < 0 || value > 360 )
                    return;

                _angle = value;
                Invalidate();
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBackground( e.Graphics );
        }

        private void MdiClient_Paint( object sender, PaintEventArgs e )
        {
            PaintBackground( e.Graphics );
        }

        private void PaintBackground( Graphics g )
        {
            Rectangle r = ClientRectangle;
            // Grows the fill by two pixels on every side: a 300x200 client area becomes 304x204 at
            // (-2,-2), and an empty 0x0 area still gives a 4x4 rectangle for the brush.
            r.Inflate( 2, 2 );

            LinearGradientBrush brush = new LinearGradientBrush( r, _backColor1, _backColor2, _angle );
            g.FillRectangle( brush, r );

            if( BackgroundImage != null )
            {
                int x, y;

                // Centres with integer division: a 300x200 client and a 100x50 image draw at (100,
                // 75); an image larger than the form gets negative offsets and is clipped evenly.
                x = ClientRectangle.Width/2 - BackgroundImage.Width/2;
                y = ClientRectangle.Height/2 - BackgroundImage.Height/2;

                g.DrawImageUnscaled( BackgroundImage, x, y );
            }

            brush.Dispose();
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientForm));
			this.SuspendLayout();
			// 
			// GradientForm
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "GradientForm";
			this.ResumeLayout(false);
		}
        #endregion
    }
}
