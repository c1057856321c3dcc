using System;
using System.IO;
using System.Windows.Forms;

using ZenveNo.WELBEVIO.Shell;
using ZALNERO.MIA.Era;
using ZALNERO.MIA.Era.Properties;

namespace ZALNERO.MIA.IAB2loader
{
    /// <summary>
    /// Both product modules share ModuleFolderName and the base file names, so they exchange files
    /// in the same ERA folder.
    /// </summary>
    [ModuleType(Product = "ABRIS", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.8.5.0")]
    public class AbrisModule : EraLoader
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AbrisModule"/> class.
        /// </summary>
        public AbrisModule() : base()
        {
            string[] instrumentNames = { "Eclipse" };

            ModuleFolderName = "ERA";
            
            InstrumentNames = instrumentNames;

            MemoryStream ms = new MemoryStream();
            Resources.Abris.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            ModuleBitmap = ms;

            // names and id's for import and export of complete databases
            SoftwareId = "EP10.100"; //May be a default value

            // for updating software
            ConfigFilename = "Ep10.i2a";

            CanEditSession = true;

            Initialize();
        }

        private void Initialize()
        {
            // The group name that SaveSessionsToXml filters on. Sessions with a different name are
            // not sent as history.
            ModuleName = "ABRIS";
        }
        #endregion
    }
}
