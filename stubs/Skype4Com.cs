// Stands in for the Skype4COM type library (SKYPE4COMLib): only the members SkypeCom calls.
// Calls and chats are recorded in the outbox instead of reaching Skype.
using System;
using Stubs;

namespace SKYPE4COMLib
{
    public class SkypeClass
    {
        public Call PlaceCall(string Target, string Target2, string Target3, string Target4)
        {
            Outbox.Append("skype call " + string.Join(", ", Array.FindAll(new[] { Target, Target2, Target3, Target4 }, t => !string.IsNullOrEmpty(t))));
            return new Call();
        }

        public Chat CreateChatWith(string Username)
        {
            return new Chat(Username);
        }
    }

    public class Call
    {
    }

    public class Chat
    {
        readonly string partner;

        internal Chat(string partner)
        {
            this.partner = partner;
        }

        public void OpenWindow()
        {
            Outbox.Append("skype chat " + partner);
        }
    }
}
