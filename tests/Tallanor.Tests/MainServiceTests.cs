/*
 * Runs MainService in console mode against a fresh folder for each test, with a replacement
 * Console.In whose ReadLine runs test code while the service is started. The tests check that only
 * matching files reach the processor, that one failure does not stop the next file, and that a
 * file still held by its writer is processed once it is closed. They also check the names each
 * service's installer reports.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using Tallanor.Api;
using Xunit;

namespace Tallanor.Tests
{
    public class MainServiceTests
    {
        /// <summary>
        /// Records each file name before throwing, so a test can see which files were attempted
        /// even though every call fails.
        /// </summary>
        private class FailingProcessor : IProcessor
        {
            public readonly List<string> ProjectFiles = new List<string>();

            public void Process(string projectFile)
            {
                ProjectFiles.Add(Path.GetFileName(projectFile));
                throw new IOException("broken project");
            }
        }

        private class InputWhileRunning : TextReader
        {
            private readonly Action whileRunning;

            public InputWhileRunning(Action whileRunning)
            {
                this.whileRunning = whileRunning;
            }

            /// <summary>
            /// MainService.RunInteractive reaches this through Console.ReadLine: it runs the test
            /// action while the service is up, then returns an empty line so the service stops.
            /// </summary>
            public override string ReadLine()
            {
                whileRunning();
                return "";
            }
        }

        private static string RunInteractive(string product, string extension, Func<IProcessor> createProcessor, Action<string> whileRunning, params string[] files)
        {
            // A new GUID gives each run its own company folder, so runs never see each other's
            // files and the whole tree can be deleted afterwards.
            var company = "Tallanor" + Guid.NewGuid().ToString("N");
            var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), company);
            var output = new StringWriter();
            var stdout = Console.Out;
            var service = new MainService(company, product, extension, createProcessor);
            Directory.CreateDirectory(Path.Combine(root, product));
            try
            {
                // Files written before the start are found by the startup sweep, not the watcher;
                // each holds two lines.
                foreach (var file in files)
                {
                    File.WriteAllText(Path.Combine(root, product, file), "first\nsecond\n");
                }
                Console.SetOut(output);
                Console.SetIn(new InputWhileRunning(() => whileRunning(Path.Combine(root, product))));
                service.RunInteractive(new[] { "x" });
            }
            finally
            {
                Console.SetOut(stdout);
                Directory.Delete(root, true);
            }
            return output.ToString();
        }

        [Theory]
        [InlineData("Montage", ".mtg")]
        [InlineData("ReportMiner", ".prmproj")]
        public void ServiceProcessesTheProjectsInItsFolder(string product, string extension)
        {
            // The cast gives the conditional expression a type, because the two method groups
            // alone have none.
            var createProcessor = product == "Montage" ? (Func<IProcessor>) ServiceProcessor.CreateProcessor : ReportMiner.Api.ServiceProcessor.CreateProcessor;

            // other.txt sits in the same folder but does not match the extension pattern, so it
            // must not appear in the output.
            var output = RunInteractive(product, extension, createProcessor, folder => { }, "project" + extension, "other.txt");

            Assert.Contains("project" + extension, output);
            Assert.DoesNotContain("other.txt", output);
        }

        [Fact]
        public void ProjectThatFailsDoesNotStopTheNext()
        {
            var processor = new FailingProcessor();

            RunInteractive("Montage", ".mtg", () => processor, folder => { }, "a.mtg", "b.mtg");

            // The list is sorted because the order in which the sweep lists files is not fixed.
            Assert.Equal(new[] { "a.mtg", "b.mtg" }, processor.ProjectFiles.OrderBy(f => f));
        }

        [Fact]
        public void ProjectStillBeingCopiedIsProcessedOnceWritten()
        {
            var output = RunInteractive("Montage", ".mtg", ServiceProcessor.CreateProcessor, folder =>
            {
                // FileShare.None makes the service's shared-read open fail while this writer is
                // open, so WaitUntilWritten retries for roughly a second.
                using (var copy = new StreamWriter(new FileStream(Path.Combine(folder, "copied.mtg"), FileMode.CreateNew, FileAccess.Write, FileShare.None)))
                {
                    copy.WriteLine("first");
                    copy.Flush();
                    Thread.Sleep(1000);
                    copy.WriteLine("second");
                }
                // Gives the service time to read the closed file before ReadLine returns and the
                // service stops.
                Thread.Sleep(1000);
            });

            // Two lines show the file was read only after the second line was written; an earlier
            // read would count one.
            Assert.Contains("copied.mtg: 2 lines", output);
        }

        [Theory]
        [InlineData(typeof(MontageService.ProjectInstaller), "TallanorMontage|Tallanor Montage|Runs the Montage projects put into its folder.|Automatic")]
        [InlineData(typeof(ReportMinerService.ProjectInstaller), "TallanorReportMiner|Tallanor ReportMiner|Runs the ReportMiner projects put into its folder.|Automatic")]
        public void InstallerTakesItsNamesFromTheServiceConfig(Type installerType, string expected)
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            // The child domain reads its configuration from the installer assembly's .config file
            // instead of the test runner's.
            setup.ConfigurationFile = installerType.Assembly.Location + ".config";
            var domain = AppDomain.CreateDomain("installer", null, setup);
            try
            {
                // The type travels by name as a string, because DoCallBack runs a method with no
                // arguments in the other domain.
                domain.SetData("type", installerType.AssemblyQualifiedName);
                domain.DoCallBack(DescribeServiceInstaller);

                Assert.Equal(expected, domain.GetData("installer"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void DescribeServiceInstaller()
        {
            var installer = (Installer) Activator.CreateInstance(Type.GetType((string) AppDomain.CurrentDomain.GetData("type")));
            // Single throws unless there is exactly one ServiceInstaller among the installers.
            var service = installer.Installers.OfType<ServiceInstaller>().Single();
            AppDomain.CurrentDomain.SetData("installer", string.Join("|", service.ServiceName, service.DisplayName, service.Description, service.StartType));
        }
    }
}
