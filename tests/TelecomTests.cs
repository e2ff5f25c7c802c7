/*
 * Calls the telecom library's mail, phone, Skype and map helpers directly, without any window, and
 * checks the command lines their external programs record. The static constructor puts the desktop
 * folder first on PATH, and each instance sets CONTACTS_OUTBOX to a fresh folder. LastLine waits
 * for the newest line with a given prefix and returns it. Lines are never marked as read, so a
 * later check with the same prefix can see an older line unless its prefix is made narrower.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Pelridex.Common.Services;
using Pelridex.Common.Telecom;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// Mail, phone, Skype and map actions; the stand-ins record what they are handed in a fresh
    /// outbox per test.
    /// </summary>
    public class TelecomTests
    {
        readonly string outbox = Path.Combine(Path.GetTempPath(), "contacts-outbox-" + Guid.NewGuid().ToString("N"));

        static TelecomTests()
        {
            // URLs and mailto: go to the desktop's xdg-open; the one in desktop/ records them.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "desktop")
                + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public TelecomTests()
        {
            Environment.SetEnvironmentVariable("CONTACTS_OUTBOX", outbox);
        }

        string LastLine(string prefix)
        {
            // Thunderbird runs as a process of its own, so its line may come a little later.
            string file = Path.Combine(outbox, "outbox.log");
            // The condition is tested before each 50 ms sleep, for at most 100 waits.
            for (int i = 0; i < 100 && !(File.Exists(file) && File.ReadAllLines(file).Any(l => l.StartsWith(prefix))); i++)
                Thread.Sleep(50);
            // Throws if the file is still missing or no line matches when the wait ends.
            return File.ReadAllLines(file).Last(l => l.StartsWith(prefix));
        }

        [Fact]
        public void SendMailHandsRecipientsSubjectAndBodyToTheMailClient()
        {
            string[] to = { "Ann <ann@example.com>" }, cc = { "bob@example.com" }, bcc = { "cat@example.com" };

            new EmailClientFacade(EmailClientType.Default).SendMail(to, cc, bcc, "Hello", "See you\nAnn", null);
            // The body's newline is recorded as a backslash followed by n, and the null attachment
            // leaves attach= empty.
            Assert.Equal("mapi to=Ann <ann@example.com>; cc=bob@example.com; bcc=cat@example.com; subject=Hello; body=See you\\nAnn; attach=",
                LastLine("mapi "));

            new EmailClientFacade(EmailClientType.Outlook).SendMail(to, cc, bcc, "Hello", "See you", null);
            Assert.Equal("outlook display to=Ann <ann@example.com>; cc=bob@example.com; bcc=cat@example.com; subject=Hello; body=See you; attach=",
                LastLine("outlook "));

            // The facade finds Thunderbird through its open command in the registry.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\Mail\Mozilla Thunderbird\shell\open\command", "",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thunderbird"));
            Assert.True(new EmailClientFacade(EmailClientType.Thunderbird).SendMail(to, cc, bcc, "Hello", "See you", null));
            // The Thunderbird line carries only the recipients, not the subject or body.
            Assert.Equal("thunderbird -compose mailto:?to=Ann <ann@example.com>&cc=bob@example.com&bcc=cat@example.com", LastLine("thunderbird "));

            new EmailClientFacade(EmailClientType.Shell).SendMail(to, cc, bcc, "Hello", "See you", null);
            Assert.Equal("xdg-open mailto:Ann <ann@example.com>?cc=bob@example.com&bcc=cat@example.com", LastLine("xdg-open "));
            new EmailClientFacade(EmailClientType.Shell).SendMail(to, null, bcc, "Hello", "See you", null);
            // A null cc drops the cc part entirely. The prefix is extended with "?b" so that the
            // previous line, which has "?cc=", cannot match.
            Assert.Equal("xdg-open mailto:Ann <ann@example.com>?bcc=cat@example.com", LastLine("xdg-open mailto:Ann <ann@example.com>?b"));
        }

        [Fact]
        public void OutlookToCcAndBccHelpersAddToTheCurrentMail()
        {
            // The To and CC helpers take a name and an address and record them as Name<address>.
            // The BCC helper takes bare addresses.
            EmailClientFacade.AddOutlookEmailTo("Dan", "dan@example.com");
            EmailClientFacade.AddOutlookEmailCC("Eve", "eve@example.com");
            EmailClientFacade.AddOutlookEmailBCCForContacts(new[] { "fay@example.com" });

            // Reading the current mail shows it again, which records it as it is now.
            var unused = EmailClientFacade.CurrentOutlookMailItem;
            string mail = LastLine("outlook display ");
            Assert.Contains("Dan<dan@example.com>", Field(mail, "to"));
            Assert.Contains("Eve<eve@example.com>", Field(mail, "cc"));
            Assert.Contains("fay@example.com", Field(mail, "bcc"));
        }

        static string Field(string line, string name)
        {
            // Captures what follows "name=" up to the next semicolon, or an empty string if there
            // is none. Requiring the start of the line or a space before the name keeps "cc" from
            // matching inside "bcc". Example: "to" in "mapi to=x; cc=y" gives "x".
            return Regex.Match(line, "(^| )" + name + "=([^;]*)").Groups[2].Value;
        }

        [Fact]
        public void PhoneAndSkypeCallsAndChatsReachTheirHosts()
        {
            Phone.Dial("0298765432", "Ann Lee");
            Assert.Equal("tapi dial 0298765432 Ann Lee", LastLine("tapi "));

            // Call and Chat report success by returning true.
            Assert.True(SkypeCom.Instance.Call("+610298765432"));
            Assert.Equal("skype call +610298765432", LastLine("skype call"));
            Assert.True(SkypeCom.Instance.Chat("ann.lee"));
            Assert.Equal("skype chat ann.lee", LastLine("skype chat"));
        }

        [Fact]
        public void GoogleMapsConvertsAddressesAndOpensTheMapOfTheAddress()
        {
            // RoadTypes is a comma-separated list, and DefaultNation fills in the nation when an
            // address has none.
            var maps = new GoogleMaps { RoadTypes = "road,rd,street,st", DefaultNation = "Australia" };

            maps.Address = "Unit 3\r\n12 High St\r\nSpringfield NSW 2000";
            Assert.Equal(AddressType.IsMultiLine, maps.AddressType);
            // The CRLF-separated lines are joined with the given ", ".
            Assert.Equal("Unit 3, 12 High St, Springfield NSW 2000", maps.ConvertToSingleLine(AdrFieldOption.IgnoreOtherFields, ", "));

            maps.Address = "12 High St Springfield, NSW 2000";
            Assert.Equal(AddressType.IsSingleLine, maps.AddressType);
            // The expected split falls after "St", one of the listed road types, and at the comma.
            Assert.Equal("12 High St" + Environment.NewLine + "Springfield" + Environment.NewLine + "NSW 2000", maps.Angular);

            // Parts alone make a multi-line address; an empty nation takes the default for the map.
            maps.Address = "";
            maps.Street = "12 High St";
            maps.City = "Springfield";
            Assert.Equal(AddressType.IsMultiLine, maps.AddressType);
            Assert.Equal("12 High St" + Environment.NewLine + "Springfield", maps.ConvertToMultiLine(AdrFieldOption.IgnoreOtherFields));
            // With this base URL the opened link is predictable. Its query ends with the default
            // nation, Australia, because no nation was set.
            maps.GoogleBaseURL = "http://maps.example/?q=";
            maps.GetMap();
            Assert.Equal("xdg-open http://maps.example/?q=12%20High%20St%2C%20Springfield%2C%20Australia", LastLine("xdg-open "));
        }
    }
}
