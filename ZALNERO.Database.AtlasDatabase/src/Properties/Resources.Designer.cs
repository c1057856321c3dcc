namespace ZALNERO.Database.AtlasDatabase.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZALNERO.Database.AtlasDatabase.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap avatar_image_light_on_gray_96x96 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("avatar_image_light_on_gray_96x96", resourceCulture)));
            }
        }
        
        internal static string Info_ExaminerCreated {
            get {
                return ResourceManager.GetString("Info_ExaminerCreated", resourceCulture);
            }
        }
        
        internal static string Info_ExaminerUpdated {
            get {
                return ResourceManager.GetString("Info_ExaminerUpdated", resourceCulture);
            }
        }
        
        internal static string Info_PatientUpdated {
            get {
                return ResourceManager.GetString("Info_PatientUpdated", resourceCulture);
            }
        }
        
        internal static string Info_SessionDeleted {
            get {
                return ResourceManager.GetString("Info_SessionDeleted", resourceCulture);
            }
        }
        
        internal static string Info_SessionSaved {
            get {
                return ResourceManager.GetString("Info_SessionSaved", resourceCulture);
            }
        }
        
        internal static string Info_SessionUpdated {
            get {
                return ResourceManager.GetString("Info_SessionUpdated", resourceCulture);
            }
        }
    }
}
