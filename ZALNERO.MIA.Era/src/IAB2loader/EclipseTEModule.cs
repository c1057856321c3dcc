using System;
using System.IO;
using System.Windows.Forms;

using ZenveNo.WELBEVIO.Shell;
using ZALNERO.MIA.Era;
using ZALNERO.MIA.Era.Properties;

namespace ZALNERO.MIA.IAB2loader
{
    [ModuleType(Product = "TEOAE25", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.8.5.0")]
    public class EclipseTEModule : EraLoader
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EclipseTEModule"/> class.
        /// </summary>
        public EclipseTEModule()
            : base()
        {
            string[] instrumentNames = { "Eclipse" };

            // Uses the TEOAE folder, so these files never mix with the ERA modules.
            ModuleFolderName = "TEOAE";

            InstrumentNames = instrumentNames;

            MemoryStream ms = new MemoryStream();
            Resources.TEOAE.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            ModuleBitmap = ms;

            // names and id's for import and export of complete databases
            SoftwareId = "EclipseTE.100"; //May be a default value

            // for updating software
            ConfigFilename = "EclipseTE.i2a";
            // The data file name stays at its default. Recordings arrive as a single file.
            MultiFile = false;
            CanEditSession = true;

            Initialize();
        }

        private void Initialize()
        {
            ModuleName = "TEOAE";
        }
        #endregion
    }
}
