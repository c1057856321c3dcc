using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZALNERO.Atlas.Adapter.DataService;
using SELDAVEX.Common.DatabaseInterface;
using ZALNERO.Atlas.Interface;
using ZenveNo;
using ZenveNo.Compress;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace ZALNERO.Database.AtlasDatabase
{
    /// <summary>
    /// Test is used to communicate with the database and manager test sessions, the tests that make up the test session, and the information for each test.
    /// </summary>
    /// <remarks>
    /// This object is used by the internal implementation of the ITestFixture interface. _DO NOT_ attempt to create instances of this using the interface directive.
    /// 
    /// This class is used to provide access to Tests, including the Test Meta data, and Test session information.
    /// </remarks>
    public class Test : EternalMarshalByRefObject, ITest, IPropertyCollection
    {
        /// <summary>
        /// Internal object for storing the test information
        /// </summary>
        /// <remarks>
        /// This is the actual data service object, hidden from the consumer of the class. Used to make working with the internals easier.
        /// </remarks>
        private readonly DataService.Test test;

        #region Implementation of IPropertyCollection

        public IEnumerable<string> PropertyNames { get; private set; }

        public object this[string propertyName]
        {
            get
            {
                switch (propertyName)
                {
                    case "IsCompressed":
                        return this.isCompressed;

                    default:
                        throw new NotImplementedException();
                }
            }
            set
            {
                switch (propertyName)
                {
                    case "IsCompressed":
                        this.isCompressed = (bool) value;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public bool PropertyExists(string propertyName)
        {
            return this.PropertyNames.Contains(propertyName);
        }

        public Type GetPropertyType(string propertyName)
        {
            switch (propertyName)
            {
                case "IsCompressed":
                    return typeof(bool);

                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        /// <summary>
        /// Any setter resets this to false. Session.SaveTests only writes tests where it is false
        /// and sets it back to true.
        /// </summary>
        public bool IsSaved { get; set; }

        private bool isCompressed = false;

        public DataService.Test GetTest { get { return this.test; } }

        /// <summary>
        /// Auto generated unique database id for this object.
        /// </summary>
        /// <remarks>
        /// This property is set by the database, and can not be set by users.
        /// </remarks>
        public int Id 
        {
            get { return this.test.Id; } 
        }

        /// <summary>
        /// Stores the name of the current test, this is a user friendly name.
        /// </summary>
        public string Name
        {
            get { return this.test.TestName; }
            set { this.test.TestName = value; this.IsSaved = false; }
        }

        public string Settings
        {
            get { return this.test.TestSettings; }
            set { this.test.TestSettings = value; this.IsSaved = false; }
        }

        /// <summary>
        /// A new test (Id 0) returns the last value set, which is null at first. A stored test
        /// fetches TestData once by Id and caches the uncompressed bytes.
        /// </summary>
        public byte[] Data
        {
            get {

                // A null cache means not yet loaded. If the stored value is itself null, every
                // read queries again.
                if (this.Id == 0 || this.uncompressedDataBytes != null)
                    return this.uncompressedDataBytes;

                var stored = (from t in AtlasDatabase.Adapter.Entities.Test
                    where t.Id == this.Id
                    select new
                        {
                            testData = t.TestData
                        })
                    .FirstOrDefault();
                
                if (stored != null)
                {
                    // The raw bytes are cached first, so data without a compression header is
                    // returned unchanged.
                    this.uncompressedDataBytes = this.test.TestData = stored.testData;
                    if (this.test.TestData != null && this.test.TestData.Length > 0)
                    {
                        var compStream = new MemoryStream(this.test.TestData);
                        var rawStream = new MemoryStream();
                        // Compression is detected from the stored header. The flag is then set so
                        // the next Data write compresses again.
                        if(CompressorFactory.IsCompressed(compStream))
                        {
                            var compressor = CompressorFactory.GetCompressor(CompressionMethod.ppmd);
                            CompressorFactory.DecompressWithHeader(compStream, rawStream, compressor);
                            this.uncompressedDataBytes = rawStream.ToArray();
                            this.isCompressed = true;
                        }
                    }
                }
                else
                {
                    // A missing row reads as an empty array, not null.
                    this.uncompressedDataBytes = new byte[0];
                }

                return this.uncompressedDataBytes;
            }
            set
            {
                this.IsSaved = false;
                //If we get passed a zero-length array we don't want to compress it
                if (this.isCompressed && value != null && value.Length > 0)
                {
                    // Only a non-empty value with the flag set is compressed. The entity then
                    // holds the compressed bytes while the cache holds the caller's uncompressed
                    // array.
                    var uncompStream = new MemoryStream(value);
                    var compStream = new MemoryStream();
                    var compressor = CompressorFactory.GetCompressor(CompressionMethod.ppmd);
                    CompressorFactory.CompressWithHeader(uncompStream, compStream, compressor);

                    this.test.TestData = compStream.ToArray();
                    this.uncompressedDataBytes = value;
                }
                else
                {
                    this.uncompressedDataBytes = this.test.TestData = value;
                }
            }
        }
        private byte[] uncompressedDataBytes;

        public string PublicData
        {
            get { return this.test.TestDataPublic; }
            set { this.test.TestDataPublic = value; this.IsSaved = false; }
        }

        [System.Obsolete]
        public string Image 
        {
            get { return this.test.Image; }
            set { this.test.Image = value; this.IsSaved = false; }
        }

        public int StatusId
        {
            get { return this.test.TestStatusId ?? 0; }
            set { this.test.TestStatusId = value; this.IsSaved = false; }
        }

        public string PathologyInfo
        {
            get { return this.test.PathologyInfo; }
            set { this.test.PathologyInfo = value; this.IsSaved = false; }
        }

        public int EarSideId
        {
            get { return this.test.EarSideId ?? 0; }
            set { this.test.EarSideId = value; this.IsSaved = false; }
        }

        /// <summary>
        /// Each read builds a new Session, whose constructor marks it saved and may fetch its
        /// Examiner.
        /// </summary>
        public ISession Session { get { return new Session(this.test.Session); } }

        /// <summary>
        /// A new test is unsaved and has Id 0 until SaveTests adds it.
        /// </summary>
        public Test()
        {
            // Create the data service test instance
            this.test = new DataService.Test();

            this.PropertyNames = new[] { "IsCompressed" };
        }

        public Test(DataService.Test test)
        {
            this.IsSaved = true;
            this.test = test;
            this.PropertyNames = new[] { "IsCompressed" };
        }
    }
}
