/* Contacts schema for Firebird 3 (UTF8). Run by FirebirdDataAccess.RunSqlFile on a new, empty
   database. Names and parameter orders follow the SQL and stored procedure calls in the parts. */

CREATE GENERATOR GEN_PEOPLE_ID;
CREATE GENERATOR GEN_SECTIONS_ID;
CREATE GENERATOR GEN_FIELDS_ID;
CREATE GENERATOR GEN_CATEGORIES_ID;

CREATE TABLE People (
  Id BIGINT NOT NULL PRIMARY KEY,
  OwnerId BIGINT NOT NULL,
  Initial VARCHAR(4) DEFAULT '' NOT NULL,
  IsCompany SMALLINT DEFAULT 0 NOT NULL,
  FullName VARCHAR(250) DEFAULT '' NOT NULL,
  Surname VARCHAR(100) DEFAULT '' NOT NULL,
  GivenName VARCHAR(100) DEFAULT '' NOT NULL,
  MidName VARCHAR(100) DEFAULT '' NOT NULL,
  Title VARCHAR(100) DEFAULT '' NOT NULL,
  Notes BLOB SUB_TYPE TEXT DEFAULT '' NOT NULL,
  CreateDate TIMESTAMP,
  DateModified TIMESTAMP
);

CREATE TABLE Sections (
  Id BIGINT NOT NULL PRIMARY KEY,
  ContactId BIGINT NOT NULL,
  Name VARCHAR(100) NOT NULL,
  Notes BLOB SUB_TYPE TEXT DEFAULT '' NOT NULL,
  OrderNo INTEGER DEFAULT 0 NOT NULL,
  CONSTRAINT UQ_SECTIONS_NAME UNIQUE (ContactId, Name)
);

CREATE TABLE SectionFields (
  Id BIGINT NOT NULL PRIMARY KEY,
  ContactId BIGINT NOT NULL,
  SectionId BIGINT NOT NULL,
  FieldName VARCHAR(100) NOT NULL,
  FieldValue VARCHAR(4000) DEFAULT '' NOT NULL,
  OrderNo INTEGER DEFAULT 0 NOT NULL,
  DateModified TIMESTAMP
);

CREATE TABLE ContactsRelationships (
  ContactId BIGINT NOT NULL,
  Other BIGINT NOT NULL,
  Relationship VARCHAR(250) DEFAULT '' NOT NULL
);

CREATE TABLE Categories (
  Id BIGINT NOT NULL PRIMARY KEY,
  OwnerId BIGINT NOT NULL,
  Name VARCHAR(100) NOT NULL,
  ParentId BIGINT DEFAULT 0 NOT NULL,
  IsCompany SMALLINT DEFAULT 0 NOT NULL,
  OrderNo INTEGER DEFAULT 0 NOT NULL
);

CREATE TABLE PeopleCategory (
  ContactId BIGINT NOT NULL,
  CategoryId BIGINT NOT NULL,
  PRIMARY KEY (ContactId, CategoryId)
);

CREATE TABLE PredefinedFields (
  FieldName VARCHAR(100) NOT NULL,
  FieldType VARCHAR(20) DEFAULT '' NOT NULL,
  FieldAction VARCHAR(20) DEFAULT '' NOT NULL,
  AutoComplete SMALLINT DEFAULT 0 NOT NULL,
  MultiLine SMALLINT DEFAULT 0 NOT NULL,
  OwnerId BIGINT NOT NULL,
  PRIMARY KEY (OwnerId, FieldName)
);

CREATE TABLE PredefinedSections (
  SectionName VARCHAR(100) NOT NULL,
  FieldName VARCHAR(100) NOT NULL,
  OrderNo INTEGER DEFAULT 0 NOT NULL,
  OwnerId BIGINT NOT NULL
);

CREATE TABLE Profiles (
  OwnerId BIGINT NOT NULL PRIMARY KEY,
  Windows BLOB SUB_TYPE TEXT DEFAULT '' NOT NULL,
  WindowsOptions BLOB SUB_TYPE TEXT DEFAULT '' NOT NULL
);

CREATE TABLE Surnames (
  Surname VARCHAR(100) NOT NULL
);

CREATE TABLE DeletionLog (
  ContactId BIGINT NOT NULL,
  DeletionTime TIMESTAMP NOT NULL,
  OwnerId BIGINT NOT NULL
);

