// Stand-in for the ReportMiner engine's command line, which is not in this source.
using System;

namespace Tallanor.ReportMiner.Api
{
    public enum ExitCode { Success, Failure }

    public static class Factory
    {
        public static ExitCode RunReportMinerCli(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: Tallanor.ReportMinerCli.CSharp PROJECT.prmproj...");
                return ExitCode.Failure;
            }
            var processor = ServiceProcessor.CreateProcessor();
            var exitCode = ExitCode.Success;
            foreach (var projectFile in args)
            {
                try
                {
                    processor.Process(projectFile);
                }
                catch (Exception cause)
                {
                    Console.Error.WriteLine(cause.Message);
                    exitCode = ExitCode.Failure;
                }
            }
            return exitCode;
        }
    }
}
