/*
 * Request helpers: device detection by case-sensitive substring tests on the User-Agent header,
 * read as empty when absent, and a stylesheet link builder.
 */
using System.Web;

namespace FT
{
    public class Utility
    {
        private static string UserAgent => HttpContext.Current.Request.UserAgent ?? "";

        public static bool IsMobileDevice()
        {
            return UserAgent.Contains("Mobile") && !IsTabletDevice();
        }

        public static bool IsTabletDevice()
        {
            // "iPhone Mobile" is not a tablet, so IsMobileDevice is true for it; Android without
            // "Mobile" counts as a tablet.
            return UserAgent.Contains("iPad") || UserAgent.Contains("Tablet") || (UserAgent.Contains("Android") && !UserAgent.Contains("Mobile"));
        }

        public static string IncludeCSS(string strName)
        {
            return "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + VirtualPathUtility.ToAbsolute("~/CSS/" + strName + ".css") + "\" />";
        }
    }
}
