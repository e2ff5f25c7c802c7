using System;
using System.Diagnostics;

namespace Pelridex.Common.Services
{
    public static class WebAccess
    {
        /// <summary>
        /// Opens the address in the web browser; an address without a scheme, such as
        /// "www.example.com", is taken as http.
        /// </summary>
        public static void OpenUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                url = "http://" + url;
            }
            Open(new ProcessStartInfo(url));
        }

        /// <summary>
        /// Opens info.FileName, a URL or a file, with the program the desktop has for it. Mono's
        /// shell execute does not reach that program on Linux, so there xdg-open is started.
        /// </summary>
        internal static void Open(ProcessStartInfo info)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                info.Arguments = "\"" + info.FileName + "\"";
                info.FileName = "xdg-open";
                info.UseShellExecute = false;
            }
            Process.Start(info);
        }
    }
}
