// Stand-in for the ReportMiner engine, which is not in this source: it reads a project and says that it ran.
using System;
using System.IO;
using Tallanor.Api;

namespace Tallanor.ReportMiner.Api
{
    public class ServiceProcessor : IProcessor
    {
        public static IProcessor CreateProcessor() => new ServiceProcessor();

        public void Process(string projectFile) => Console.WriteLine("ReportMiner ran " + projectFile + ": " + File.ReadAllLines(projectFile).Length + " lines");
    }
}
