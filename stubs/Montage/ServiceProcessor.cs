// Stand-in for the Montage engine, which is not in this source: it reads a project and says that it ran.
using System;
using System.IO;

namespace Tallanor.Api
{
    public class ServiceProcessor : IProcessor
    {
        public static IProcessor CreateProcessor() => new ServiceProcessor();

        public void Process(string projectFile) => Console.WriteLine("Montage ran " + projectFile + ": " + File.ReadAllLines(projectFile).Length + " lines");
    }
}
