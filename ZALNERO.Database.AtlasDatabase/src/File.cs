/*
 * Wraps an Atlas data-service File entity as an IImage, with most properties passing straight
 * through to the entity and null numbers or flags reading as 0 or false. The Image getter falls
 * back to a default avatar bitmap, encoded as BMP, when there is no entity or it holds no bytes.
 * Patient is loaded lazily and cached. Delete and Update save immediately through the shared
 * AtlasDatabase.Adapter.Entities context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ZALNERO.Atlas.Adapter.DataService;

using SELDAVEX.Common.DatabaseInterface;

namespace ZALNERO.Database.AtlasDatabase
{
    public class File : EternalMarshalByRefObject, IImage
    {
        /// <summary>
        /// Can be null, as when Examiner finds no file for its ImageId; only the Image getter
        /// tolerates that.
        /// </summary>
        readonly ZALNERO.Atlas.Adapter.DataService.File file;
        private IPatient patient;

        public IEnumerable<string> PropertyNames { get; private set; }
        public object this[string propertyName]
        {
            get { return null; }
            set { }
        }

        public bool PropertyExists(string propertyName) { return false; }
        public Type GetPropertyType(string propertyName) { return null; }

        public int Id { get { return file.Id; } }

        public DateTime CreateDate { get { return file.CreateDate.FromISO8601String(); } set { file.CreateDate = value.ToISO8601String(); } }

        public DateTime UpdateDate { get { return file.UpdateDate.FromISO8601String(); } set { file.UpdateDate = value.ToISO8601String(); } }

        /// <summary>
        /// The initializer runs before any constructor body, so the two-argument constructor can
        /// replace it; a null argument keeps this resource bitmap.
        /// </summary>
        readonly Bitmap defaultImage = Properties.Resources.avatar_image_light_on_gray_96x96;


        public File(ZALNERO.Atlas.Adapter.DataService.File file, Bitmap defaultImage)
        {
            this.file = file;
            if (defaultImage != null)
                this.defaultImage = defaultImage;
        }

        public File(ZALNERO.Atlas.Adapter.DataService.File file)
        {
            this.file = file;
        }

        /// <summary>
        /// Starts a new entity stamped with the current local time and flagged as a picture.
        /// </summary>
        public File()
        {
            file = new ZALNERO.Atlas.Adapter.DataService.File();
            CreateDate = DateTime.Now;
            UpdateDate = DateTime.Now;
            IsPicture = true;
        }

        public byte[] Image
        {
            get
            {
                if (file == null || file.Image == null)
                {
                    // The fallback bitmap is encoded into a new BMP byte array on every read.
                    var stream = new MemoryStream();
                    defaultImage.Save(stream, ImageFormat.Bmp);
                    stream.Seek(0, SeekOrigin.Begin);
                    return stream.ToArray();
                }
                return file.Image;
            }
            // Images cannot be written through this wrapper.
            set { throw new NotSupportedException("Saving images on patient not supported"); }
        }

        public bool IsPicture
        {
            get { return file.IsPicture != null && file.IsPicture.Value; }
            set { file.IsPicture = value; }
        }

        public string Extension { get { return file.Extension; } set { file.Extension = value; } }

        public int Width
        {
            get { return file.Width.HasValue ? file.Width.Value : 0; }
            set { file.Width = value; }
        }

        public int Height
        {
            get { return file.Height.HasValue ? file.Height.Value : 0; }
            set { file.Height = value; }
        }

        public int Size
        {
            get { return file.Size.HasValue ? file.Size.Value : 0; }
            set { file.Size = value; }
        }

        public IPatient Patient
        {
            get
            {
                if (patient != null)
                    return patient;

                AtlasDatabase.Adapter.Entities.LoadProperty(file, "Patient");
                // Loads the Patient navigation collection and wraps its first element; an empty
                // collection passes null to Patient.
                return patient = new Patient(file.Patient.FirstOrDefault());
            }
        }

        public void Delete()
        {
            // Removes the entity on the service at once, not at a later Save.
            AtlasDatabase.Adapter.Entities.DeleteObject(file);
            AtlasDatabase.Adapter.Entities.SaveChanges();
        }

        public void Update()
        {
            // Sends the entity's current field values to the service at once.
            AtlasDatabase.Adapter.Entities.UpdateObject(file);
            AtlasDatabase.Adapter.Entities.SaveChanges();
        }



    }
}
