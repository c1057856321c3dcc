using System.Drawing;

namespace ZenveNo.Logic
{
	public class ImageHandler
	{
		public ImageHandler()
		{ }
		public static Image ResizeImage(Image img, int imgHeight, int imgWidth)
		{
			double intWidth = imgHeight;
			double intHeight = imgWidth;

			//Figure out whether we need to set the height or the width to maximum size
			if (img.Width >= img.Height) 
			{
				intWidth = img.Height/((double) img.Width / (double) imgWidth);
			}
			else
			{
				intHeight = img.Width/((double) img.Height/ (double) imgHeight);
			}

			//Create the image and graphics context to draw the new image
			Bitmap imgOut = new Bitmap((int) intHeight, (int) intWidth);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(imgOut);
			g.DrawImage(img, 0, 0, (int) intHeight, (int) intWidth);
			g.Dispose();
			return imgOut;
		}
	}
}
