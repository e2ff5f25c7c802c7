/*
 * Wraps one Skype COM client object behind a lazily created singleton and uses it to start voice
 * calls and open chat windows with a contact id. Call and Chat report success as a bool, and they
 * turn a COMException into a trace line and false. The Async variants run the same methods on a
 * delegate without waiting for them.
 */
using System;

namespace Pelridex.Common.Services
{
    public enum AddressType
    {
        IsGeo = 0,
        IsSingleLine = 1,
        IsMultiLine = 2
    }

    public class SkypeCom
    {

        private SkypeCom()
        {
            skype = new SKYPE4COMLib.SkypeClass();
        }

        public static SkypeCom Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// The empty static constructor stops the runtime from initialising instance early, so the
        /// Skype COM object is first created when Instance is first read, and all callers then
        /// share it.
        /// </summary>
        class Nested
        {
            static Nested()
            {
            }

            internal static readonly SkypeCom instance = new SkypeCom();
        }

        SKYPE4COMLib.SkypeClass skype;

        public bool Call(string id)
        {
            try
            {
            // The three extra arguments are passed empty. A null call object counts as failure.
            SKYPE4COMLib.Call call = skype.PlaceCall(id, string.Empty, string.Empty, string.Empty);
                return (call != null);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {

                System.Diagnostics.Trace.WriteLine(ex.Message);
                return false;
            }
        }

        public void CallAsync(string id)
        {
            Func<string, bool> f = Call;
            // BeginInvoke runs Call on a thread-pool thread with no callback, and EndInvoke is
            // never called, so the caller never sees the bool result.
            f.BeginInvoke(id, null, null);
        }

        public bool Chat(string id)
        {
            try
            {
                // The window opens only when a chat object comes back.
                SKYPE4COMLib.Chat chat = skype.CreateChatWith(id);
                if (chat != null)
                {
                    chat.OpenWindow();
                    return true;
                }
                else
                    return false;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {

                System.Diagnostics.Trace.WriteLine(ex.Message);
                return false;
            }
        }

        public void ChatAsync(string id)
        {
            Func<string, bool> f = Chat;
            f.BeginInvoke(id, null, null);
        }

    }//class
}//namespace
