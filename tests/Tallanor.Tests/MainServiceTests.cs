using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Tallanor.Api;
using Xunit;

namespace Tallanor.Tests
{
    public class MainServiceTests
    {
        private class FailingProcessor : IProcessor
        {
            public readonly List<string> ProjectFiles = new List<string>();

            public void Process(string projectFile)
            {
                ProjectFiles.Add(Path.GetFileName(projectFile));
                throw new IOException("broken project");
            }
        }

        private static string RunInteractive(string product, string extension, Func<IProcessor> createProcessor, params string[] files)
        {
            var company = "Tallanor" + Guid.NewGuid().ToString("N");
            var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), company);
            var output = new StringWriter();
            var stdout = Console.Out;
            var service = new MainService(company, product, extension, createProcessor);
            Directory.CreateDirectory(Path.Combine(root, product));
            try
            {
                foreach (var file in files)
                {
                    File.WriteAllText(Path.Combine(root, product, file), "first\nsecond\n");
                }
                Console.SetOut(output);
                Console.SetIn(new StringReader("\n"));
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
            var createProcessor = product == "Montage" ? (Func<IProcessor>) ServiceProcessor.CreateProcessor : ReportMiner.Api.ServiceProcessor.CreateProcessor;

            var output = RunInteractive(product, extension, createProcessor, "project" + extension, "other.txt");

            Assert.Contains("project" + extension, output);
            Assert.DoesNotContain("other.txt", output);
        }

        [Fact]
        public void ProjectThatFailsDoesNotStopTheNext()
        {
            var processor = new FailingProcessor();

            RunInteractive("Montage", ".mtg", () => processor, "a.mtg", "b.mtg");

            Assert.Equal(new[] { "a.mtg", "b.mtg" }, processor.ProjectFiles.OrderBy(f => f));
        }

        [Theory]
        [InlineData(typeof(MontageService.ProjectInstaller), "TallanorMontage|Tallanor Montage|Runs the Montage projects put into its folder.|Automatic")]
        [InlineData(typeof(ReportMinerService.ProjectInstaller), "TallanorReportMiner|Tallanor ReportMiner|Runs the ReportMiner projects put into its folder.|Automatic")]
        public void InstallerTakesItsNamesFromTheServiceConfig(Type installerType, string expected)
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = installerType.Assembly.Location + ".config";
            var domain = AppDomain.CreateDomain("installer", null, setup);
            try
            {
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
            var service = installer.Installers.OfType<ServiceInstaller>().Single();
            AppDomain.CurrentDomain.SetData("installer", string.Join("|", service.ServiceName, service.DisplayName, service.Description, service.StartType));
        }
    }
}
