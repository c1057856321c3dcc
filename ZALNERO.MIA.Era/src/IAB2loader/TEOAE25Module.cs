using System;
using System.IO;
using System.Windows.Forms;

using ZenveNo.WELBEVIO.Shell;
using ZALNERO.MIA.Era;
using ZALNERO.MIA.Era.Properties;

namespace ZALNERO.MIA.IAB2loader
{
    /// <summary>
    /// Shares the TEOAE folder and module name with EclipseTEModule, so their sessions count as
    /// each other's history.
    /// </summary>
    [ModuleType(Product = "TEOAE25 ISA", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.8.4.0")]
    public class TEOAE25Module : EraLoader
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TEOAE25Module"/> class.
        /// </summary>
        public TEOAE25Module() :
            base()
        {
            string[] instrumentNames = { "MedPC" };

            ModuleFolderName = "TEOAE";

            InstrumentNames = instrumentNames;

            MemoryStream ms = new MemoryStream();
            Resources.TEOAE.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            ModuleBitmap = ms;

            // names and id's for import and export of complete databases
            SoftwareId = "TEOAE25.100"; //May be a default value

            // for updating software
            ConfigFilename = "TEOAE25.i2a";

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
