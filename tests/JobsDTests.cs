/*
 * Drives the People window's Action button, its email launcher and its photo window, and checks
 * what each action hands to the external mail, phone, Skype and opener programs. Each test saves
 * people with named fields straight through storage, then opens one of them in the People window
 * through the form factory. It selects a field by focusing it, triggers an action, and reads the
 * result back from an outbox log that those programs append to. The static constructor puts the
 * desktop folder first on PATH once per class, and each instance points CONTACTS_OUTBOX at its own
 * folder. Dispose closes the windows and restores the two shared options that the tests overwrite.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Pelridex.Contacts;
using Pelridex.Contacts.Configuration;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// J23-J26: the People window's Action button, the Email Launcher and the Photo window; the
    /// stand-ins record what they are handed in a fresh outbox per test.
    /// </summary>
    public class JobsDTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder, so a test never reads lines left behind by another instance.
        /// Whichever program writes first creates it, or J26 creates it itself, and Dispose removes
        /// it.
        /// </summary>
        readonly string outbox = Path.Combine(Path.GetTempPath(), "contacts-outbox-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The options object is process-wide. The next two fields capture its emailer type and
        /// default file path at construction, so Dispose can put them back after a test changes
        /// them.
        /// </summary>
        readonly WindowsOptions options = WindowsOptions.Instance;
        readonly EmailerType emailerType = WindowsOptions.Instance.EmailerType;
        readonly string filePath = WindowsOptions.Instance.DefaultFilePath;
        /// <summary>
        /// Field initialisers run before the constructor body, so the database and the form factory
        /// exist before CONTACTS_OUTBOX is set.
        /// </summary>
        readonly FormFactory formFactory = Ui.StartOnNewDatabase("jobs-d");
        /// <summary>
        /// Set only by Open. Select, ActionButton and the control lookups all read it, so each test
        /// must call Open before using them.
        /// </summary>
        MainContactUC window;

        static JobsDTests()
        {
            // URLs, files and mailto: go to xdg-open; the one in desktop/ records them.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "desktop")
                + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public JobsDTests()
        {
            // xUnit builds a new instance for every test, so each test gets its own outbox.
            // Processes started later inherit this variable.
            Environment.SetEnvironmentVariable("CONTACTS_OUTBOX", outbox);
        }

        public void Dispose()
        {
            formFactory.Dispose();
            // Options go back to the values read when this instance was built, so the next test
            // starts from them.
            options.EmailerType = emailerType;
            options.DefaultFilePath = filePath;
            // The recursive delete also removes the images that J26 writes into the same folder.
            if (Directory.Exists(outbox))
                Directory.Delete(outbox, true);
        }

        /// <summary>
        /// Looked up again on every use, so it always belongs to the window that Open showed last.
        /// </summary>
        ToolStripDropDownButton ActionButton => Ui.Get<ToolStripDropDownButton>(window, "btnAction");

        /// <summary>
        /// namesAndValues must hold field names and values in alternating order, so its length must
        /// be even. fullName needs at least two space-separated words: for "Ann Lee", "Lee" is
        /// passed before "Ann". Id 0 marks a new person, and the id assigned by SaveContact is
        /// returned.
        /// </summary>
        static long Save(string fullName, params string[] namesAndValues)
        {
            var person = new Person(0, fullName, fullName.Split(' ')[1], fullName.Split(' ')[0], "", "", "");
            var section = new Section("Personal");
            for (int i = 0; i < namesAndValues.Length; i += 2)
                section.AddField(namesAndValues[i], namesAndValues[i + 1]);
            person.Sections.Add(section);
            return ((IContactsStorage)ContactsData.Instance).SaveContact(person).Id;
        }

        void Open(long id)
        {
            formFactory.ShowPersonWin(id);
            // The window is found under the name personWin, and its hosted MainContactUC becomes
            // the target of all later lookups.
            window = Ui.Get<AgileWin<MainContactUC>>(formFactory, "personWin").Context;
        }

        // Enters the field's value as a click would, and lets the posted selection run.
        Control Select(string fieldName)
        {
            // First throws if the shown person has no field with this name.
            FieldUC field = Ui.AllControls(window).OfType<FieldUC>().First(f => f.FieldName == fieldName);
            Control box = field.Controls.Find("valueTextBox", false)[0];
            box.Focus();
            // Pumps the message queue so that the selection posted by the focus change runs before
            // the caller continues.
            Application.DoEvents();
            return box;
        }

        /// <summary>
        /// The number of outbox lines that Sent has already consumed, so each call only sees lines
        /// written since its previous match. It starts at zero for every test because each test has
        /// a fresh instance.
        /// </summary>
        int linesRead;

        // The last new outbox line starting with prefix; xdg-open and Skype deliver a moment later.
        string Sent(string prefix)
        {
            string file = Path.Combine(outbox, "outbox.log");
            // Polls up to 100 times, 50 ms apart, which is about five seconds. The sleep sits in
            // the increment, so it runs only after a pass that found nothing.
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
            {
                string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
                // If several matching lines arrived, the newest one wins.
                string line = lines.Skip(linesRead).LastOrDefault(l => l.StartsWith(prefix));
                if (line != null)
                {
                    // The whole file is marked as read, not just the lines up to the match, so
                    // lines with other prefixes written in the same pass are hidden from later
                    // calls.
                    linesRead = lines.Length;
                    return line;
                }
            }
            // A null result makes the calling assertion fail.
            return null;
        }

        [Fact]
        public void J23_ActionButtonActsOnTheSelectedField()
        {
            options.EmailerType = EmailerType.Default;
            // The default file path is cleared; with it empty, the File field later resolves under
            // Files in the current directory.
            options.DefaultFilePath = null;
            Open(Save("Ann Lee", "Email", "ann@example.com", "Phone", "02 9876 5432", "Skype", "02 1234", "Web", "www.example.com",
                "File", "note.txt", "Street", "12 High St", "City", "Springfield"));

            // F9 as the first key after the start.
            Control box = Select("Email");
            // 0x100 is the Win32 WM_KEYDOWN message. Passing it to PreProcessMessage sends F9
            // through the path where shortcut keys are handled before the control sees them.
            Message keyDown = Message.Create(box.Handle, 0x100, (IntPtr)Keys.F9, IntPtr.Zero);
            box.PreProcessMessage(ref keyDown);
            // With the Default emailer, the name and address are joined as Name<address>, and
            // every other part is empty.
            Assert.Equal("mapi to=Ann Lee<ann@example.com>; cc=; bcc=; subject=; body=; attach=", Sent("mapi "));

            Select("Phone");
            // The handler fills the next dialog's only text box, and AnswerNextDialog then closes
            // that dialog with OK. Both must be registered before the menu click that opens the
            // dialog.
            Ui.OnDialogShown(() => Application.OpenForms.Cast<Form>().Last().Controls.OfType<TextBox>().Single().Text = "0011 61 2 9876 5432");
            Ui.AnswerNextDialog(DialogResult.OK);
            Ui.ClickMenu(ActionButton.DropDown, "Call after Modifying Number");
            // The number dialled is the edited text, not the stored "02 9876 5432".
            Assert.Equal("tapi dial 0011 61 2 9876 5432 Ann Lee", Sent("tapi "));

            // A number is dialled by Skype as its digits after the Skype prefix.
            Select("Skype");
            Ui.ClickMenu(ActionButton.DropDown, "Call");
            // Worked example: the stored "02 1234" loses its space and becomes "021234" after the
            // prefix.
            Assert.Equal("skype call " + options.SkypePhonePrefix + "021234", Sent("skype "));

            Select("Street");
            Ui.ClickMenu(ActionButton.DropDown, "Get Map");
            // Street and City are joined as "12 High St, Springfield" and percent-encoded, with
            // each space becoming %20 and the comma %2C.
            Assert.Contains("q=12%20High%20St%2C%20Springfield", Sent("xdg-open "));

            Select("Web");
            // Clicking the drop-down button itself, rather than one of its items, runs the
            // selected field's default action.
            ActionButton.PerformClick();
            Assert.Equal("xdg-open http://www.example.com", Sent("xdg-open "));

            // A bare file name is taken from the default folder.
            Select("File");
            ActionButton.PerformClick();
            Assert.Equal("xdg-open " + Path.Combine(Environment.CurrentDirectory, "Files", "note.txt"), Sent("xdg-open "));

            // Changing the emailer part-way through the test changes how the same Email field is
            // sent: it becomes a mailto: link through xdg-open, with empty cc and bcc.
            options.EmailerType = EmailerType.Shell;
            Select("Email");
            ActionButton.PerformClick();
            Assert.Equal("xdg-open mailto:Ann Lee<ann@example.com>?cc=&bcc=", Sent("xdg-open "));
        }

        [Fact]
        public void J24_EmailToSelectedContactsNamesThoseWithoutAnAddress()
        {
            options.EmailerType = EmailerType.Default;
            Save("Bob Ray", "Email", "bob@example.com");
            // Cy Nox has no Email field; only Ann's window is opened.
            Save("Cy Nox", "Phone", "111");
            Open(Save("Ann Lee", "Email", "ann@example.com"));
            string status = null;
            // Keeps the most recent status message raised by the window's action agent.
            Ui.Get<ActionAgent>(window, "actionAgent").StatusMessageOccurred += (sender, e) => status = e.Message;

            Select("Email");
            Ui.ClickMenu(Ui.Get<ContextMenuStrip>(window, "menuContactList"), "Select all");
            Ui.Get<Control>(window, "contactListUC").Focus();
            Application.DoEvents();
            Ui.ClickMenu(ActionButton.DropDown, "Create Email to Selected Contacts");

            // Only the two people with an address appear in To, comma-separated, with Ann first.
            Assert.Equal("mapi to=Ann Lee<ann@example.com>, Bob Ray<bob@example.com>; cc=; bcc=; subject=; body=; attach=", Sent("mapi "));
            Assert.Equal("The following contacts have no Email address: Cy Nox" + Environment.NewLine, status);
            Ui.ClickMenu(ActionButton.DropDown, "Copy Addresses to Clipboard");
            // The clipboard form separates addresses with a bare comma, unlike the ", " used on
            // the mapi line.
            Assert.Equal("Ann Lee<ann@example.com>,Bob Ray<bob@example.com>", Clipboard.GetText());

            // Outlook Express offers the Outlook items.
            options.EmailerType = EmailerType.OutlookExpress;
            Select("Email");
            // The same focus-and-pump order as before is repeated after the emailer type changes.
            Ui.Get<Control>(window, "contactListUC").Focus();
            Application.DoEvents();
            Ui.ClickMenu(ActionButton.DropDown, "Create Email to Selected Contacts");
            // Only the start of the line is checked, up to Ann's address.
            Assert.StartsWith("outlook display to=Ann Lee<ann@example.com>", Sent("outlook "));
        }

        [Fact]
        public void J25_EmailLauncherCollectsAddressesAndLaunchesAMail()
        {
            options.EmailerType = EmailerType.EmailLauncher;
            Open(Save("Ann Lee", "Email", "ann@example.com"));

            Select("Email");
            // The launcher window is looked up only after these clicks, so choosing To: and BCC:
            // is what opens it.
            Ui.ClickMenu(ActionButton.DropDown, "To:");
            Ui.ClickMenu(ActionButton.DropDown, "BCC:");
            Form launcher = Ui.Get<AgileWin<EmailLauncherUC>>(formFactory, "emailLauncherWin").Form;
            // Throws unless exactly one button in the launcher carries the given text.
            Func<string, Button> button = text => Ui.AllControls(launcher).OfType<Button>().Single(b => b.Text == text);

            button("Default Emailer").PerformClick();
            // The launcher sends plain addresses without names, unlike the Action button.
            Assert.Equal("mapi to=ann@example.com; cc=; bcc=ann@example.com; subject=; body=; attach=", Sent("mapi "));
            button("Clear").PerformClick();
            Assert.All(Ui.AllControls(launcher).OfType<TextBox>(), box => Assert.Equal("", box.Text));
            button("Close").PerformClick();
            // After Close, the factory no longer holds an emailLauncherWin.
            Assert.Null(Ui.Get<AgileWin<EmailLauncherUC>>(formFactory, "emailLauncherWin"));
        }

        [Fact]
        public void J26_PhotoWindowFollowsTheShownContact()
        {
            // Created here because the images are written before any external program could create
            // the folder.
            Directory.CreateDirectory(outbox);
            string red = Path.Combine(outbox, "red.png"), blue = Path.Combine(outbox, "blue.png");
            // Each image is an 8 by 8 bitmap filled with one colour, so sampling the middle pixel
            // is enough to tell them apart.
            foreach (var file in new[] { Tuple.Create(red, Color.Red), Tuple.Create(blue, Color.Blue) })
                using (var bitmap = new Bitmap(8, 8))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(file.Item2);
                    bitmap.Save(file.Item1);
                }
            // Bob is saved with the blue photo but not opened yet.
            long bob = Save("Bob Ray", "Photo", blue);
            Open(Save("Ann Lee", "Photo", red));
            Ui.Get<ToolStripMenuItem>(window, "menuItemPhoto").PerformClick();
            Form photos = Ui.Get<AgileWin<PhotoUC>>(formFactory, "photoWin").Form;
            // Casts the PictureBox image to Bitmap and reads the ARGB value of pixel (4, 4).
            Func<int> shown = () => ((Bitmap)Ui.AllControls(photos).OfType<PictureBox>().Single().Image).GetPixel(4, 4).ToArgb();
            Assert.Equal(Color.Red.ToArgb(), shown());

            // Only the People window is moved to Bob; the photo window is not touched, yet its
            // picture must change.
            formFactory.ShowPersonWin(bob);
            Assert.Equal(Color.Blue.ToArgb(), shown());
        }
    }
}
