/*
 * Turns the images that match a file pattern into one base64 string. Each image is loaded into
 * memory and printed as one page of a temporary XPS file through the Microsoft XPS Document Writer
 * printer, and that file's bytes are encoded. The file at the given path is deleted afterwards,
 * and any failure yields null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using System.Linq;
using System.Threading;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class ImageReader
    {
        private readonly string filePath;

        public ImageReader(string filePath)
        {
            this.filePath = filePath;
        }

        public string Read()
        {
            try
            {
                string path = Path.GetDirectoryName(filePath);
                if (path == null)
                    return null;

                string fileName = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(fileName))
                    return null;

                var memoryImages = new List<Bitmap>();

                // The file name is used as a search pattern, so wildcards in it load several
                // images; when nothing matches, GetImageString returns null.
                foreach (var file in Directory.GetFiles(path, fileName))
                {
                    StreamReader reader = new StreamReader(file);
                    // A copy, as an image from a stream needs that stream open as long as it lives.
                    var memoryImage = new Bitmap(Image.FromStream(reader.BaseStream));
                    reader.Close();
                    memoryImages.Add(memoryImage);
                }

                string imageString = GetImageString(memoryImages);
                File.Delete(filePath);
                return imageString;
            }
            catch (Exception e)
            {
                // The error goes to debug output and breaks into an attached debugger, and Read
                // then returns null.
                System.Diagnostics.Debug.WriteLine(string.Format("Failed to read image with exception: {0}", e));
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
            }
            return null;
        }

        private string GetImageString(IList<Bitmap> memoryImages)
        {
            string tempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xps");

            if (!memoryImages.EmptyIfNull().Any())
                return null;
            // The paper size is the first image's width and height plus 20, in hundredths of an
            // inch, with zero margins; every image is scaled to fit that page.
            var firstImage = memoryImages.First();
            PrintDocument pd = new PrintDocument()
            {
                // sets the printer controller to a standard controller (printer as i know it now)
                PrintController = new StandardPrintController(),

                //Sets the printer settings
                PrinterSettings = new PrinterSettings()
                {
                    PrinterName = "Microsoft XPS Document Writer",
                    PrintFileName = tempFileName,
                    PrintToFile = true,

                    //sets the default page settings
                    DefaultPageSettings =
                    {
                        PaperSize = new PaperSize("Custom", firstImage.Width + 20, firstImage.Height + 20),
                        Margins = new Margins(0, 0, 0, 0)
                    }
                }
            };

            // The index is shared across PrintPage calls. Each call takes the next image and asks
            // for another page while one follows, so 3 images give HasMorePages true, true, false.
            int index = 0;
            //Page print
            pd.PrintPage += (o, e) =>
            {
                var image = memoryImages.ElementAtOrDefault(index++);
                if (image == null)
                    return;
                e.HasMorePages = memoryImages.ElementAtOrDefault(index) != null;

                //Create a scale factor
                float scaleFactor = Scale(image.Size, e.MarginBounds.Size);
                e.Graphics.ScaleTransform(scaleFactor, scaleFactor);
                e.Graphics.DrawImage(image, 0, 0);
            };

            //Required procedure to kick off printing process
            pd.Print();

            // A fixed 3 s wait gives the printer time to write the file before it is read, and the
            // read is then passed to TryRepeat with 2 and 2 s.
            Thread.Sleep(3000);

            // The result stays empty unless a read succeeds.
            string result = "";
            Action read = () =>
            {
                result = Convert.ToBase64String(File.ReadAllBytes(pd.PrinterSettings.PrintFileName));
            };
            read.TryRepeat(2, TimeSpan.FromSeconds(2.0));

            File.Delete(tempFileName);

            return result;
        }

        /// <summary>
        /// Returns the smaller of the two size ratios, so the image fits the page: 1280x960 on
        /// 660x500 gives 0.516 and 0.521, so 0.516.
        /// </summary>
        private static float Scale(Size imageSize, Size availableSize)
        {
            float hRatio = (float)availableSize.Width / imageSize.Width;
            float vRatio = (float)availableSize.Height / imageSize.Height;
            return Math.Min(hRatio, vRatio);
        }
    }
}
