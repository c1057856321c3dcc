/*
 * Reads and writes settings in four scopes. UserLocal settings live in a SettingsBase, Database
 * settings in the adapter's GlobalSettings entities, and Application settings in
 * ApplicationSettings loaded at construction. Each write raises the event of its scope, and
 * UserGlobal does nothing but raise its event. The three-argument constructor also turns adapter
 * data changes on the Settings permission object into DatabaseSettingsChanged. A value whose type
 * differs from a string-typed local setting is stored in it as an assembly-qualified type name, a
 * semicolon and Base64 binary, and read back by DeserializeFromString.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using ZALNERO.Atlas.Interface;


namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// Generic class thats helps with reading and writing settings
    /// </summary>
    public class SettingsHelper : ISettingsHelper
    {
    	/// <summary>
    	/// Settings object used for local use
    	/// </summary>
    	private readonly SettingsBase settings;

        /// <summary>
        /// The local adapter instance
        /// </summary>
        private readonly IAtlasAdapter adapter;

        /// <summary>
        /// Settings used for local application
        /// </summary>
        private readonly ApplicationSettings appSettings;

        /// <summary>
        /// The database log
        /// </summary>
        private readonly IDbLog dbLog;

        /// <summary>
        /// Gets the shared model instance
        /// </summary>
        private readonly IAdapterModel model;

        /// <summary>
        /// The second argument is the id of the setting that changed. For changes forwarded from
        /// the adapter it is the change's EventInfo.
        /// </summary>
        public event DatabaseSettingsChangedDelegate DatabaseSettingsChanged;
        public event LocalUserSettingsChangedDelegate LocalUserSettingsChanged;
        public event GlobalUserSettingsChangedDelegate GlobalUserSettingsChanged;

        /// <summary>
        /// Returns the Local or Shared Adapter
        /// </summary>

        public IAtlasAdapter Adapter { get { return adapter ?? model.Adapter; } }

        /// <summary>
        /// Without its own adapter, Adapter reads model.Adapter on every access, so it follows
        /// whatever adapter the model holds at that moment.
        /// </summary>
        public SettingsHelper(SettingsBase settings, IAdapterModel model)
        {
            this.settings = settings;
            this.model = model;
            // Loaded once here. Application-scope reads and writes use this copy, and SetSetting
            // saves it back.
            appSettings = ApplicationSettings.Load();
        }

        public SettingsHelper(SettingsBase settings, IAtlasAdapter atlasAdapter)
        {
            this.settings = settings;
            adapter = atlasAdapter;
            appSettings = ApplicationSettings.Load();
        }

        public SettingsHelper(SettingsBase settings, IAtlasAdapter adapter, IDbLog dbLog):this(settings,adapter)
        {
            this.dbLog = dbLog;

            // Only this constructor listens for adapter data changes.
            this.Adapter.DataChanged += Adapter_DataChanged;

        }

        private void Adapter_DataChanged(object sender, IHaveChanged data)
        {
            // Changes with no data or for other permission objects are ignored.
            if (data != null && data.PermissionObjectId == (int)PermissionObject.Settings)
            {
                if (DatabaseSettingsChanged != null)
                {
                    DatabaseSettingsChanged(sender, data.EventInfo);
                }
            }
        }

        public void SetSetting(object setter, string id, SettingScope scope, object setting)
        {
            switch (scope)
			{
                case SettingScope.UserLocal:
                	{
                        var properties = settings.Properties;

                        // Names must match exactly. An unknown id throws before anything is
                        // written.
                        var property = properties.Cast<SettingsProperty>().Where(x => x.Name == id).FirstOrDefault();
                        if (property == null) throw new Exception(string.Format("Setting: {0} could not be updated. Setting does not exist.", id));

                        // The value must not be null, since its type is read. An exact type match
                        // is stored as it is; otherwise a string-typed setting takes the
                        // serialized form, and any other mismatch throws.
                        if (property.PropertyType == setting.GetType())
                        {
                            settings[property.Name] = setting;
                            // Each write is saved at once, before listeners are told.
                            settings.Save();
                        }
                        else if(property.PropertyType == typeof(string))
                        {
                            settings[property.Name] = SerializeToString(setting);
                            settings.Save();
                        }
                        else
                        {
                            throw new Exception(string.Format("Setting: {0} could not be updated. Expected type {1}, found {2}", id,
                                                              property.PropertyType, setting.GetType()));
                        }

                        if (LocalUserSettingsChanged != null)
                        {
                            LocalUserSettingsChanged(setter, id);
                        }
                        break;
                	}

                case SettingScope.Database:
                {

                    //Get the setting
                    var globalSetting = Adapter.Entities.GlobalSettings.Where(gs => gs.Name == id ).FirstOrDefault();
                    if (globalSetting == null) throw new Exception(string.Format("Setting: {0} could not be set. Setting does not exist.", id));

                    try
                    {
                        // Stored as invariant-culture text, so 1.5 is written as "1.5" in every
                        // locale. GetSettingDatabase parses it back with the same culture.
                        globalSetting.Value = System.Convert.ToString(setting, CultureInfo.InvariantCulture); 
                        Adapter.Entities.UpdateObject(globalSetting);
                        // If saving throws, the log entry and the event are both skipped.
                        Adapter.Entities.SaveChanges();
                        if (dbLog != null)
                        {
                            dbLog.Info(Crud.Update, PermissionObject.Settings, id);
                        }

                        if (DatabaseSettingsChanged != null)
                        {
                            DatabaseSettingsChanged(setter, id);
                        }

                    }
                    catch (NotSupportedException)
                    {
                        // The message names the value's type; the original exception is not
                        // attached.
                        throw new NotSupportedException(string.Format("Failed to convert object of type: {0}", setting.GetType()));
                    }
                        
                    break;
                }
                case SettingScope.UserGlobal:
                    
                    if (GlobalUserSettingsChanged != null && scope == SettingScope.UserGlobal)
                    {
                        GlobalUserSettingsChanged(setter, id);
                    }
                    break;

                case SettingScope.Application:
                    // Known ids are overwritten and unknown ones are added, then the whole set is
                    // saved.
                    if (appSettings.Contains(id))
                    {
                        appSettings[id] = System.Convert.ToString(setting, CultureInfo.InvariantCulture);   
                    }
                    else
                    {
                        appSettings.Add(new Setting(id,System.Convert.ToString(setting, CultureInfo.InvariantCulture)));
                    }
                        
                    appSettings.Save();
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        
        /// Returns a setting
        public T GetSetting<T>(string id, SettingScope scope)
        {
            // Picks the reader for the scope. An unknown scope throws NotImplementedException.
            switch (scope)
            {
                case SettingScope.Application:
                    return GetSettingApplication<T>(id);
                case SettingScope.Database:
                    return GetSettingDatabase<T>(id);
                case SettingScope.UserGlobal:
                    return GetSettingUserGlobal<T>(id);
                case SettingScope.UserLocal:
                    return GetSettingUserLocal<T>(id);
                default:
                    throw new NotImplementedException();
            }
        }

        public bool Exists(string id, SettingScope scope)
        {
            switch (scope)
            {
                case SettingScope.Application:
                    return ExistsApplication(id);
                case SettingScope.Database:
                    return ExistsDatabase(id);
                case SettingScope.UserGlobal:
                    return ExistsUserGlobal(id);
                case SettingScope.UserLocal:
                    return ExistsUserLocal(id);
                default:
                    throw new NotImplementedException();
            }
        }

        private T GetSettingApplication<T>(string id)
        {
            // The stored text is converted with the invariant culture, so "42" read as int gives
            // 42.
            return Convert<T>(appSettings[id]);
        }
        private T GetSettingDatabase<T>(string id)
        {
            // With no entities or a connection error, this returns default(T), such as 0 for int,
            // instead of throwing.
            if (Adapter.Entities != null && Adapter.ConnectionError == ConnectionError.None)
            {
                var setting = Adapter.Entities.GlobalSettings.Where(setting1 => setting1.Name == id).FirstOrDefault();
                if (setting == null) throw new Exception(string.Format("Setting: {0} could not be read. Setting does not exist.", id));
                // The context stops tracking the entity once its value has been read.
                Adapter.Entities.Detach(setting);

                try
                {
                    // Any conversion failure is rethrown as InvalidCastException naming T.
                    return Convert<T>(setting.Value);
                }
                catch
                {
                    throw new InvalidCastException(string.Format("Failed to convert string to object of type {0}", typeof(T)));
                }
            }
            else
                return default(T);
        }
        private T GetSettingUserGlobal<T>(string id)
        {
            throw new NotImplementedException();
        }
        private T GetSettingUserLocal<T>(string id)
        {
            var properties = settings.Properties;

            var property = properties.Cast<SettingsProperty>().Where(x => x.Name == id).FirstOrDefault();
            if (property == null) throw new Exception(string.Format("Setting: {0} could not be read. Setting does not exist.", id));
            // A property of type T is converted directly, so reading a string setting as string
            // returns the raw text, including any serialized prefix. Only when T differs is a
            // string property decoded.
            if (property.PropertyType == typeof(T)) 
            {
                return Convert<T>(settings[id]);
            }
            else if (property.PropertyType == typeof(string))
            {
                var setting = settings[id] as string;
                return DeserializeFromString<T>(setting);
            }
            else
            {
                throw new Exception(string.Format("Setting: {0} could not be read. Expected type {1}, found {2}", id, property.PropertyType, typeof(T)));
            }

        }
        private bool ExistsApplication(string id)
        {
            throw new NotImplementedException();
        }
        private bool ExistsDatabase(string id)
        {
            return Adapter.Entities.GlobalSettings.Where(setting => setting.Name == id).FirstOrDefault() != null;
        }
        private bool ExistsUserGlobal(string id)
        {
            throw new NotImplementedException();
        }
        private bool ExistsUserLocal(string id)
        {
            // The settings indexer throws for an unknown name, and any exception here is taken to
            // mean the setting does not exist.
            try
            {
                var tmp = settings[id];
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }	

        private static string SerializeToString(object o)
        {
            // The format is the assembly-qualified type name, a semicolon and the Base64 of the
            // BinaryFormatter bytes. The type must be serializable, or Serialize throws.
            var result = o.GetType().AssemblyQualifiedName + ";";

            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, o);
                return  result + System.Convert.ToBase64String(ms.ToArray());
            }
        }

        private static T DeserializeFromString<T>(string s)
        {
            // The limit of 2 splits only at the first semicolon. Text without one throws.
            var strings = s.Split(new[] { ';' },2);
            if (strings.Count() < 2) throw new Exception("Deserialization failed. Unexpected format.");

            var type = Type.GetType(strings[0]);
            if(type == null)  throw new Exception(string.Format("Deserialization failed. Unknown type:{0}",strings[0]));
            // The stored type must equal T exactly; a derived or base type is rejected.
            if (type != typeof(T)) throw new Exception(string.Format("Deserialization failed. Expected type {0}, found {1}", typeof(T), type));

            var objectBytes = System.Convert.FromBase64String(strings[1]);
            using (var ms = new MemoryStream(objectBytes))
            {
                var formatter = new BinaryFormatter();
                return (T) formatter.Deserialize(ms);
            }
        }

        private static T Convert<T>(object input)
        {
            // ChangeType needs an IConvertible input, and null converted to a value type throws
            // InvalidCastException.
            return (T)System.Convert.ChangeType(input, typeof(T),CultureInfo.InvariantCulture);
        }

    }
}
