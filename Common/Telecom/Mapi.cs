using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Pelridex.Common.Telecom {
    /// <summary>
    /// Only holds data; nothing in this code fills or reads it.
    /// </summary>
    public struct MailEnvelop {
        public string id;
        public DateTime date;
        public string from;
        public string subject;
        public bool unread;
        public int atts;
    }

    /// <summary>
    /// Laid out as Simple MAPI's MapiFileDesc.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MailAttach {
        public int reserved;
        public int flags;
        /// <summary>
        /// Character position in the body where the attachment is placed; -1 leaves it to the
        /// mail client.
        /// </summary>
        public int position; //position of the attachment
        public string path; //full path name
        public string name; //name
        public IntPtr fileType;
    }

    /// <summary>
    /// Simple MAPI's MapiRecipDesc.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct MapiRecipDesc {
        public int reserved;
        public int recipClass;
        public string name;
        public string address;
        public int entryIdSize;
        public IntPtr entryId;
    }

    /// <summary>
    /// Simple MAPI's MapiMessage; the recipients and files are native arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    class MapiMessage {
        public int reserved;
        public string subject;
        public string noteText;
        public string messageType;
        public string dateReceived;
        public string conversationId;
        public int flags;
        public IntPtr originator;
        public int recipCount;
        public IntPtr recips;
        public int fileCount;
        public IntPtr files;
    }

    /// <summary>
    /// Send out mail via Simple MAPI, i.e. through the default mail client.
    /// </summary>
    public class Mapi {

        /// <summary>
        /// The values are Simple MAPI's recipient classes MAPI_TO, MAPI_CC and MAPI_BCC.
        /// </summary>
        public enum RecipientType {
            MapiTO = 1,
            MapiCC = 2,
            MapiBCC = 3
        }

        const int MapiLogonUI = 0x1;
        const int MapiDialog = 0x8;

        List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();
        List<MailAttach> attachments = new List<MailAttach>();

        public void AddRecip(string name, string address, RecipientType type) {
            MapiRecipDesc recip = new MapiRecipDesc();
            recip.recipClass = (int)type;
            recip.name = name;
            recip.address = address;
            recipients.Add(recip);
        }

        public void Attach(string path) {
            MailAttach attach = new MailAttach();
            attach.position = -1;
            attach.path = path;
            attach.name = Path.GetFileName(path);
            attachments.Add(attach);
        }

        /// <summary>
        /// Hands the mail to the mail client, which shows it for the user to send; with sendDirectly
        /// it is sent without a window.
        /// </summary>
        /// <returns>0, or the MAPI error code (1 when the user cancels)</returns>
        public int Send(string subject, string body, bool sendDirectly) {
            MapiMessage message = new MapiMessage();
            message.subject = subject;
            message.noteText = body;
            message.recipCount = recipients.Count;
            message.recips = ToNative(recipients);
            message.fileCount = attachments.Count;
            message.files = ToNative(attachments);
            try {
                return NativeMethods.MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUI | (sendDirectly ? 0 : MapiDialog), 0);
            } finally {
                FreeNative<MapiRecipDesc>(message.recips, recipients.Count);
                FreeNative<MailAttach>(message.files, attachments.Count);
            }
        }

        static IntPtr ToNative<T>(List<T> items) {
            if (items.Count == 0) {
                return IntPtr.Zero;
            }
            int size = Marshal.SizeOf<T>();
            IntPtr block = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; ++i) {
                Marshal.StructureToPtr(items[i], block + i * size, false);
            }
            return block;
        }

        static void FreeNative<T>(IntPtr block, int count) {
            if (block == IntPtr.Zero) {
                return;
            }
            int size = Marshal.SizeOf<T>();
            for (int i = 0; i < count; ++i) {
                Marshal.DestroyStructure<T>(block + i * size);
            }
            Marshal.FreeHGlobal(block);
        }
    }
}