CREATE TABLE FieldDeletionLog (
  OwnerId BIGINT NOT NULL,
  ContactId BIGINT NOT NULL,
  SectionName VARCHAR(100) NOT NULL,
  FieldName VARCHAR(100) NOT NULL,
  ChangeTime TIMESTAMP NOT NULL
);

CREATE INDEX IX_SECTIONFIELDS_SECTION ON SectionFields (SectionId);
CREATE INDEX IX_PEOPLE_INITIAL ON People (OwnerId, IsCompany, Initial);

SET TERM ^ ;

CREATE TRIGGER People_BI FOR People ACTIVE BEFORE INSERT AS
BEGIN
  IF (NEW.Id IS NULL) THEN NEW.Id = NEXT VALUE FOR GEN_PEOPLE_ID;
  NEW.CreateDate = CURRENT_TIMESTAMP;
  NEW.DateModified = CURRENT_TIMESTAMP;
END^

CREATE TRIGGER People_BU FOR People ACTIVE BEFORE UPDATE AS
BEGIN
  NEW.DateModified = CURRENT_TIMESTAMP;
END^

CREATE TRIGGER SectionFields_BIU FOR SectionFields ACTIVE BEFORE INSERT OR UPDATE AS
BEGIN
  IF (NEW.Id IS NULL) THEN NEW.Id = NEXT VALUE FOR GEN_FIELDS_ID;
  NEW.DateModified = CURRENT_TIMESTAMP;
END^

CREATE PROCEDURE INSERT_PERSON (OWNERID BIGINT, INITIAL VARCHAR(4), FULLNAME VARCHAR(250),
  SURNAME VARCHAR(100), GIVENNAME VARCHAR(100), MIDDLENAME VARCHAR(100), TITLE VARCHAR(100),
  MEMO BLOB SUB_TYPE TEXT)
RETURNS (ID BIGINT) AS
BEGIN
  ID = NEXT VALUE FOR GEN_PEOPLE_ID;
  INSERT INTO People (Id, OwnerId, Initial, IsCompany, FullName, Surname, GivenName, MidName, Title, Notes)
  VALUES (:ID, :OWNERID, :INITIAL, 0, :FULLNAME, COALESCE(:SURNAME, ''), COALESCE(:GIVENNAME, ''),
    COALESCE(:MIDDLENAME, ''), COALESCE(:TITLE, ''), COALESCE(:MEMO, ''));
END^

CREATE PROCEDURE UPDATE_PERSON (CONTACTID BIGINT, INITIAL VARCHAR(4), FULLNAME VARCHAR(250),
  SURNAME VARCHAR(100), GIVENNAME VARCHAR(100), MIDDLENAME VARCHAR(100), TITLE VARCHAR(100),
  NOTES BLOB SUB_TYPE TEXT) AS
BEGIN
  UPDATE People SET Initial = :INITIAL, FullName = :FULLNAME, Surname = COALESCE(:SURNAME, ''),
    GivenName = COALESCE(:GIVENNAME, ''), MidName = COALESCE(:MIDDLENAME, ''), Title = COALESCE(:TITLE, ''),
    Notes = COALESCE(:NOTES, '')
  WHERE Id = :CONTACTID;
END^

CREATE PROCEDURE INSERT_COMPANY (OWNERID BIGINT, INITIAL VARCHAR(4), FULLNAME VARCHAR(250),
  MEMO BLOB SUB_TYPE TEXT)
RETURNS (ID BIGINT) AS
BEGIN
  ID = NEXT VALUE FOR GEN_PEOPLE_ID;
  INSERT INTO People (Id, OwnerId, Initial, IsCompany, FullName, Notes)
  VALUES (:ID, :OWNERID, :INITIAL, 1, :FULLNAME, COALESCE(:MEMO, ''));
END^

CREATE PROCEDURE UPDATE_COMPANY (CONTACTID BIGINT, INITIAL VARCHAR(4), FULLNAME VARCHAR(250),
  NOTES BLOB SUB_TYPE TEXT) AS
BEGIN
  UPDATE People SET Initial = :INITIAL, FullName = :FULLNAME, Notes = COALESCE(:NOTES, '')
  WHERE Id = :CONTACTID;
END^

CREATE PROCEDURE INSERT_SECTION (CONTACTID BIGINT, SECTIONNAME VARCHAR(100), MEMO BLOB SUB_TYPE TEXT,
  ORDERNO INTEGER)
