using System.Diagnostics;

namespace Pelridex.Common.Telecom {
    /// <summary>
    /// Dials through TAPI assisted telephony, which hands the call to the machine's call manager.
    /// </summary>
    public static class Phone {

        public static void Dial(string number, string contactName) {
            int result = NativeMethods.tapiRequestMakeCall(number, null, contactName, null);
            if (result != 0) {
                Trace.WriteLine("Dialling " + number + " failed: TAPI error " + result);
            }
        }
    }
}
