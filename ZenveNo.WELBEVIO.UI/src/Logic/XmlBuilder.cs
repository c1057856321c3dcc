/*
 * Converts one client, and optionally that client's session groups, sessions and tests, between
 * the database and an XML document rooted at clients/client. Export fills a fixed template field
 * by field. It then nests sessiongroup, session and tests elements in three passes, each finding
 * by id attribute the elements the previous pass appended, so the passes must run in that order.
 * Import first compares the document's version attribute with the running product's. It then
 * creates a new client, session groups, sessions and tests through SaveNew, so the file's id
 * attributes are never read back. The doc field is the working document for whichever direction
 * runs, and byte fields travel as hex text through HexEncoding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using System.Windows.Forms;
using System.Data.SqlClient;
using ZenveNo.WELBEVIO.Properties;
using System.Data;
using System.Globalization;

namespace ZenveNo.WELBEVIO.Logic
{
    /// <summary>
    /// One instance works against one SqlConnection, which it hands to every Client, File, Session
    /// and other record object it creates. Export needs only the client passed in. Import reads
    /// oExaminer's Id and FirmId, so it needs the constructor that takes an Examiner.
    /// </summary>
    class XmlBuilder
    {
        /// <summary>
        /// Examiner id given to imported session groups and sessions when the examiner's Id is 0.
        /// </summary>
        const int adminId = 59;

        /// <summary>
        /// Client being exported, or after an import the newly created client whose Id
        /// LoadClientFromXml returns.
        /// </summary>
        private Client oClient = null;
        private Examiner oExaminer = null;
        /// <summary>
        /// Working document, replaced at the start of GetXml and LoadClientFromXml, and read or
        /// written by every private Xml function.
        /// </summary>
        private XmlDocument doc;
        private SqlConnection sqlConnection = new SqlConnection(); 

        /// <summary>
        /// Export-side constructor: no examiner is kept, so oExaminer stays null.
        /// </summary>
        public XmlBuilder(Client client, SqlConnection connection)
        {
            oClient = client;
            sqlConnection = connection;
            doc = new XmlDocument();
        }

        /// <summary>
        /// Keeps the examiner that import relies on. doc is not created here, since GetXml and
        /// LoadClientFromXml each set it before use.
        /// </summary>
        public XmlBuilder(Client client, Examiner examiner, SqlConnection connection)
        {
            oClient = client;
            oExaminer = examiner;
            sqlConnection = connection;
        }


        #region Export function(s)

        /// <summary>
        /// Builds a fresh document for the client held by this instance.
        /// </summary>
        public XmlDocument GetXml(bool exportsessions)
        {
            // A new document per call means repeated exports never pile up nodes from earlier
            // calls.
            doc = new XmlDocument();
            // The template has to exist first, because ExportCurrentClient only sets text on nodes
            // it finds by path.
            CreateExportTemplate();
            ExportCurrentClient();
            if(exportsessions)
            {
	           // Order matters: sessions are placed under the sessiongroup elements found by id,
	           // and tests under the session elements, so each step needs the previous step's
	           // output.
	           ExportSessionGroups();
	           ExportSessions();
	           ExportTests();
            }
            // Without exportsessions the sessions element is returned empty.
            return doc;
        }

        #endregion

        #region Import functions

        /// <summary>
        /// Returns the Id of the newly created client, or 0 when the user answers No to the version
        /// warning or to the existing-client warning.
        /// </summary>
        public int LoadClientFromXml(XmlDocument data)
        {
            // Takes the caller's document as is; every import step reads it through doc.
            doc = data;

            // A mismatch only warns: answering Yes goes on with the import despite the differing
            // version.
            if (!CheckVersion())
            {
                DialogResult Result = MessageBox.Show(Resources.ErrorIncorrectVersion, Resources.Warning,
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (DialogResult.No == Result) return 0;
            }

            // ImportClient builds its own Client again, so this object is replaced before anything
            // is saved.
            oClient = new Client();
            oClient.Connection = sqlConnection;
            // Import client
            if (!ImportClient())
                return 0;
            // Import from file to DB
            ImportSessions();

            // Id of the client that ImportClient has just saved.
            return oClient.Id;
        }

        #endregion

        #region Xml functions
        /// <summary>
        /// Copies the client's fields onto the template nodes by absolute path, so each path must
        /// already exist, as CreateExportTemplate arranges.
        /// </summary>
        private void ExportCurrentClient()
        {
            XmlElement root = doc.DocumentElement;

            string[] parts = Application.CommonAppDataRegistry.Name.Split('\\');

            root.SelectSingleNode("/clients").Attributes["version"].InnerText = parts[parts.Length - 1];

	        root.SelectSingleNode("/clients/client").Attributes["id"].InnerText = oClient.Id.ToString(CultureInfo.InvariantCulture);
            root.SelectSingleNode("/clients/client/uniqueid").InnerText = oClient.UniqueId;
            root.SelectSingleNode("/clients/client/createdate").InnerText = oClient.CreateDate;
            root.SelectSingleNode("/clients/client/updatedate").InnerText = oClient.UpdateDate;
            root.SelectSingleNode("/clients/client/birthdate").InnerText = oClient.BirthDate;
            // Three-way mapping: Male null writes an empty string, true writes M and false writes
            // F.
            root.SelectSingleNode("/clients/client/gender").InnerText = oClient.Male==null ? "" : 
                                                                        oClient.Male==true ? "M" : "F";
            root.SelectSingleNode("/clients/client/personnumber").InnerText = oClient.PersonNumber;
            root.SelectSingleNode("/clients/client/firstname").InnerText = oClient.FirstName;
            root.SelectSingleNode("/clients/client/lastname").InnerText = oClient.LastName;
            root.SelectSingleNode("/clients/client/initials").InnerText = oClient.Initials;
            root.SelectSingleNode("/clients/client/address").InnerText = oClient.Address;
            root.SelectSingleNode("/clients/client/address2").InnerText = oClient.Address2;
            root.SelectSingleNode("/clients/client/zipcode").InnerText = oClient.ZipCode;
            root.SelectSingleNode("/clients/client/city").InnerText = oClient.City;
            root.SelectSingleNode("/clients/client/state").InnerText = oClient.State;
            root.SelectSingleNode("/clients/client/county").InnerText = oClient.County;
            root.SelectSingleNode("/clients/client/countryid").InnerText = oClient.CountryId.ToString(CultureInfo.InvariantCulture);
            root.SelectSingleNode("/clients/client/telephone").InnerText = oClient.Telephone;
            root.SelectSingleNode("/clients/client/faxnumber").InnerText = oClient.FaxNumber;
            root.SelectSingleNode("/clients/client/cellularnumber").InnerText = oClient.CellularNumber;
            root.SelectSingleNode("/clients/client/email").InnerText = oClient.Email;
            root.SelectSingleNode("/clients/client/remarks").InnerText = oClient.Remarks;
            root.SelectSingleNode("/clients/client/category1").InnerText = oClient.Category1;
            root.SelectSingleNode("/clients/client/category2").InnerText = oClient.Category2;

            // Unlike the other fields, XmlInfo is stored as markup through InnerXml, so it must be
            // a well-formed fragment or the assignment throws. ImportClient reads it back with
            // InnerXml as well.
            root.SelectSingleNode("/clients/client/xmlinfo").InnerXml = oClient.XmlInfo;

            // The picture lives in a separate File record looked up by client id and is written as
            // hex text. ImportClient turns it back into bytes with HexEncoding.GetBytes.
            File oFile = new File();
            oFile.Connection = sqlConnection;
            oFile.GetFile(oClient.Id);

            XmlNode node = root.SelectSingleNode("/clients/client/image");
            node.InnerText = HexEncoding.ToString(oFile.Picture);
        }

        /// <summary>
        /// Appends one sessiongroup element per row of the client's group list, carrying only id,
        /// createdate and updatedate attributes. ExportSessions later matches on the id.
        /// </summary>
        private void ExportSessionGroups()
        {
            XmlElement root = doc.DocumentElement;
            XmlNode xmlsessions = root.SelectSingleNode("/clients/client/sessions");
            
            DataSet ds = oClient.GetSessionGroupList(0);

            foreach (DataRow r in ds.Tables[0].Rows)
            {
                // new session group element
                XmlElement xmlsessiongroup = doc.CreateElement("sessiongroup");

                // group attributes
                SessionGroup sessiongroup = new SessionGroup();
                sessiongroup.Connection = sqlConnection;
                sessiongroup.Id = Convert.ToInt32(r["fld_session_group_id"], CultureInfo.InvariantCulture);
                // The dates come from the loaded SessionGroup, not from the list row; the row only
                // supplies the id.
                sessiongroup.Load();
                XmlAttribute attribute = doc.CreateAttribute("id");
                attribute.InnerText = Convert.ToString(sessiongroup.Id, CultureInfo.InvariantCulture);
                xmlsessiongroup.Attributes.Append(attribute);
                attribute = doc.CreateAttribute("createdate");
                attribute.InnerText = sessiongroup.CreateDate;
                xmlsessiongroup.Attributes.Append(attribute);
                attribute = doc.CreateAttribute("updatedate");
                attribute.InnerText = sessiongroup.UpdateDate;
                xmlsessiongroup.Attributes.Append(attribute);

                xmlsessions.AppendChild(xmlsessiongroup);
            }
        }

        /// <summary>
        /// For each session row the matching group element is found by XPath on the group id. The
        /// path is absolute, so it searches from the document root even though it runs on Node.
        /// </summary>
        private void ExportSessions()
        {
            XmlElement root = doc.DocumentElement;

            XmlNode Node = root.SelectSingleNode("/clients/client/sessions");

            DataSet ds = oClient.GetSessionList();
            foreach (DataRow r in ds.Tables[0].Rows)
            {
                // new xmlsession element
                XmlElement xmlsession = doc.CreateElement("session");

                // For a row with fld_session_group_id 7 the query is
                // /clients/client/sessions/sessiongroup[@id='7'].
                XmlNode curSessionGroup = Node.SelectSingleNode(
                    "/clients/client/sessions/sessiongroup[@id='" + Convert.ToString(r["fld_session_group_id"], CultureInfo.InvariantCulture)
                                                 + "']");
                // A session whose group element is not found is skipped, and the session element
                // created above is never attached.
                if (null != curSessionGroup)
                {
                    // session attributes
                    Session session = new Session();
                    session.Connection = sqlConnection;
                    session.Id = Convert.ToInt32(r["fld_id"], CultureInfo.InvariantCulture);
                    session.Load();
                    XmlAttribute attribute = doc.CreateAttribute("id");
                    attribute.InnerText = Convert.ToString(session.Id, CultureInfo.InvariantCulture);
                    xmlsession.Attributes.Append(attribute);
                    attribute = doc.CreateAttribute("createdate");
                    attribute.InnerText = session.CreateDate;
                    xmlsession.Attributes.Append(attribute);
                    attribute = doc.CreateAttribute("updatedate");
                    attribute.InnerText = session.UpdateDate;
                    xmlsession.Attributes.Append(attribute);

                    // nodes
                    XmlElement xmlsessionname = doc.CreateElement("sessionname");
                    xmlsessionname.InnerText = session.SessionName;
                    xmlsession.AppendChild(xmlsessionname);

                    // instrument
                    Instrument instrument = new Instrument();
                    instrument.Connection = sqlConnection;
                    instrument.Id = session.SessionInstrumentId;
                    instrument.Load();

                    XmlElement xmlinstrument = doc.CreateElement("instrument");
                    xmlinstrument.InnerText = instrument.InstrumentName;
                    xmlsession.AppendChild(xmlinstrument);

                    XmlElement xmlhardware = doc.CreateElement("hardware");
                    Hardware hardware = new Hardware();
                    hardware.Connection = sqlConnection;
                    hardware.Id = session.HardwareId;
                    hardware.Load();
                    xmlhardware.InnerText = hardware.InstrumentName;
                    xmlsession.AppendChild(xmlhardware);

                    XmlElement xmlmodule = doc.CreateElement("module");
                    HardwareGroup hardwaregroup = new HardwareGroup();
                    hardwaregroup.Connection = sqlConnection;
                    hardwaregroup.Id = session.HardwareGroupId;
                    hardwaregroup.Load();
                    xmlmodule.InnerText = hardwaregroup.GroupName;
                    xmlsession.AppendChild(xmlmodule);

                    // journal (notes)
                    XmlElement xmljournal = doc.CreateElement("journal");
                    xmljournal.InnerText = session.SessionDescription;
                    xmlsession.AppendChild(xmljournal);

                    XmlElement xmlsessionsettings = doc.CreateElement("sessionsettings");
                    xmlsessionsettings.InnerText = session.SessionSettings;
                    xmlsession.AppendChild(xmlsessionsettings);

                    // Put session node under session group node
                    curSessionGroup.AppendChild(xmlsession);
                }
            }
        }

        /// <summary>
        /// A second pass over the session list, separate from ExportSessions, finds each session
        /// element by id and adds a tests element under it.
        /// </summary>
        private void ExportTests() {
	        XmlElement root = doc.DocumentElement;

            XmlNode Node = root.SelectSingleNode("/clients/client/sessions");

            DataSet sessions = oClient.GetSessionList();
            foreach (DataRow s in sessions.Tables[0].Rows)
            {
                XmlNode curSession = Node.SelectSingleNode(
                    "/clients/client/sessions/sessiongroup/session[@id='"
                    + Convert.ToString(s["fld_id"], CultureInfo.InvariantCulture) + "']");
                // Sessions skipped by ExportSessions have no element here and are skipped again.
                if (curSession != null)
                {
                    Session session = new Session();
                    session.Connection = sqlConnection;
                    session.Id = Convert.ToInt32(s["fld_id"], CultureInfo.InvariantCulture);
                    session.Load();

                    // The tests element is added even when the session has no tests.
                    XmlElement tests = doc.CreateElement("tests");
                    curSession.AppendChild(tests);
                    
                    // TEST
                    DataSet daTests = session.GetTestList();
                    foreach (DataRow r in daTests.Tables[0].Rows)
                    {
                        Test oTest = new Test();
                        oTest.Connection = sqlConnection;
                        oTest.Id = Convert.ToInt32(r["fld_id"], CultureInfo.InvariantCulture);
                        oTest.Load();

                        XmlElement test = doc.CreateElement("test");

                        XmlAttribute attribute = doc.CreateAttribute("id");
                        attribute.InnerText = Convert.ToString(oTest.Id, CultureInfo.InvariantCulture);
                        test.Attributes.Append(attribute);

                        XmlElement xmlTestName = doc.CreateElement("testname");
                        xmlTestName.InnerText = oTest.TestName;
                        test.AppendChild(xmlTestName);

                        XmlElement xmlTestSettings = doc.CreateElement("testsettings");
                        xmlTestSettings.InnerText = oTest.TestSettings;
                        test.AppendChild(xmlTestSettings);

                        // Image and data are byte arrays, so both are written as hex text, which
                        // ImportTests decodes.
                        XmlElement xmlImage = doc.CreateElement("image");
                        xmlImage.InnerText = HexEncoding.ToString(oTest.Image);
                        test.AppendChild(xmlImage);

                        XmlElement xmlTestData = doc.CreateElement("data");
                        xmlTestData.InnerText = HexEncoding.ToString(oTest.TestData);
                        test.AppendChild(xmlTestData);

                        tests.AppendChild(test);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when a matching client exists and the user answers No. Otherwise it
        /// saves a new client, its picture and its firm link, then returns true.
        /// </summary>
        private bool ImportClient()
        {
            XmlElement root = doc.DocumentElement;

            oClient = new Client();
            oClient.Connection = sqlConnection;

            // We search if client exists
            oClient.BirthDate = root.SelectSingleNode("/clients/client/birthdate").InnerText;
            oClient.FirstName = root.SelectSingleNode("/clients/client/firstname").InnerText;
            oClient.LastName = root.SelectSingleNode("/clients/client/lastname").InnerText;
            oClient.PersonNumber = root.SelectSingleNode("/clients/client/personnumber").InnerText;
            // List runs with only these four fields filled in, and any returned row counts as a
            // match. Answering Yes still creates a new client rather than updating the one found.
            DataSet ds = oClient.List();
            int iClients = ds.Tables[0].Rows.Count;
            if (0 != iClients)
            {
                DialogResult Result = MessageBox.Show(Resources.ClientExists, Resources.Warning,
                                     MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (DialogResult.No == Result) return false;
             }


            oClient.UniqueId = root.SelectSingleNode("/clients/client/uniqueid").InnerText;
            // Create and update dates are set to now, while session groups and sessions keep the
            // dates from the file.
            oClient.CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            oClient.UpdateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);

            // Empty text gives null, M gives true, and any other text, a lowercase m included,
            // gives false.
            string gender = root.SelectSingleNode("/clients/client/gender").InnerText;
            if (String.IsNullOrEmpty(gender))
                oClient.Male = null;
            else
                oClient.Male = (gender=="M") ? true : false;

            oClient.Initials = root.SelectSingleNode("/clients/client/initials").InnerText;
            oClient.Address = root.SelectSingleNode("/clients/client/address").InnerText;
            oClient.Address2 = root.SelectSingleNode("/clients/client/address2").InnerText;
            oClient.ZipCode = root.SelectSingleNode("/clients/client/zipcode").InnerText;
            oClient.City = root.SelectSingleNode("/clients/client/city").InnerText;
            oClient.State = root.SelectSingleNode("/clients/client/state").InnerText;
            oClient.County = root.SelectSingleNode("/clients/client/county").InnerText;
            // Convert.ToInt32 throws a FormatException on an empty or non-numeric countryid.
            // Nothing here catches it, so the import stops before SaveNew.
            oClient.CountryId = Convert.ToInt32(root.SelectSingleNode("/clients/client/countryid").InnerText, CultureInfo.InvariantCulture);
            oClient.Telephone = root.SelectSingleNode("/clients/client/telephone").InnerText;
            oClient.FaxNumber = root.SelectSingleNode("/clients/client/faxnumber").InnerText;
            oClient.CellularNumber = root.SelectSingleNode("/clients/client/cellularnumber").InnerText;
            oClient.Email = root.SelectSingleNode("/clients/client/email").InnerText;
            oClient.Remarks = root.SelectSingleNode("/clients/client/remarks").InnerText;
            oClient.Category1 = root.SelectSingleNode("/clients/client/category1").InnerText;
            oClient.Category2 = root.SelectSingleNode("/clients/client/category2").InnerText;
            oClient.XmlInfo = root.SelectSingleNode("/clients/client/xmlinfo").InnerXml;

            // oExaminer must be set by this point, through the three-argument constructor; its Id
            // becomes the new client's default examiner.
            oClient.DefaultExaminerId = oExaminer.Id;

            // Saved before the picture and the firm link, because both use oClient.Id.
            oClient.SaveNew();

            int discarded;
            // An empty image element decodes to no bytes, and then no File record is written.
            byte[] image = HexEncoding.GetBytes(root.SelectSingleNode("/clients/client/image").InnerText, out discarded);
            if (image.Length > 0)
            {
                File oFile = new File();
                oFile.Connection = sqlConnection;
                oFile.GetFile(oClient.Id);
                // A File already tied to this client id is deleted before the new picture is
                // saved.
                if (oFile.Id != 0)
                {
                    oFile.Delete();
                }

                oFile.Picture = image;
                oFile.IsPicture = true;
                oFile.CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                oFile.FileTypeId = 1;
                oFile.PersonId = oClient.Id;

                oFile.SaveNew();
            }

            // Links the new client to the importing examiner's firm.
            oClient.AddFirm(oExaminer.FirmId);

            return true;
        }

        /// <summary>
        /// Recreates each session group, then each session under it, then that session's tests.
        /// Parents are saved first so that children can be given the parent's new Id.
        /// </summary>
        private void ImportSessions()
        {
            XmlElement root = doc.DocumentElement;

            XmlNodeList xmlsessiongroups = root.SelectNodes("/clients/client/sessions/sessiongroup");
            foreach(XmlNode xmlsessiongroup in xmlsessiongroups)
            {
                SessionGroup sessiongroup = new SessionGroup();
                sessiongroup.Connection = sqlConnection;
                sessiongroup.CreateDate = xmlsessiongroup.Attributes.GetNamedItem("createdate").InnerText;
                sessiongroup.UpdateDate = xmlsessiongroup.Attributes.GetNamedItem("updatedate").InnerText;
                // save and attach client to session
                sessiongroup.SaveNew();
                // An examiner Id of 0 falls back to adminId as the examiner linked to the group.
                if (oExaminer.Id!=0)
                {
                    oClient.AddSessionGroup(sessiongroup.Id, oExaminer.Id);
                }
                else
                {
                    oClient.AddSessionGroup(sessiongroup.Id, adminId);
                }

                // Every child node of a sessiongroup is handled as a session; export only ever
                // puts session elements there.
                XmlNodeList xmlsessions = xmlsessiongroup.ChildNodes;
                foreach(XmlNode xmlsession in xmlsessions)
                {
                    Session session = new Session();
                    session.Connection = sqlConnection;
		            session.SessionGroupId = sessiongroup.Id;
                    session.CreateDate = xmlsession.Attributes.GetNamedItem("createdate").InnerText;
                    session.UpdateDate = xmlsession.Attributes.GetNamedItem("updatedate").InnerText;
                    session.SessionName = xmlsession.SelectSingleNode("sessionname").InnerText;
                    // As for the session group, an examiner id of 0 falls back to adminId.
                    session.ExaminerId = oExaminer != null && oExaminer.Id != 0 ? oExaminer.Id : adminId;
                    session.SessionDescription = xmlsession.SelectSingleNode("journal").InnerText;
                    session.SessionSettings = xmlsession.SelectSingleNode("sessionsettings").InnerText;

                    // Hardware is looked up through its exported name rather than an id, and
                    // session.HardwareId takes whatever Id the object holds after Load. The module
                    // below works the same way.
                    Hardware hardware = new Hardware();
                    hardware.Connection = sqlConnection;
                    hardware.InstrumentName = xmlsession.SelectSingleNode("hardware").InnerText;
                    hardware.Load();
                    session.HardwareId = hardware.Id;

                    HardwareGroup module = new HardwareGroup();
                    module.Connection = sqlConnection;
                    module.GroupName = xmlsession.SelectSingleNode("module").InnerText;
                    module.Load();
                    session.HardwareGroupId = module.Id;

                    
                    // Saved before ImportTests, so session.Id is the new record that the tests
                    // point to.
                    session.SaveNew();

                    XmlNodeList xmltests = xmlsession.SelectNodes("tests/test");
                    ImportTests(xmltests, session.Id);
                }
            }
        }

	    /// <summary>
	    /// Creates one Test per test element under the given session id; the exported id attribute
	    /// is not read.
	    /// </summary>
	    private void ImportTests(XmlNodeList tests, int sessionId) {
		    foreach (XmlNode test in tests) {
			    Test oTest = new Test();
                oTest.Connection = sqlConnection;

                int discarded;
                byte[] image = HexEncoding.GetBytes(test.SelectSingleNode("image").InnerText, out discarded);
                // When the image decodes to no bytes, oTest.Image is left as the new Test holds it
                // rather than set to an empty array.
                if(image.Length>0)
                    oTest.Image = image;

			    oTest.SessionId = sessionId;
			    oTest.TestName = test.SelectSingleNode("testname").InnerText;
			    oTest.TestSettings = test.SelectSingleNode("testsettings").InnerText;
 
			    // The discarded-count out-parameter is reused here. Only the returned bytes are stored.
			    oTest.TestData = HexEncoding.GetBytes(test.SelectSingleNode("data").InnerText, out discarded);

			    oTest.SaveNew();
		    }
	    }

        #endregion
        #region Helpers
        /// <summary>
        /// Builds the empty skeleton clients/client, with a version attribute on clients, an id
        /// attribute on client, one empty child per exported field and an empty sessions element.
        /// ExportCurrentClient and the session passes look nodes up by these exact names.
        /// </summary>
        private void CreateExportTemplate()
        {
            XmlElement root = doc.CreateElement("clients");

            XmlElement clientnode = doc.CreateElement("client");

            root.Attributes.Append(doc.CreateAttribute("version"));

            clientnode.Attributes.Append(doc.CreateAttribute("id"));

            clientnode.AppendChild(doc.CreateElement("client"));
            clientnode.AppendChild(doc.CreateElement("uniqueid"));
            clientnode.AppendChild(doc.CreateElement("createdate"));
            clientnode.AppendChild(doc.CreateElement("updatedate"));

            clientnode.AppendChild(doc.CreateElement("birthdate"));
            clientnode.AppendChild(doc.CreateElement("gender"));
          
            clientnode.AppendChild(doc.CreateElement("personnumber"));
            clientnode.AppendChild(doc.CreateElement("firstname"));
            clientnode.AppendChild(doc.CreateElement("lastname"));
            clientnode.AppendChild(doc.CreateElement("initials"));

            // addresses
            clientnode.AppendChild(doc.CreateElement("address"));
            clientnode.AppendChild(doc.CreateElement("address2"));
            clientnode.AppendChild(doc.CreateElement("zipcode"));
            clientnode.AppendChild(doc.CreateElement("city"));
            clientnode.AppendChild(doc.CreateElement("state"));
            clientnode.AppendChild(doc.CreateElement("county"));
            clientnode.AppendChild(doc.CreateElement("countryid"));

            // telecom
            clientnode.AppendChild(doc.CreateElement("telephone"));
            clientnode.AppendChild(doc.CreateElement("faxnumber"));
            clientnode.AppendChild(doc.CreateElement("cellularnumber"));
            clientnode.AppendChild(doc.CreateElement("email"));

            clientnode.AppendChild(doc.CreateElement("remarks"));
            clientnode.AppendChild(doc.CreateElement("category1"));
            clientnode.AppendChild(doc.CreateElement("category2"));

            clientnode.AppendChild(doc.CreateElement("image"));

            clientnode.AppendChild(doc.CreateElement("xmlinfo"));

            clientnode.AppendChild(doc.CreateElement("sessions"));

            root.AppendChild(clientnode);

            // Becomes the document element, where every later SelectSingleNode call starts.
            doc.AppendChild(root);
        }

        /// <summary>
        /// True only when the clients element's version attribute equals the last segment of the
        /// common registry key name, the value ExportCurrentClient writes. A missing root, clients
        /// element or version attribute throws inside the try. The empty catch turns that into
        /// false, so LoadClientFromXml treats it as a mismatch and asks the user.
        /// </summary>
        private bool CheckVersion()
        {
            XmlElement root;
            string[] parts;

            try
            {
                root = doc.DocumentElement;
                parts = Application.CommonAppDataRegistry.Name.Split('\\');

                if (root.SelectSingleNode("/clients").Attributes["version"].InnerText == parts[parts.Length - 1])
                    return true;
            }
            catch
            {
            }

            return false;
        }

        #endregion
    }
}
