/*
 * Runs the command-line executable in a separate application domain on two temporary files and
 * checks that it exits with 0 and names both files.
 */
using System;
using System.IO;
using Xunit;

namespace Tallanor.Tests
{
    public class ReportMinerCliTests
    {
        [Fact]
        public void CommandLineRunsEachProject()
        {
            var first = Path.GetTempFileName();
            var second = Path.GetTempFileName();
            var output = new StringWriter();
            var domain = AppDomain.CreateDomain("cli", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("out", output);
                // Console is per domain, so Out is set inside the child; TextWriter derives from
                // MarshalByRefObject, so the child writes into this domain's StringWriter.
                domain.DoCallBack(() => Console.SetOut((TextWriter) AppDomain.CurrentDomain.GetData("out")));

                var exitCode = domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tallanor.ReportMinerCli.CSharp.exe"), new[] { first, second });

                Assert.Equal(0, exitCode);
                Assert.Contains(first, output.ToString());
                Assert.Contains(second, output.ToString());
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(first);
                File.Delete(second);
            }
        }
    }
}
