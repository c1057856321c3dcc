-- MIA catalog: the tables and columns the ZenveNo.WELBEVIO data classes read and write, and the rows
-- the code takes for granted. Dates are kept as 14-character text yyyyMMddHHmmss, as SqlHelper writes them.

CREATE TABLE t_person (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_uniqueid uniqueidentifier DEFAULT NEWID(),
    fld_createdate nvarchar(14),
    fld_updatedate nvarchar(14),
    fld_birthdate nvarchar(14),
    fld_male bit,
    fld_personnumber nvarchar(255),
    fld_firstname nvarchar(255),
    fld_lastname nvarchar(255),
    fld_initials nvarchar(255),
    fld_address nvarchar(255),
    fld_address2 nvarchar(255),
    fld_zipcode nvarchar(255),
    fld_city nvarchar(255),
    fld_state nvarchar(255),
    fld_county nvarchar(255),
    fld_country_id int,
    fld_telephone nvarchar(255),
    fld_faxnumber nvarchar(255),
    fld_cellularnumber nvarchar(255),
    fld_email nvarchar(255),
    fld_remarks nvarchar(4000)
);

CREATE TABLE t_person_client (
    fld_person_id int,
    fld_default_examiner_id int,
    fld_xml_info ntext,
    fld_category_1 nvarchar(255),
    fld_category_2 nvarchar(255)
);

CREATE TABLE t_person_examiner (
    fld_person_id int,
    fld_department nvarchar(255),
    fld_evaluator bit,
    fld_firm_id int,
    fld_title nvarchar(255),
    fld_work_cellularnumber nvarchar(255),
    fld_work_email nvarchar(255),
    fld_work_telephone nvarchar(255),
    fld_work_telephone_direct nvarchar(255)
);

CREATE TABLE t_person_user (
    fld_person_id int,
    fld_username nvarchar(255),
    fld_password nvarchar(255),
    fld_password_updatedate nvarchar(14),
    fld_expiredate nvarchar(14),
    fld_settings nvarchar(4000),
    fld_enabled bit
);

CREATE TABLE t_person_types (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_persontype nvarchar(255)
);

CREATE TABLE t_person_type (
    fld_person_id int,
    fld_person_type_id int
);

CREATE TABLE t_person_firm (
    fld_person_id int,
    fld_firm_id int
);

CREATE TABLE t_person_session_examiner (
    fld_person_id int,
    fld_session_group_id int,
    fld_examiner_id int
);

CREATE TABLE t_firm (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_uniqueid uniqueidentifier,
    fld_createdate nvarchar(14),
    fld_updatedate nvarchar(14),
    fld_name nvarchar(255),
    fld_address nvarchar(255),
    fld_address2 nvarchar(255),
    fld_zipcode nvarchar(255),
    fld_city nvarchar(255),
    fld_state nvarchar(255),
    fld_county nvarchar(255),
    fld_country_id int,
    fld_telephone nvarchar(255),
    fld_faxnumber nvarchar(255),
    fld_email nvarchar(255),
    fld_cvr nvarchar(255),
    fld_remark nvarchar(4000)
);

CREATE TABLE t_firm_clinic (
    fld_clinic_id int
);

CREATE TABLE t_firm_types (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_firmtype nvarchar(255)
);

CREATE TABLE t_firm_type (
    fld_firm_id int,
    fld_firm_type_id int
);

CREATE TABLE t_group (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_groupname nvarchar(255)
);

CREATE TABLE t_user_groups (
    fld_user_id int,
    fld_group_id int
);

CREATE TABLE t_permission (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_code nvarchar(255),
    fld_permissionname nvarchar(255)
);

CREATE TABLE t_group_permissions (
    fld_permission_id int,
    fld_group_id int,
    fld_create bit,
    fld_read bit,
    fld_update bit,
    fld_delete bit
);

CREATE TABLE t_hardware (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_instrumentname nvarchar(50),
    fld_visible bit
);

CREATE TABLE t_hardware_group (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_file_id int,
    fld_groupname nvarchar(255),
    fld_visible bit
);

CREATE TABLE t_instrument (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_firm_id int,
    fld_group_id int,
    fld_hardware_id int,
    fld_instrumentname nvarchar(255),
    fld_baudrate int,
    fld_comport int,
    fld_usb bit
);

CREATE TABLE t_session_group (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_createdate nvarchar(14),
    fld_updatedate nvarchar(14),
    fld_description nvarchar(4000)
);

