/*
 * Configures the VNG module by filling in inherited loader settings in the constructor (folder and
 * instrument names, a PNG copy of the embedded image, config file name and multi-file mode), then
 * sets ModuleName.
 */
using System;

using ZALNERO.MIA.Vng.Properties;

using ZenveNo.WELBEVIO.Shell;

namespace ZALNERO.MIA.IAB2loader
	{
	/// <summary>
	/// Defines the information necessary to provide operations for upload/download.
	/// </summary>
	[ModuleType(Product = "VNG", Manufacturer = "IA", FrameworkVersion = "2.0", Priority = 100, Version = "1.3.0.0")]
	public class VNGModule : VngLoader
		{
		public VNGModule()
			{
			string[] instrumentNames = { "VNG" };
			ModuleFolderName = "VNG";
			InstrumentNames = instrumentNames;

			// The embedded image is encoded to PNG in memory and handed over as a stream.
			System.IO.MemoryStream mem = new System.IO.MemoryStream();
			global::ZALNERO.MIA.Vng.Properties.Resources.VNG.Save(mem, System.Drawing.Imaging.ImageFormat.Png);
			ModuleBitmap = mem;

			SoftwareId = "VN1.100";
			ConfigFilename = "VN1.i2a";
			// Setting this to true also switches the data file name to doclist.iad through the
			// VngLoader setter.
			MultiFile = true;
			CanEditSession = false;
			Initialize();
			}


		private void Initialize()
			{
			ModuleName = "VNG";
			}
		}
	}
