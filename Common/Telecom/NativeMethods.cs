using System;
using System.Runtime.InteropServices;

namespace Pelridex.Common.Telecom {
    static class NativeMethods {

        /// <summary>
        /// Create a TAPI request to make a call.
        /// </summary>
        /// <param name="lpszDestAddress">phone number including special characters, up to MAX_PATH(260) characters, including the terminating null character</param>
        /// <param name="lpszAppName">the application that is to process the request. If this ISNULL, the TAPI call manager service provider uses its own UI to process the request. If the application is unable to honor the request message in the application itself, it uses tapiRequestMakeCall API default mechanism to launch the application associated with the application name.</param>
        /// <param name="lpszCalledParty">the called name</param>
        /// <param name="lpszComment">the subaddress and any other information</param>
        /// <returns></returns>
        [DllImport("tapi32.dll")]
        public static extern int tapiRequestMakeCall (
         string lpszDestAddress, //aphone number including special characters, up to MAX_PATH(260) characters, including the terminating null character
         string lpszAppName, //the application that is to process the request. If this ISNULL, the TAPI call manager service provider uses its own UI to process the request. Generally, this is the name of the application that initiated the request. If the application is unable to honor the request message in the application itself, it uses tapiRequestMakeCall API default mechanism to launch the app's that is specified.
         string lpszCalledParty, //the called name
         string lpszComment //the subaddress and any other information
        );

        /// <summary>
        /// Simple MAPI: hand a message to the default mail client.
        /// </summary>
        /// <returns>SUCCESS_SUCCESS (0) or a MAPI error code</returns>
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        public static extern int MAPISendMail(IntPtr lhSession, IntPtr ulUIParam, MapiMessage lpMessage, int flFlags, int ulReserved);

    }
}