RETURNS (ID BIGINT) AS
BEGIN
  ID = NEXT VALUE FOR GEN_SECTIONS_ID;
  INSERT INTO Sections (Id, ContactId, Name, Notes, OrderNo)
  VALUES (:ID, :CONTACTID, :SECTIONNAME, COALESCE(:MEMO, ''), :ORDERNO);
  UPDATE People SET DateModified = CURRENT_TIMESTAMP WHERE Id = :CONTACTID;
END^

CREATE PROCEDURE UPDATE_SECTION (SECTIONID BIGINT, SECTIONNAME VARCHAR(100), NOTES BLOB SUB_TYPE TEXT,
  ORDERNO INTEGER) AS
BEGIN
  UPDATE Sections SET Name = :SECTIONNAME, Notes = COALESCE(:NOTES, ''), OrderNo = :ORDERNO
  WHERE Id = :SECTIONID;
END^

CREATE PROCEDURE INSERT_FIELD (CONTACTID BIGINT, SECTIONID BIGINT, FIELDNAME VARCHAR(100),
  FIELDVALUE VARCHAR(4000), ORDERNO INTEGER)
RETURNS (ID BIGINT) AS
BEGIN
  ID = NEXT VALUE FOR GEN_FIELDS_ID;
  INSERT INTO SectionFields (Id, ContactId, SectionId, FieldName, FieldValue, OrderNo)
  VALUES (:ID, :CONTACTID, :SECTIONID, :FIELDNAME, COALESCE(:FIELDVALUE, ''), :ORDERNO);
END^

CREATE PROCEDURE UPDATE_FIELD (FIELDID BIGINT, FIELDNAME VARCHAR(100), FIELDVALUE VARCHAR(4000),
  ORDERNO INTEGER) AS
BEGIN
  UPDATE SectionFields SET FieldName = :FIELDNAME, FieldValue = COALESCE(:FIELDVALUE, ''), OrderNo = :ORDERNO
  WHERE Id = :FIELDID;
END^

CREATE PROCEDURE DELETE_CONTACT (CONTACTID BIGINT) AS
BEGIN
  DELETE FROM SectionFields WHERE ContactId = :CONTACTID;
  DELETE FROM Sections WHERE ContactId = :CONTACTID;
  DELETE FROM PeopleCategory WHERE ContactId = :CONTACTID;
  DELETE FROM ContactsRelationships WHERE ContactId = :CONTACTID OR Other = :CONTACTID;
  DELETE FROM People WHERE Id = :CONTACTID;
END^

CREATE PROCEDURE INSERT_CATEGORY (OWNERID BIGINT, NAME VARCHAR(100), PARENTID BIGINT, ISCOMPANY SMALLINT,
  ORDERNO INTEGER)
RETURNS (ID BIGINT) AS
BEGIN
  ID = NEXT VALUE FOR GEN_CATEGORIES_ID;
  INSERT INTO Categories (Id, OwnerId, Name, ParentId, IsCompany, OrderNo)
  VALUES (:ID, :OWNERID, :NAME, :PARENTID, :ISCOMPANY, :ORDERNO);
END^

SET TERM ; ^

/* Default data: the field schema, with types and actions spelled as EnumCoverter.cs spells them,
   and the predefined sections that WindowsOptions names by default (Personal,Work and Company). */
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Email', 'email', 'email', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Web', 'url', 'web', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Phone', 'phone', 'phone', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Mobile', 'phone', 'phone', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Skype', 'skype', 'skype', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('File', '', 'file', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Photo', 'photo', 'image', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Address', 'address', 'map', 0, 1, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Street', 'street', 'map', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('City', 'city', 'map', 1, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Region', 'region', 'map', 1, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Zip', 'zip', 'map', 0, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Nation', 'nation', 'map', 1, 0, 1);
INSERT INTO PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) VALUES ('Birthday', 'bday', '', 0, 0, 1);

INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Email', 0, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Phone', 1, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Mobile', 2, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Skype', 3, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Street', 4, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'City', 5, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Region', 6, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Zip', 7, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Nation', 8, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Personal', 'Photo', 9, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Work', 'Email', 0, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Work', 'Phone', 1, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Work', 'Web', 2, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Work', 'Address', 3, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Email', 0, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Phone', 1, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Web', 2, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Street', 3, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'City', 4, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Region', 5, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Zip', 6, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'Nation', 7, 1);
INSERT INTO PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) VALUES ('Company', 'File', 8, 1);

COMMIT;