CREATE TABLE t_session (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_createdate nvarchar(14),
    fld_updatedate nvarchar(14),
    fld_examiner_id int,
    fld_session_group_id int,
    fld_session_instrument_id int,
    fld_hardware_id int,
    fld_hardware_group_id int,
    fld_session_settings ntext,
    fld_session_description ntext,
    fld_sessionname nvarchar(255)
);

CREATE TABLE t_test (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_session_id int,
    fld_test_data image,
    fld_test_settings ntext,
    fld_image image,
    fld_testname nvarchar(255)
);

CREATE TABLE t_file (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_createdate nvarchar(14),
    fld_updatedate nvarchar(14),
    fld_creator_id int,
    fld_extension nvarchar(255),
    fld_filetype_id int,
    fld_height int,
    fld_width int,
    fld_size int,
    fld_isPicture bit,
    fld_person_id int,
    fld_picture image
);

CREATE TABLE t_schedule (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_person_id int,
    fld_examiner_id int,
    fld_resource_id int,
    fld_type_id int,
    fld_startdate nvarchar(14),
    fld_enddate nvarchar(14)
);

CREATE TABLE t_schedule_type (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_type nvarchar(255)
);

CREATE TABLE t_log (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_createdate nvarchar(14),
    fld_event ntext
);

CREATE TABLE t_key (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_key nvarchar(255)
);

CREATE TABLE t_version (
    fld_id int IDENTITY(1,1) PRIMARY KEY,
    fld_major int,
    fld_minor int
);

-- Person types: Client.SaveNew adds type 1, Examiner.SaveNew type 2.
INSERT INTO t_person_types (fld_persontype) VALUES (N'Client');
INSERT INTO t_person_types (fld_persontype) VALUES (N'Examiner');

-- Group 1 holds the administrator, group 2 is the one SetupForm gives every new user.
INSERT INTO t_group (fld_groupname) VALUES (N'Administrators');
INSERT INTO t_group (fld_groupname) VALUES (N'Users');

-- The clinic.
INSERT INTO t_firm (fld_name, fld_country_id) VALUES (N'Clinic', 0);
INSERT INTO t_firm_clinic (fld_clinic_id) VALUES (1);

-- Person 59, the administrator: an examiner of the clinic and a user. The password column holds
-- the salted hash SetupForm writes when a password is typed; here it is left empty (no password set).
SET IDENTITY_INSERT t_person ON;
INSERT INTO t_person (fld_id, fld_firstname, fld_initials, fld_country_id) VALUES (59, N'Administrator', N'ADM', 0);
SET IDENTITY_INSERT t_person OFF;
INSERT INTO t_person_type (fld_person_id, fld_person_type_id) VALUES (59, 2);
INSERT INTO t_person_examiner (fld_person_id, fld_evaluator, fld_firm_id) VALUES (59, 0, 1);
INSERT INTO t_person_firm (fld_person_id, fld_firm_id) VALUES (59, 1);
INSERT INTO t_person_user (fld_person_id, fld_username, fld_enabled) VALUES (59, N'admin', 1);
INSERT INTO t_user_groups (fld_user_id, fld_group_id) VALUES (59, 1);

-- The cipher key of encrypted client exports: 44 characters of base64 key and 24 of base64 IV (EncryptionKey.GetAllProperties).
INSERT INTO t_key (fld_key) VALUES (N'nsugGn4JlgtCXvTdpxJ5nU2QgzH9TEzj1v0mjmlwIyo=DbmVFH1zqJj+esG9pJ305w==');

-- Software modules, named as the modules' ModuleName.
INSERT INTO t_hardware_group (fld_groupname, fld_visible) VALUES (N'ABRIS', 1);
INSERT INTO t_hardware_group (fld_groupname, fld_visible) VALUES (N'EPx5', 1);
INSERT INTO t_hardware_group (fld_groupname, fld_visible) VALUES (N'TEOAE', 1);
INSERT INTO t_hardware_group (fld_groupname, fld_visible) VALUES (N'IAP', 1);
INSERT INTO t_hardware_group (fld_groupname, fld_visible) VALUES (N'DPOAE', 1);
INSERT INTO t_hardware_group (fld_groupname, fld_visible) VALUES (N'VNG', 1);

-- Hardware, named as the modules' InstrumentNames.
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'Eclipse', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'MedPC', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'VNG', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AA22x', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AC30', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AC40', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AD25', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AD27', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AD28', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AD226', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AD229', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AT22', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AT235', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AS216', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'AZ26', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'BA20', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'BCA3', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'BCA300', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'MS20', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'MS25', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'MS40', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'MT10', 1);
INSERT INTO t_hardware (fld_instrumentname, fld_visible) VALUES (N'MTP10', 1);
