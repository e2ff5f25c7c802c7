/*
 * Builds and runs the actions of one shared toolbar drop-down button, depending on the kind of
 * field the user has selected. Child controls raise events that reach HandleActionEvent or
 * HandleAddress, and the host calls CreateEmailMenuForSelectedContacts to rebuild the same
 * button's menu. Each rebuild clears the old items and adds new ones wired to email, phone, Skype,
 * web, file or map handlers. When a menu is built, its first item takes F9. The shared
 * singleAction flag decides whether a plain click on the button acts at once or only opens the
 * menu. Addresses for selected contacts come from the host through NeedEmailAddresses, and errors
 * and status text go back out through events.
 */
using Pelridex.Common.Services;
using Pelridex.Common.Telecom;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
    /// <summary>
    /// To be hosted and fired by event from child controls.
    /// </summary>
    public class ActionAgent
    {
        /// <summary>
        /// Options are read from these settings at each use and not copied, so a change in
        /// WindowsOptions shows up on the next menu build or click.
        /// </summary>
        OCServerSettings settings;
        /// <summary>
        /// Opens the email launcher window and adds addresses to it, in the EmailLauncher branches.
        /// </summary>
        FormFactory formFactory;

        public ActionAgent(OCServerSettings settings, FormFactory formFactory)
        {
            this.settings = settings;
            this.formFactory = formFactory;
        }

        /// <summary>
        /// Must be set before any other member runs, because nearly every method goes through
        /// Button.
        /// </summary>
        ToolStripDropDownButton theButton;
        /// <summary>
        /// The button shared by the controls.
        /// </summary>
        public ToolStripDropDownButton Button
        {
            // The click handler is attached here, so a click only runs an action once the button
            // has been assigned through this property.
            set
            {
                theButton = value;
                theButton.Click +=HandleActionButtonClick;
            }
            get
            {
                return theButton;
            }
        }

        /// <summary>
        /// True when the button shows only its image. Setting it to false switches to text only.
        /// The menu builders set an image or a caption depending on this value.
        /// </summary>
        public bool IconButton
        {
            get
            {
                return theButton.DisplayStyle == ToolStripItemDisplayStyle.Image;
            }
            set
            {
                theButton.DisplayStyle = value ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
            }
        }

        /// <summary>
        /// To be fired as ActionDataReady.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        internal void HandleActionEvent(object sender, FieldActionEventArgs e)
        {
            // The event's value and action type are stored for the menu item handlers and
            // HandleActionButtonClick, which run later. Resetting the flag forces
            // CreateEmailMenuForSelectedContacts to rebuild, because this method replaces its
            // menu.
            actionData = e.FieldValue;
            currentActionType = e.FieldAction;
            emailMenuForContactsIsCreated = false;
            ClearButtonDropdown();

            // Every branch builds the menu in one of two ways. AddSingleAction makes a plain click
            // act at once, and AddFirstButtonMenuItem makes a click open the menu. A branch that
            // builds nothing, such as NoneAsLast or the default case, leaves singleAction as the
            // previous build set it.
            switch (currentActionType)
            {
                case FieldActionType.Email:
                    {
                        Button.Text = "Email";
                        Button.ToolTipText = actionData;

                        switch (settings.WindowsOptions.EmailerType)
                        {
                            case EmailerType.Default:
                            case EmailerType.MSOutlook:
                            case EmailerType.OutlookExpress:
                                // OutlookExpress always gets the Outlook menu with To/CC/BCC
                                // items. MSOutlook gets it only when the registry names Outlook as
                                // the default mail client. Default, and MSOutlook without that
                                // registry entry, fall through to a single click action.
                                if (settings.WindowsOptions.EmailerType == EmailerType.OutlookExpress ||
                                    (settings.WindowsOptions.EmailerType == EmailerType.MSOutlook && IsOutlookDefault()))
                                {
                                    if (IconButton)
                                    {
                                        Button.Image = Resources.Outlook.ToBitmap();
                                    }
                                    AddFirstButtonMenuItem("Create Email", (o, ee) =>
                                    {
                                        CreateEmail(actionData);
                                    });
                                    Button.DropDownItems.Add("To:", null, (o, ee) =>
                                    {
                                        EmailClientFacade.AddOutlookEmailTo(currentContactName, actionData);
                                    });
                                    Button.DropDownItems.Add("CC:", null, (o, ee) => {
                                        EmailClientFacade.AddOutlookEmailCC(currentContactName, actionData);
                                    });
                                    Button.DropDownItems.Add("BCC:", null, (o, ee) =>
                                    {
                                        EmailClientFacade.AddOutlookEmailBCC(currentContactName, actionData);
                                    });
                                }
                                else
                                {
                                    // The image stays null in text mode, and AddSingleAction then
                                    // sets the caption instead.
                                    Image defaultImage = null;
                                    if (IconButton)
                                    {
                                        if (IsThunderbirdDefault())
                                        {
                                            defaultImage = Resources.Thunderbird.ToBitmap();
                                        }
                                        else if (IsOutlookExpressDefault())
                                        {
                                            defaultImage = Resources.OutlookExpress.ToBitmap();
                                        }
                                        else
                                        {
                                            defaultImage = Resources.email.ToBitmap();
                                        }
                                    }

                                    // This makes the button act on a click, and
                                    // HandleActionButtonClick then calls CreateEmail for the
                                    // Default and MSOutlook emailer types.
                                    AddSingleAction("Email", actionData, defaultImage);
                                }
                                break;
                            case EmailerType.EmailLauncher:
                                {
                                    if (IconButton)
                                    {
                                        Button.Image = Resources.EmailLauncher.ToBitmap();
                                    }

                                    // These handlers capture the field and read actionData only
                                    // when clicked, so they use the address stored by the latest
                                    // HandleActionEvent.
                                    AddFirstButtonMenuItem("To:", (o, ee) =>
                                    {
                                        formFactory.EmailerLauncherAddTo(actionData);
                                    });
                                    Button.DropDownItems.Add("CC:", null, (o, ee) =>
                                    {
                                        formFactory.EmailerLauncherAddCC(actionData);
                                    });
                                    Button.DropDownItems.Add("BCC:", null, (o, ee) =>
                                    {
                                        formFactory.EmailerLauncherAddBcc(actionData);
                                    });
                                    Button.DropDownItems.Add("Emailer Launcher", null, (o, ee) =>
                                    {
                                        formFactory.ShowEmailLauncher();
                                    });
                                }
                                break;
                            case EmailerType.Shell:
                                // Shell mail is a single action too: a click runs CreateEmail
                                // through HandleActionButtonClick's Shell case.
                                AddSingleAction("Email", actionData, Resources.ShellMail.ToBitmap());
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case FieldActionType.Web:
                    {
                        AddSingleAction("Web", actionData, Resources.WWW.ToBitmap());
                    }
                    break;
                case FieldActionType.File:
                    {
                        AddSingleAction("File", actionData, Resources.File.ToBitmap());
                    }
                    break;
                case FieldActionType.Image:
                    {
                        AddSingleAction("Photo", actionData, Resources.Picture.ToBitmap());
                    }
                    break;
                case FieldActionType.Phone:
                    {
                        // Phone and Skype set the caption only in text mode, so the "Email" text
                        // set earlier by an email field is not left behind.
                        if (IconButton)
                        {
                            Button.Image = Resources.Phone.ToBitmap();
                        }
                        else
                        {
                            Button.Text = "Phone";
                        }
                        Button.ToolTipText = actionData;

                        AddFirstButtonMenuItem("Call", (o, args) =>
                        {
                            Phone.Dial(actionData, currentContactName);
                        });
                        Button.DropDownItems.Add("Call after Modifying Number", null, (o, args) =>
                        {
                            // The dialog starts from the configured prefix and the stored number.
                            // An empty or null result dials nothing.
                            string number = PhonePrefixDialog.GetPhoneNumber(settings.WindowsOptions.PhonePrefix, actionData);
                            if (!string.IsNullOrEmpty(number))
                            {
                                Phone.Dial(number, currentContactName);
                            }

                        });
                    }
                    break;
                case FieldActionType.Skype:
                    {
                        if (IconButton)
                        {
                            Button.Image = Resources.Skype.ToBitmap();

                        }
                        else
                        {
                            Button.Text = "Skype";
                        }
                        Button.ToolTipText = actionData;

                        // The Skype handlers read actionData when clicked, not when the menu is
                        // built.
                        AddFirstButtonMenuItem("Call", HandleSkypeCallClick);
                        Button.DropDownItems.Add("Chat", null, HandleSkypeChatClick);
                    }
                    break;
                case FieldActionType.Map:
                {
                    if (IconButton)
                    {
                        Button.Image = Resources.Map.ToBitmap();
                    }
                    else
                    {
                        Button.Text = "Map";
                    }
                    Button.ToolTipText = MapServices.Hint;  //Do not pass actionData as it is only used for telling the hint I delegate for fields. 

                    AddFirstButtonMenuItem("Get Map", HandleMapClick);

                    // Extra conversion items depend on the address shape reported by the map
                    // service. Other address types get only "Get Map".
                    if (MapServices.AddressType == AddressType.IsSingleLine)
                    {
                        Button.DropDownItems.Add("Convert to Angular", null, HandleConvertToAngular);
                    }
                    else if (MapServices.AddressType == AddressType.IsMultiLine)
                    {
                        Button.DropDownItems.Add("Copy Multi-line Address to Clipboard", null, HandleCopyMultilineAddressToClipboard);
                        Button.DropDownItems.Add("Convert Multi-line Address to Single Line", null, HandleConvertMultilineAddressToSingleLine);
                    }
                    break;
                }
                case FieldActionType.NoneAsLast:
                    {
                        if (IconButton)
                        {
                            Button.Image = null;
                        }
                        else
                        {
                            Button.Text = "Action";
                        }
                        Button.ToolTipText = "";
                        // With no items and no arrow, the button shows a neutral state for a field
                        // that has no action.
                        Button.ShowDropDownArrow = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set once the selected-contacts menu is built, so repeated calls reuse it.
        /// HandleActionEvent clears it because it overwrites the shared menu.
        /// </summary>
        bool emailMenuForContactsIsCreated;
        /// <summary>
        /// Create the email drowdown menu for selected contacts. If current EmailerType is EmailLauncher, then the dropdown menu is not cleared, as I want the assistive tool remain.
        /// </summary>
        internal void CreateEmailMenuForSelectedContacts()
        {
            // Returning early keeps the current menu and its handlers unchanged until a field
            // action replaces it.
            if (emailMenuForContactsIsCreated) return;

            ClearButtonDropdown();
            Button.Text = "Email";
            Button.ToolTipText = "Email functions for selected contacts";

            // Every branch uses AddFirstButtonMenuItem, so singleAction becomes false and a plain
            // click only opens the menu. The email actions here always go to the contacts supplied
            // through NeedEmailAddresses, not to actionData.
            switch (settings.WindowsOptions.EmailerType)
            {
                case EmailerType.Default:
                case EmailerType.MSOutlook:
                case EmailerType.OutlookExpress:
                    if (settings.WindowsOptions.EmailerType == EmailerType.OutlookExpress ||
                        (settings.WindowsOptions.EmailerType == EmailerType.MSOutlook && IsOutlookDefault()))
                    {
                        if (IconButton)
                        {
                            Button.Image = Resources.Outlook.ToBitmap();
                        }
                        AddFirstButtonMenuItem("Create Email to Selected Contacts", HandleEmailClick);
                        Button.DropDownItems.Add("To: (Selected)", null, HandleOutlookToClick);
                        Button.DropDownItems.Add("CC: (Selected)", null, HandleOutlookCCClick);
                        Button.DropDownItems.Add("BCC: (Selected)", null, HandleOutlookBCCClick);
                    }
                    else
                    {
                        // The image is chosen from the registry's default mail client in the same
                        // order as the single-field menu: Thunderbird, then Outlook Express, then
                        // a generic icon.
                        Image defaultImage = null;
                        if (IconButton)
                        {
                            if (IsThunderbirdDefault())
                            {
                                defaultImage = Resources.Thunderbird.ToBitmap();
                            }
                            else if (IsOutlookExpressDefault())
                            {
                                defaultImage = Resources.OutlookExpress.ToBitmap();
                            }
                            else
                            {
                                defaultImage = Resources.email.ToBitmap();
                            }
                        }

                        if (IconButton)
                        {
                            Button.Image = defaultImage;
                        }
                        AddFirstButtonMenuItem("Create Email to Selected Contacts", HandleEmailClick);
                    }
                    break;
                case EmailerType.EmailLauncher:
                    {
                        if (IconButton)
                        {
                            Button.Image = Resources.EmailLauncher.ToBitmap();
                        }

                        // Each click asks the host again for the current selection, so the
                        // addresses reflect the selection at click time, not at menu build time.
                        AddFirstButtonMenuItem("To: (Selected)", (o, ee) =>
                        {
                            GetEmailAddressesAndDoSomething((args) =>
                            {
                                formFactory.EmailerLauncherAddTo(args);
                            });
                        });
                        Button.DropDownItems.Add("CC: (Selected)", null, (o, ee) =>
                        {
                            GetEmailAddressesAndDoSomething((args) =>
                            {
                                formFactory.EmailerLauncherAddCC(args);
                            });
                        });
                        Button.DropDownItems.Add("BCC: (Selected)", null, (o, ee) =>
                        {
                            GetEmailAddressesAndDoSomething((args) =>
                            {
                                formFactory.EmailerLauncherAddBcc(args);
                            });
                        });

                        Button.DropDownItems.Add("Email Launcher", null, (o, ee) =>
                        {
                            formFactory.ShowEmailLauncher();
                        });
                    }
                    break;
                case EmailerType.Shell:
                    {
                        // In the Shell case no image is set, so in icon mode the button keeps
                        // whatever image it showed before.
                        AddFirstButtonMenuItem("Email", HandleEmailClick);
                    }
                    break;
                default:
                    break;
            }

            // Added after the switch, so every emailer type ends its menu with this item,
            // including types that build nothing else.
            Button.DropDownItems.Add("Copy Addresses to Clipboard", null, (o, ee) =>
            {
                CopyEmailAddressesOfSelectedContactsToClipboard();
            });
            emailMenuForContactsIsCreated = true;
        }

        void CopyEmailAddressesOfSelectedContactsToClipboard()
        {
            GetEmailAddressesAndDoSomething((args) =>
            {
                // The addresses are joined by Functions.StringArrayToCommaText before being put on
                // the clipboard.
                Clipboard.SetText(Functions.StringArrayToCommaText(args));
            });
        }

        /// <summary>
        /// Add only one action to be fired when the button is clicked. 
        /// </summary>
        void AddSingleAction(string text, string hint, Image image)
        {
            // Icon mode sets only the image and text mode only the caption. The tooltip always
            // carries the hint, which is the field value for most callers.
            if (IconButton)
            {
                Button.Image = image;
            }
            else
            {
                Button.Text = text;
            }
            Button.ToolTipText = hint;

            // A hidden item carries the F9 shortcut. Pressing F9 then runs the same handler as
            // clicking the button, even though no visible menu exists.
            // Under Mono a shortcut set after the item joins the menu is not seen until the
            // drop-down has been shown, so the key is set first.
            ToolStripMenuItem item = new ToolStripMenuItem("dummy", null, HandleActionButtonClick);
            item.ShortcutKeys = Keys.F9;
            item.Visible = false;
            Button.DropDownItems.Add(item);
            Button.ShowDropDownArrow = false;
            // Lets HandleActionButtonClick act on a plain click. AddFirstButtonMenuItem sets this
            // back to false.
            singleAction = true;
        }

        /// <summary>
        /// Add the first menus item to be fired when the button is clicked. 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="handler"></param>
        void AddFirstButtonMenuItem(string text, EventHandler handler)
        {
            // The first item always takes F9, so the keyboard runs the primary action of whatever
            // menu is currently built. The key is set before the item joins the menu, for Mono (see
            // AddSingleAction).
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, handler);
            item.ShortcutKeys = Keys.F9;
            Button.DropDownItems.Add(item);
            // Showing the arrow marks the button as a menu. A click then opens the menu instead of
            // running an action, because singleAction is now false.
            Button.ShowDropDownArrow = true;
            singleAction = false;
        }

        /// <summary>
        /// Read only by HandleActionButtonClick. ClearButtonDropdown does not reset it.
        /// </summary>
        bool singleAction;

        /// <summary>
        /// Clear the menu dropdown before new menu items are added.
        /// </summary>
        void ClearButtonDropdown()
        {
            // Walking from the last index down keeps each removal from shifting items that are not
            // yet visited.
            for (int i = Button.DropDownItems.Count - 1; i >= 0; i--)
            {
                var item = Button.DropDownItems[i] as ToolStripMenuItem;
                // Any shortcut, F9 here, is reset before the item is removed and disposed, so the
                // key stays only on items of the menu built next.
                if (item.ShortcutKeys != Keys.None)
                {
                    item.ShortcutKeys = Keys.None;
                }
                Button.DropDownItems.Remove(item);
                item.Dispose();
            }
            // Runs after the loop has already emptied the collection, so it does nothing more in
            // that case.
            Button.DropDownItems.Clear();
        }

        /// <summary>
        /// The value of the latest field action, such as an address, number, URL, file name or
        /// Skype name. The handlers read it when clicked.
        /// </summary>
        string actionData;
        /// <summary>
        /// Set by the host. It is used as the display name in CreateEmail, the Outlook To/CC/BCC
        /// calls and Phone.Dial.
        /// </summary>
        internal string currentContactName;
        FieldActionType currentActionType;

        GoogleMaps mapServices;
        protected GoogleMaps MapServices
        {
            // Created once on first use. Every access then copies the current map options onto the
            // same instance, so a changed setting takes effect on the next use without a new
            // object. The address fields set by HandleAddress stay on that instance between uses.
            get
            {
                if (mapServices == null)
                {
                    mapServices = new GoogleMaps();
                }
                // An empty base URL leaves the service's current value in place instead of
                // overwriting it.
                if (!string.IsNullOrEmpty(settings.WindowsOptions.GoogleBaseURL))
                {
                    mapServices.GoogleBaseURL = settings.WindowsOptions.GoogleBaseURL;
                }
                mapServices.RoadTypes = settings.WindowsOptions.RoadTypes;

                mapServices.DefaultCity = settings.WindowsOptions.DefaultCity;
                mapServices.DefaultNation = settings.WindowsOptions.DefaultNation;
                mapServices.DefaultRegion = settings.WindowsOptions.DefaultRegion;

                return mapServices;
            }
        }

        internal void HandleAddress(object sender, AddressEventArgs e)
        {
            // Each field is assigned through MapServices, so the options are applied again before
            // the address is stored. The Map menu branch and HandleMapClick later read this same
            // instance.
            MapServices.Block = e.ExtAdr;
            MapServices.Street = e.Street;
            MapServices.City = e.City;
            MapServices.Region = e.State;
            MapServices.Postcode = e.Zip;
            MapServices.Nation = e.Country;
            MapServices.Address = e.Address;
            MapServices.Geo = e.Geo;
        }

        void HandleCopyMultilineAddressToClipboard(object sender, EventArgs e)
        {
            // Fields other than the address parts are ignored, and the result replaces the
            // clipboard text.
            Clipboard.SetText(MapServices.ConvertToMultiLine(AdrFieldOption.IgnoreOtherFields));
        }


        void HandleConvertToAngular(object sender, EventArgs e)
        {
            Clipboard.SetText(MapServices.Angular);
        }

        void HandleConvertMultilineAddressToSingleLine(object sender, EventArgs e)
        {
            // The address parts are joined with ", " into one line, and the result goes to the
            // clipboard.
            Clipboard.SetText(MapServices.ConvertToSingleLine(AdrFieldOption.IgnoreOtherFields, ", "));
        }

        public static bool IsOutlookDefault()
        {
            // Reads the unnamed default value of the machine-wide mail client key. If that value
            // is absent, the fallback string is returned and no comparison matches. The two
            // methods below repeat this lookup with other client names.
            string value = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Clients\Mail", "", "ss"));
            return value == "Microsoft Outlook";
        }

        public static bool IsOutlookExpressDefault()
        {
            string value = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Clients\Mail", "", "ss"));
            return value == "Outlook Express";
        }

        public static bool IsThunderbirdDefault()
        {
            string value = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Clients\Mail", "", "ss"));
            return value == "Mozilla Thunderbird";
        }


        void HandleActionButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Only a button built by AddSingleAction acts on a plain click. For a menu built
                // with a first item, the click just opens the drop-down.
                if (!singleAction)
                    return;

                switch (currentActionType)
                {
                    // Only the Default, Outlook and Shell settings act on a click here. Other
                    // emailer types rely on their dropdown items.
                    case FieldActionType.Email:
                        // An OutlookExpress or EmailLauncher setting never sets singleAction for
                        // an email field, so the default case is reached only in unusual states.
                        switch (settings.WindowsOptions.EmailerType)
                        {
                            case EmailerType.Default:
                            case EmailerType.MSOutlook:
                                CreateEmail(actionData);
                                break;
                            case EmailerType.Shell:
                                CreateEmail(actionData);
                                break;
                            default:
                                break;

                        }
                        break;
                    case FieldActionType.Web:
                        WebAccess.OpenUrl(actionData);
                        break;
                    case FieldActionType.File:
                        {
                            FileOpen open = new FileOpen("");   //FileOpen need start process to work. 
                            // GetDirectoryName returns an empty string for a bare name. The
                            // default folder is then prefixed by plain concatenation, with no
                            // separator added. For example, a folder of C:\Docs\ and report.pdf
                            // give C:\Docs\report.pdf, so the setting needs its trailing
                            // separator.
                            if (Path.GetDirectoryName(actionData).Length > 0)
                            {
                                open.Open(actionData);
                            }
                            else
                            {
                                open.Open(settings.WindowsOptions.DefaultFilePath + actionData);
                            }
                            break;
                        }
                    case FieldActionType.Image:
                        {
                            FileOpen open = new FileOpen("");   //FileOpen need start process to work. 
                            if (Path.GetDirectoryName(actionData).Length > 0)
                            {
                                open.Open(actionData);
                            }
                            else
                            {
                                open.Open(settings.WindowsOptions.DefaultFilePath + actionData);
                            }
                            break;
                        }

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures from opening a URL, file or email client are not thrown to the caller.
                // Only their message is passed to ErrorOccurred subscribers.
                ReportError(ex.Message);
            }
        }

        /// <summary>
        /// Raised with the message of any exception caught while running a click action.
        /// </summary>
        public event EventHandler<MessageEventArgs> ErrorOccurred;

        void ReportError(string message)
        {
            EventsHelper.Fire(ErrorOccurred, this, new MessageEventArgs(message));
        }

        /// <summary>
        /// Raised for status text, such as a Skype call being placed or contacts that have no email
        /// address.
        /// </summary>
        public event EventHandler<MessageEventArgs> StatusMessageOccurred;

        void ReportStatus(string message)
        {
            EventsHelper.Fire(StatusMessageOccurred, this, new MessageEventArgs(message));
        }

        #region Handle Phone
        void HandleSkypeChatClick(object sender, EventArgs e)
        {
            // The stored value is passed unchanged as the chat target.
            SkypeCom.Instance.ChatAsync(actionData);
        }

        void HandleSkypeCallClick(object sender, EventArgs e)
        {
            // The value is trimmed first so that leading spaces do not hide a leading digit.
            string dialer = this.actionData.Trim();
            if (!string.IsNullOrEmpty(dialer))
            {
                // A value starting with a digit is taken as a phone number: non-digits are
                // stripped and the Skype prefix is prepended. For example, with prefix +61, " 02
                // 9876 5432" becomes +610298765432. Any other value, such as a Skype name, is
                // called as it is.
                if (char.IsDigit(dialer[0]))
                {
                    dialer = settings.WindowsOptions.SkypePhonePrefix + RipPhoneNumberForSkype(this.actionData);
                    SkypeCom.Instance.CallAsync(dialer);
                }
                else
                {
                    SkypeCom.Instance.CallAsync(dialer);
                }
            }
            // Reported even when the trimmed value is empty and no call was started.
            ReportStatus("Making Skype call at " + dialer);
        }

        static string RipPhoneNumberForSkype(string phoneNumber)
        {
            StringBuilder sb = new StringBuilder();
            // Keeps only digit characters. For example, "(02) 9876-5432" gives "0298765432", and
            // an input with no digits gives an empty string.
            for (int i = 0; i < phoneNumber.Length; i++)
            {
                if (char.IsDigit(phoneNumber[i]))
                {
                    sb.Append(phoneNumber[i]);
                }
            }

            return sb.ToString();
        }

        #endregion

        void HandleEmailClick(Object sender, EventArgs e)
        {
            GetEmailAddressesAndDoSomething((args) =>
            {
                // The client type is worked out again at each click, so a changed emailer setting
                // or registry default takes effect at once. All addresses go into one message.
                EmailClientFacade emailer = new EmailClientFacade(GetEmailClientType());
                emailer.SendMail(args, null, null, null, null, null);
            });
        }

        void GetEmailAddressesAndDoSomething(EmailAddressesHandler handler)
        {
            // The args start with neither property set. A NeedEmailAddresses subscriber has to
            // fill EmailAddressList and Hint, because both are dereferenced below.
            EmailAddressListEventArgs args = new EmailAddressListEventArgs();
            NeedEmailAddresses(this, args);
            // The action runs before the status report, so the email or clipboard work is done
            // even when some contacts had no address.
            handler(args.EmailAddressList.ToArray());
            // The host puts the names of contacts that have no address in Hint. A non-empty value
            // is passed on as a status message.
            if (args.Hint.Length > 0)
            {
                ReportStatus("The following contacts have no Email address: " + args.Hint);
            }
        }


        /// <summary>
        /// Raised synchronously each time an email action for selected contacts needs the current
        /// list of addresses.
        /// </summary>
        public event EventHandler<EmailAddressListEventArgs> NeedEmailAddresses;

        /// <summary>
        /// Receives the address list as an array from GetEmailAddressesAndDoSomething.
        /// </summary>
        delegate void EmailAddressesHandler(string[] addresses);

        void CreateEmail(string emailAddress)
        {
            EmailClientFacade emailer = new EmailClientFacade(GetEmailClientType());
            emailer.SendMail(currentContactName + "<" + emailAddress + ">");
        }

        EmailClientType GetEmailClientType()
        {
            // Default is the fallback. EmailLauncher keeps it because its menus never call a mail
            // client.
            EmailClientType clientType = EmailClientType.Default;

            switch (settings.WindowsOptions.EmailerType)
            {
                case EmailerType.MSOutlook:
                    // MSOutlook maps to Outlook only when the registry names it as the default
                    // client, the same test the menu builders use.
                    if (IsOutlookDefault())
                    {
                        clientType = EmailClientType.Outlook;
                    }
                    else
                    {
                        clientType = EmailClientType.Default;
                    }
                    break;
                case EmailerType.OutlookExpress:
                    // OutlookExpress is sent through the Outlook client type, matching the
                    // Outlook-style menu it gets.
                    clientType = EmailClientType.Outlook;
                    break;
                case EmailerType.Shell:
                    clientType = EmailClientType.Shell;
                    break;
                case EmailerType.EmailLauncher:
                    break;
                default:
                    clientType = EmailClientType.Default;
                    break;
            }
            return clientType;
        }

        #region Handle Outlook Menu

        void HandleOutlookToClick(object sender, EventArgs e)
        {
            GetEmailAddressesAndDoSomething((args) =>
            {
                // All current addresses are added in one call, not one call per contact.
                EmailClientFacade.AddOutlookEmailToForContacts(args);
            });
        }

        void HandleOutlookCCClick(object sender, EventArgs e)
        {
            GetEmailAddressesAndDoSomething((args) =>
            {
                EmailClientFacade.AddOutlookEmailCCForContacts(args);
            });
        }

        void HandleOutlookBCCClick(object sender, EventArgs e)
        {
            GetEmailAddressesAndDoSomething((args) =>
            {
                EmailClientFacade.AddOutlookEmailBCCForContacts(args);
            });
        }

        #endregion


        void HandleMapClick(object sender, EventArgs e)
        {
            // Uses the address last stored by HandleAddress, together with the options applied by
            // the MapServices getter.
            MapServices.GetMap();
        }
    }

    /// <summary>
    /// Filled by the NeedEmailAddresses subscriber. EmailAddressList holds the addresses to use,
    /// and Hint holds the names of contacts that have none, or an empty string.
    /// </summary>
    public class EmailAddressListEventArgs : EventArgs
    {
        public List<string> EmailAddressList { get; set; }
        public string Hint { get; set; }
    }
}
