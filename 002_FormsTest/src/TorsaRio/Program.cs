/*
 * Starts the app on an MTA thread. A /BG argument, in any letter case, sets background start, and
 * HTTP requests stop sending Expect: 100-continue. The Google base URL comes from GOOGLE_BASE_URL,
 * and TaskForm then runs the message loop.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace TorsaRio
{
    static class Program
    {
        [MTAThread]
        static void Main(string[] argv)
        {
            ParseArgs(argv);
            ServicePointManager.Expect100Continue = false;
            Business.Logic.GoogleLogin.GoogleBaseUrl = Environment.GetEnvironmentVariable("GOOGLE_BASE_URL");
            Application.Run(new TaskForm());
        }

        private static void ParseArgs(string[] argv)
        {
            foreach (string arg in argv)
            {
                if(arg.ToUpper() == "/BG")
                {
                    MobileContext.StartInBackground = true;
                }
            }
        }
    }
}
