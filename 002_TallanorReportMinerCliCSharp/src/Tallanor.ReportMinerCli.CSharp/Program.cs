/*
 * Passes the command-line arguments to Factory.RunReportMinerCli and returns its result, cast to
 * int, as the process exit code.
 */
using System.Windows.Forms;

namespace ReportMinerCli
{
    class Program
    {
        static int Main(string[] args)
        {
            return (int) Tallanor.ReportMiner.Api.Factory.RunReportMinerCli(args);
        }
    }
}
