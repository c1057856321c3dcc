/*
 * Registers the DPOAE module with the shell through its attribute and sets the inherited loader
 * state: instrument list, folder, icon, software id and edit-session file, then the module name
 * that the loader uses to filter sessions by group.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using ZenveNo.WELBEVIO.Shell;

namespace ZALNERO.MIA.IAB2loader
{
    [ModuleTypeAttribute(Product = "DPOAE",
        Manufacturer = "ZALNERO",
        FrameworkVersion = "2.0",
        Priority = 100,
        Version = "1.1.0.0")]
    public class DPOAEModule : Oae.OaeLoader
    {
        public DPOAEModule()
        {
            String[] instrumentNames = { "Eclipse" };
            ModuleFolderName = "DPOAE";
            InstrumentNames = instrumentNames;
            MemoryStream mstrm;
            mstrm = new MemoryStream();
            Oae.Properties.Resources.DPOAE.Save(mstrm, ImageFormat.Png);
            ModuleBitmap = mstrm;
            SoftwareId = "EclipseDP.100";
            CanEditSession = true;
            // This is the same file name the loader writes edit sessions to and reads back on
            // exit.
            EditFilename = "editERA.iad";
            Initialize();
        }

        private void Initialize()
        {
            ModuleName = "DPOAE";
        }
    }
}
