using System.Drawing;

namespace ZenveNo.Logic
{
	public class ImageHandler
	{
		public ImageHandler()
		{ }
		public static Image ResizeImage(Image img, int imgHeight, int imgWidth)
		{
			double height = imgHeight;
			double width = imgWidth;

			//Figure out whether we need to set the height or the width to maximum size
			if (img.Width >= img.Height) 
			{
				height = img.Height/((double) img.Width / imgWidth);
			}
			else
			{
				width = img.Width/((double) img.Height/ imgHeight);
			}

			//Create the image and graphics context to draw the new image
			Bitmap imgOut = new Bitmap((int) width, (int) height);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(imgOut);
			g.DrawImage(img, 0, 0, (int) width, (int) height);
			g.Dispose();
			return imgOut;
		}
	}
}
