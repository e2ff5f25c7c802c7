using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Pelridex.Common.Database;
using Pelridex.Contacts;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.Xml;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// The data jobs through the data classes as the program joins them, on the shared test
    /// database. Names are made unique per test, since the database is shared.
    /// </summary>
    public class DataTests
    {
        IContactsStorage storage = ContactsData.Instance;
        IContactsSearch search = ContactsSearchData.Instance;
        INavigationData navigation = NavigationData.Instance;
        ICategoryData categories = CategoryDataSource.Instance;
        ISettingsData settings = SettingsData.Instance;
        string connectionString = TestDatabase.Shared;

        static string Unique(string name)
        {
            return name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        Person SavePerson(string fullName, params string[] fieldValues)
        {
            Person person = storage.CreateNewPerson();
            person.FullName = fullName;
            for (int i = 0; i < fieldValues.Length; i++)
                person.Sections[0].Fields[i].Value = fieldValues[i];
            return (Person)storage.SaveContact(person);
        }

        int Count(string sql)
        {
            using (var dataAccess = new FirebirdDataAccess())
            {
                dataAccess.ConnectionString = connectionString;
                using (var reader = dataAccess.ReadQuery(sql))
                {
                    reader.Read();
                    return Convert.ToInt32(reader.GetInt64(0));
                }
            }
        }

        [Fact]
        public void NewPersonWithSectionsIsSavedAndReadBack()
        {
            Person person = storage.CreateNewPerson();
            person.FullName = Unique("Ann Lee");
            person.Surname = "Lee";
            person.GivenName = "Ann";
            person.Sections[0].Fields[0].Value = "ann@example.com";
            person.Sections[1].Memo = "office";

            var read = (Person)storage.GetContact(storage.SaveContact(person).Id);

            Assert.Equal("Lee", read.Surname);
            Assert.Equal(new[] { "Personal", "Work" }, read.Sections.Select(s => s.Name));
            Assert.Equal("ann@example.com", read.Sections[0].Fields.Single().Value);
            Assert.Equal("office", read.Sections[1].Memo);
            Assert.Empty(read.Sections[1].Fields);
        }

        [Fact]
        public void UpdateAndDeletionWriteTheSyncLogs()
        {
            var saved = SavePerson(Unique("Bob Stone"), "bob@example.com", "0212345678");
            saved.FullName = saved.FullName + " Jr";
            saved.Sections[0].Fields[0].Value = "bob@example.org";
            saved.Sections[0].Fields[1].Value = string.Empty;

            var updated = storage.SaveContact(saved);

            Assert.Equal(saved.Id, updated.Id);
            Assert.Equal("bob@example.org", updated.Sections[0].Fields.Single().Value);
            Assert.Equal(1, Count("select count(*) from FieldDeletionLog where FieldName='Phone' and ContactId=" + saved.Id));

            Assert.True(storage.DeleteContact(saved.Id));
            Assert.Null(storage.GetContact(saved.Id));
            Assert.Equal(1, Count("select count(*) from DeletionLog where ContactId=" + saved.Id));
            Assert.Equal(0, Count("select count(*) from FieldDeletionLog where ContactId=" + saved.Id));
        }

        [Fact]
        public void DeletionIsLoggedForTheOwnerOfTheContact()
        {
            ContactsData.Instance.Init(connectionString, 2);
            try
            {
                var saved = SavePerson(Unique("Owen Two"));
                Assert.True(storage.DeleteContact(saved.Id));
                Assert.Equal(1, Count("select count(*) from DeletionLog where OwnerId=2 and ContactId=" + saved.Id));
            }
            finally
            {
                TestDatabase.Use(connectionString);
            }
        }

        [Fact]
        public void ContactStoredAsTheOtherTypeIsUpdated()
        {
            Company company = storage.CreateNewCompany();
            company.FullName = Unique("Moss");
            company = (Company)storage.SaveContact(company);
            storage.SaveContact(new Person(company.Id, company.FullName + " Ltd", "Moss", "", "", "", ""));
            Assert.Equal(company.FullName + " Ltd", storage.GetContact(company.Id).FullName);

            var person = SavePerson(Unique("Ned Moss"));
            storage.SaveContact(new Company(person.Id, person.FullName + " Jr", ""));
            Assert.Equal(person.FullName + " Jr", storage.GetContact(person.Id).FullName);
        }

        [Fact]
        public void EqualContactsSectionsAndRelationshipsHashAlike()
        {
            Person a = new Person(1, "Ann Lee", "Lee", "Ann", "", "", ""), b = new Person(2, "Ann Lee", "Lee", "Ann", "", "", "");
            a.Sections.Add(new Section("Home"));
            b.Sections.Add(new Section("Home"));
            Assert.Single(new[] { a, b }.Distinct(ContactComparer.Default));
            Assert.Single(new[] { a.Sections[0], b.Sections[0] }.Distinct(new SectionComparer()));
            Assert.Single(new[] { new Relationship(5, "Acme", "Owner"), new Relationship(5, "Acme Ltd", "Owner") }.Distinct());
        }

        [Fact]
        public void CompanyLinkedToPeopleShowsTheRelationshipBothWays()
        {
            Company company = storage.CreateNewCompany();
            company.FullName = Unique("Acme");
            company = (Company)storage.SaveContact(company);
            var person = SavePerson(Unique("Carl Moss"));
            person.Companies.Add(new Relationship(company.Id, company.FullName, "Employee"));
            storage.SaveContact(person);

            var readPerson = storage.GetContact(person.Id);
            var readCompany = storage.GetContact(company.Id);

            Assert.Equal("Employee", readPerson.Companies.Single().RelationshipTags);
            Assert.Equal(person.Id, readCompany.Associated.Single().Id);
            Assert.True(readCompany.Associated.Single().Reverted);
        }

        [Fact]
        public void SearchesFindPeopleAndCompaniesApart()
        {
            TestDatabase.Use(TestDatabase.Create("search"));
            try
            {
                var zoe = SavePerson("Zoe Quill", "zoe@example.com");
                var zed = SavePerson("zed Quarry", "zed@example.com");
                Company company = storage.CreateNewCompany();
                company.FullName = "Zenith Quarry";
                company = (Company)storage.SaveContact(company);
                long friends = categories.AddCategory("Friends", 0, 0, false);
                long school = categories.AddCategory("School", 1, 0, false);
                storage.UpdateCategoriesOfContact(zoe.Id, new List<long> { friends });
                storage.UpdateCategoriesOfContact(zed.Id, new List<long> { friends, school });

                Assert.Equal(new[] { zed.Id, zoe.Id }, search.SearchPeopleByInitial("z").Select(i => i.Id).OrderByDescending(i => i));
                Assert.Equal(new[] { "zed Quarry" }, search.SearchPeopleByName("quarry").Select(i => i.Name));
                Assert.Equal(new[] { "Zenith Quarry" }, search.SearchCompaniesByName("quarry").Select(i => i.Name));
                Assert.Equal(new[] { company.Id }, search.SearchAllCompanies().Select(i => i.Id));
                Assert.Equal(new[] { "zed Quarry" }, search.SearchByCategory(school).Select(i => i.Name));
                Assert.Equal(2, search.SearchByCategories(new List<long> { friends, school }).Count);
                Assert.Equal(new[] { "Z" }, navigation.GetContactsInitials(false));
                Assert.Equal(new[] { "zoe@example.com" }, search.SearchEmailAddressesOfContacts(new List<long> { zoe.Id }).Select(e => e.EmailAddress));
            }
            finally
            {
                TestDatabase.Use(connectionString);
            }
        }

        [Fact]
        public void CategoryPathsAreAddedSharedAndMerged()
        {
            string root = Unique("Clubs");
            var ids = categories.AddCategories(new[] { root + "/Chess/Juniors", root + "/Tennis" }, false, navigation);
            var representation = new CategoryRepresentation(navigation);
            representation.Init();
            Assert.Equal(root + "/Chess/Juniors", representation.GetCategoryPathOfPerson(ids[root + "/Chess/Juniors"]));
            Assert.Equal(ids[root], categories.AddCategories(new[] { root.ToUpper() }, false, navigation)[root]);

            var a = SavePerson(Unique("Dora Fitch"));
            var b = SavePerson(Unique("Eli Fitch"));
            storage.UpdateCategoriesOfContact(a.Id, new List<long> { ids[root], ids[root + "/Tennis"] });
            navigation.MergeCategoriesOfContact(b.Id, new List<long> { ids[root] });
            navigation.MergeCategoriesOfContact(b.Id, new List<long> { ids[root] });
            IList<long> full, partly;
            navigation.GetCategoriesOfContacts(new List<long> { a.Id, b.Id }, out full, out partly);

            Assert.Equal(new[] { ids[root] }, full);
            Assert.Equal(new[] { ids[root + "/Tennis"] }, partly);
        }

        [Fact]
        public void FieldSchemaAndPredefinedSectionsAreKept()
        {
            string field = Unique("Fax");
            settings.AddFieldSchema(field, new FieldProperties(FieldType.Phone, FieldActionType.Phone, false, false));
            settings.UpdateFieldSchema(field, new FieldProperties(FieldType.Num, FieldActionType.NoneAsLast, true, true));
            var schema = settings.GetPropertiesOfFields()[field];
            Assert.Equal(FieldType.Num, schema.FieldType);
            Assert.Equal(FieldActionType.NoneAsLast, schema.FieldAction);
            Assert.True(schema.AutoComplete && schema.MultiLine);
            settings.DeleteFieldSchema(field);
            Assert.DoesNotContain(field, settings.GetPredefinedFieldNames().Cast<string>());

            string section = Unique("Club");
            settings.SavePredefinedSection(string.Empty, section, new StringCollection { "Email", "Phone" });
            settings.SavePredefinedSection(section, section + "s", new StringCollection { "Web" });
            Assert.DoesNotContain(section, settings.GetPredefinedSectionNames().Cast<string>());
            Assert.Equal(new[] { "Web" }, settings.GetFieldsOfPredefinedSection(section + "s").Cast<string>());
            settings.DeletePredefinedSection(section + "s");
            Assert.Empty(settings.GetFieldsOfPredefinedSection(section + "s"));
        }

        [Fact]
        public void ProfilesKeepWindowSettingsAndOptions()
        {
            TestDatabase.Use(TestDatabase.Create("profiles"));
            try
            {
                settings.UpdateWindowsOptions("<WindowsOptions />");
                Assert.Equal(string.Empty, settings.GetWindowsSettings());
                Assert.True(settings.UpdateWindowsSettings("<WindowsLayoutsSettings>1</WindowsLayoutsSettings>"));
                Assert.True(settings.UpdateWindowsSettings("<WindowsLayoutsSettings>2</WindowsLayoutsSettings>"));
                Assert.Equal("<WindowsLayoutsSettings>2</WindowsLayoutsSettings>", settings.GetWindowsSettings());
                Assert.Equal("<WindowsOptions />", settings.GetWindowsOptions());
            }
            finally
            {
                TestDatabase.Use(connectionString);
            }
        }

        [Fact]
        public void RelationshipNamesAreSplit()
        {
            var company = SavePerson(Unique("Gil Hart"));
            var person = SavePerson(Unique("Hal Hart"));
            person.Contacts.Add(new Relationship(company.Id, company.FullName, "Brother, Partner-" + company.Id));
            storage.SaveContact(person);

            var names = settings.GetRelationshipNames().Cast<string>().ToList();

            Assert.Contains("Brother", names);
            Assert.Contains("Partner-" + company.Id, names);
        }

        [Fact]
        public void ImporterReadsContactsLinksAndCategoriesOfAFile()
        {
            string person = Unique("Ivy Nash"), company = Unique("Nash Works");
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<OpenContacts><Contacts>" +
                "<Contact Name='" + person + "' Surname='Nash' GivenName='Ivy' MidName='' Title='Dr' IsCompany='0'>" +
                "<Sections><Section Name='Home'><Fields><Field Name='Email' Value='ivy@example.com'/></Fields></Section></Sections>" +
                "<Companies><Company Name='" + company + "' Relat='Owner'/></Companies>" +
                "<Categories><Category Name='Imported/People'/></Categories></Contact>" +
                "<Contact Name='" + company + "' IsCompany='1'><Categories><Category Name='Imported/Firms'/></Categories></Contact>" +
                "</Contacts></OpenContacts>");
            var importer = new Importer(storage, categories, navigation);
            var imported = new List<ContactListItem>();
            importer.ImportPeopleFinished += (s, e) => imported.AddRange(e.ImportedContacts);
            importer.ImportCompaniesFinished += (s, e) => imported.AddRange(e.ImportedContacts);

            importer.ImportFromXml(file);

            Assert.Equal(new[] { person, company }, imported.Select(i => i.Name));
            var ivy = storage.GetContact(imported[0].Id);
            Assert.Equal("ivy@example.com", ivy.Sections.Single().Fields.Single().Value);
            Assert.Equal("Owner", ivy.Companies.Single().RelationshipTags);
            var representation = new CategoryRepresentation(navigation);
            representation.Init();
            Assert.Equal("Imported/People", representation.GetCategoryPathOfPerson(navigation.GetCategoriesOfContact(ivy.Id).Single()));
            Assert.Equal("Imported/Firms", representation.GetCategoryPathOfCompany(navigation.GetCategoriesOfContact(imported[1].Id).Single()));
            Assert.Empty(importer.ErrorMessages);
        }

        [Fact]
        public void ChangeLogAfterAnAnchorIsAppliedToASecondDatabase()
        {
            string source = TestDatabase.Create("changes");
            TestDatabase.Use(source);
            try
            {
                var old = SavePerson("Old Entry");
                var anchor = DateTime.Now.AddSeconds(1);
                System.Threading.Thread.Sleep(2500);
                var person = SavePerson("Kim Page", "kim@example.com");
                var builder = new ChangeLogXmlBuilder();
                builder.Init(source, 1);
                old.FullName = "Old Entry Renamed";
                storage.SaveContact(old);
                XElement log = builder.GenerateXml(anchor);
                Assert.Equal(new[] { old.Id, person.Id }, log.Descendants("C").Select(c => (long)c.Attribute("ID")).OrderBy(id => id));

                TestDatabase.Use(TestDatabase.Create("changelog"));
                var apply = new ChangeLogXmlToDb(storage);
                apply.Proceed(log);

                Assert.Equal(new[] { "Kim Page" }, apply.NamesOfAddedContacts);
                var copy = storage.GetContact(apply.IdMap.Single(p => p.Key == person.Id).Value);
                Assert.Equal("kim@example.com", copy.Sections.Single().Fields.Single().Value);
            }
            finally
            {
                TestDatabase.Use(connectionString);
            }
        }

        [Theory]
        [InlineData("Anna Maria Smith", "Smith", "Anna", "Maria")]
        [InlineData("欧阳修文", "欧阳", "修文", "")]
        [InlineData("佐々木健太", "佐々木", "健太", "")]
        public void NamesAreAnalysed(string fullName, string surname, string givenName, string additionalName)
        {
            var analysis = new PersonNameAnalysis();
            Assert.True(analysis.AnalyzeName(fullName));
            Assert.Equal(surname, analysis.Surname);
            Assert.Equal(givenName, analysis.GivenName);
            Assert.Equal(additionalName, analysis.AdditionalName);
        }

        [Fact]
        public void RussianAndYiNamesKeepNoPartOfThePreviousName()
        {
            var analysis = new PersonNameAnalysis();
            Func<string, string[]> parts = name =>
            {
                analysis.AnalyzeName(name);
                return new[] { analysis.Surname, analysis.GivenName, analysis.AdditionalName };
            };
            Assert.Equal(new[] { "Сидоров", "Иван", "Петрович" }, parts("Иван Петрович Сидоров"));
            Assert.Equal(new[] { "Петрова", "Анна", "" }, parts("Анна Петрова"));
            Assert.Equal(new[] { "Смит", "Анна", "" }, parts("Анна Смит"));
            Assert.Equal(new[] { "", "", "" }, parts("\uA000\uA001"));
        }

        [Fact]
        public void EmptyNameIsRefused()
        {
            Person person = storage.CreateNewPerson();
            var ex = Assert.Throws<SavingContactException>(() => storage.SaveContact(person));
            Assert.Equal(ReasonOfFailingSavingContact.ContactNameEmpty, ex.Reason);
        }

        [Fact]
        public void DuplicatedSectionNameIsRefused()
        {
            var person = SavePerson(Unique("Lou Reed"), "lou@example.com");
            var section = new Section("Personal");
            section.AddField("Email", "lou@example.org");
            person.Sections.Add(section);

            var ex = Assert.Throws<SavingContactException>(() => storage.SaveContact(person));

            Assert.Equal(ReasonOfFailingSavingContact.DuplicatedSection, ex.Reason);
            Assert.Single(storage.GetContact(person.Id).Sections);
        }

        [Fact]
        public void InvalidXmlIsRefusedByTheImporter()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<OpenContacts><Contacts>");
            var importer = new Importer(storage, categories, navigation);
            Assert.Throws<FriendlyException>(() => importer.ImportFromXml(file));
        }
    }
}
