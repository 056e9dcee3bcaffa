// Does the web host's part: serves one request's query string to the task UID22003ABB and prints its WXF.
namespace Ixlelin.UserPanel {
    using System;
    using System.IO;
    using System.Web;
    using System.Web.Hosting;

    using Ixlelin.Framework;
    using Ixlelin.Framework.Util;

    /// <summary>
    /// Main builds an ASP.NET application domain and hands the first command-line argument to
    /// Process, which wraps that query string in a request context, sets up and runs a UID22003ABB
    /// task, and returns its WXFLite text.
    /// </summary>
    public class Host : MarshalByRefObject {
        public static void Main(string[] args) {
            // CreateApplicationHost returns a proxy into a new application domain rooted at the
            // current directory, which is why Host derives from MarshalByRefObject.
            Host objHost = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", ".");
            // With no arguments, args[0] throws IndexOutOfRangeException.
            Console.WriteLine(objHost.Process(args[0]));
        }

        public string Process(string strQuery) {
            // This comes before the XRequest calls so a request context exists while they run.
            // Response output goes to a StringWriter that is never read.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", strQuery, new StringWriter()));
            UID22003ABB objTask = new UID22003ABB();
            objTask.Trans = new Trans("ZZDB");
            objTask.ZZLiveBlock = new ZZLiveBlock { LANG_CODE = ZZGeneral.XRequest("LANG_CODE") };
            objTask.ZZLOGON_ID = ZZGeneral.XRequest("ZZLOGON_ID");
            objTask.UID_CODE = objTask.FileName;
            // Every field is set before OnInit and Process run.
            objTask.OnInit();
            objTask.Process();
            return objTask.WXFLite.ToString();
        }
    }
}
