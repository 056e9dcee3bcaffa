/*
 * Small helpers: Debug writes a trace line with the file name as its category, and XRequest reads
 * a named value from the current HTTP request.
 */
namespace Ixlelin.Framework.Util {
    using System.Diagnostics;
    using System.Web;

    public class XConvert {
        public ZZLiveBlock ZZLiveBlock;
        public Trans Trans;
    }

    public static class ZZTrace {
        public static void Debug(string strFileName, string strMessage) {
            Trace.WriteLine(strMessage, strFileName);
        }
    }

    public static class ZZGeneral {
        public static string XRequest(string strName) {
            return HttpContext.Current.Request[strName];
        }
    }
}
