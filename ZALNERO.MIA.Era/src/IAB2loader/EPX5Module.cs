/*
 * Configures an EraLoader module for the EPx5 product on Eclipse instruments. It sets the folder,
 * the instrument names, a PNG icon from the EPx5 bitmap, the software id and the config file name,
 * and then the module name.
 */
using System;
using System.IO;
using System.Windows.Forms;

using ZenveNo.WELBEVIO.Shell;
using ZALNERO.MIA.Era;
using ZALNERO.MIA.Era.Properties;

namespace ZALNERO.MIA.IAB2loader
{
    [ModuleType(Product = "EPx5", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.8.5.0")]
    public class EPX5Module : EraLoader
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EPX5Module"/> class.
        /// </summary>
        public EPX5Module()
            : base()
        {
            string[] instrumentNames = { "Eclipse" };
            
            ModuleFolderName = "ERA";

            InstrumentNames = instrumentNames;

            MemoryStream ms = new MemoryStream();
            Resources.EPx5.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            ModuleBitmap = ms;

            SoftwareId = "EclipseEP.100"; 

            ConfigFilename = "EclipseEP.i2a";
            // Turning multi-file mode on also makes the first chunk the data file, so the saved
            // data is read from all BackupFile*.iad chunks.
            MultiFile = true;
            CanEditSession = true;

            Initialize();
        }

        private void Initialize()
        {
            ModuleName = "EPx5";
        }
        #endregion
    }
}
