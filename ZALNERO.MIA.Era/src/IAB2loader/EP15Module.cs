using System;
using System.IO;
using System.Windows.Forms;

using ZenveNo.WELBEVIO.Shell;
using ZALNERO.MIA.Era;
using ZALNERO.MIA.Era.Properties;

namespace ZALNERO.MIA.IAB2loader
{
    /// <summary>
    /// EP15 and EP25 both use ModuleName "EPx5", like EPX5Module. Sessions from all three therefore
    /// count as each other's history.
    /// </summary>
    [ModuleType(Product = "EP15", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.8.5.0")]
    public class EP15Module : EraLoader
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EP15Module"/> class.
        /// </summary>
        public EP15Module() :
            base()
        {
            string[] instrumentNames = { "MedPC" };

            ModuleFolderName = "ERA";

            InstrumentNames = instrumentNames;

            MemoryStream ms = new MemoryStream();
            Resources.EPx5.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            ModuleBitmap = ms;

            // names and id's for import and export of complete databases
            SoftwareId = "EP15.100"; //May be a default value

            // for updating software
            ConfigFilename = "Ep15.i2a";

            CanEditSession = true;

            Initialize();
        }

        private void Initialize()
        {
            ModuleName = "EPx5";
        }
        #endregion
    }

    /// <summary>
    /// The same as EP15Module except for the product, software id and config file.
    /// </summary>
    [ModuleType(Product = "EP25", Manufacturer = "ZALNERO", FrameworkVersion = "2.0", Priority = 100, Version = "1.8.5.0")]
    public class EP25Module : EraLoader
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EP25Module"/> class.
        /// </summary>
        public EP25Module() :
            base()
        {
            string[] instrumentNames = { "MedPC" };

            ModuleFolderName = "ERA";

            InstrumentNames = instrumentNames;

            MemoryStream ms = new MemoryStream();
            Resources.EPx5.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            ModuleBitmap = ms;

            // names and id's for import and export of complete databases
            SoftwareId = "EP25.100"; //May be a default value

            // for updating software
            ConfigFilename = "Ep25.i2a";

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
