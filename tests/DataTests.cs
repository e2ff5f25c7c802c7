using System.Linq;
using Pelridex.Contacts;
using Pelridex.Contacts.Database;
using Xunit;

namespace Contacts.Tests
{
    public class DataTests
    {
        IContactsStorage storage = ContactsData.Instance;

        public DataTests()
        {
            var unused = TestDatabase.Shared;
        }

        [Fact]
        public void NewPersonWithSectionsIsSavedAndReadBack()
        {
            Person person = storage.CreateNewPerson();
            person.FullName = "Ann Lee";
            person.Surname = "Lee";
            person.GivenName = "Ann";
            person.Sections[0].Fields[0].Value = "ann@example.com";

            var saved = (Person)storage.SaveContact(person);

            Assert.True(saved.Id > 0);
            var read = (Person)storage.GetContact(saved.Id);
            Assert.Equal("Lee", read.Surname);
            Assert.Equal(new[] { "Personal" }, read.Sections.Select(s => s.Name));
            Assert.Equal("ann@example.com", read.Sections[0].Fields.Single().Value);
        }
    }
}
