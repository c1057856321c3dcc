using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// Settings of the running application on this machine, kept as XML in the common application
    /// data folder under the application's name.
    /// </summary>
    public class ApplicationSettings
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ApplicationSettings));

        private static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZALNERO", "Atlas",
                                    Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName) + ".settings.xml");
            }
        }

        public List<Setting> Settings { get; set; } = new List<Setting>();

        /// <summary>
        /// An application that never saved gets an empty set.
        /// </summary>
        public static ApplicationSettings Load()
        {
            if (!File.Exists(FilePath))
                return new ApplicationSettings();

            using (var stream = File.OpenRead(FilePath))
            {
                return (ApplicationSettings)serializer.Deserialize(stream);
            }
        }

        public bool Contains(string id)
        {
            return Settings.Any(s => s.Id == id);
        }

        /// <summary>
        /// An unknown id throws InvalidOperationException.
        /// </summary>
        public string this[string id]
        {
            get { return Settings.First(s => s.Id == id).Value; }
            set { Settings.First(s => s.Id == id).Value = value; }
        }

        public void Add(Setting setting)
        {
            Settings.Add(setting);
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                serializer.Serialize(stream, this);
            }
        }
    }
}
