/*
 * Runs as a Windows service that watches one folder under common application data for files with
 * one extension and passes each file to an IProcessor. OnStart creates the processor once, starts
 * a watcher for new files and then sweeps the files already there. Both paths go through Process,
 * which waits until the file can be read and logs any failure. RunInteractive installs, uninstalls
 * or runs the service in a console.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;

namespace Tallanor.Api
{
    public class MainService : ServiceBase
    {
        private readonly string folder;
        private readonly string filter;
        private readonly Func<IProcessor> createProcessor;
        private IProcessor processor;
        private FileSystemWatcher watcher;

        public MainService(string company, string product, string extension, Func<IProcessor> createProcessor)
        {
            ServiceName = product;
            // For company C and product P this is CommonApplicationData\C\P; OnStart creates it if
            // it is missing.
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), company, product);
            filter = "*" + extension;
            this.createProcessor = createProcessor;
        }

        public void RunInteractive(string[] args)
        {
            // Only a second argument selects a mode; with zero or one argument the service runs in
            // the console, and the length check keeps args[1] from being read when it is absent.
            switch (args.Length > 1 ? args[1] : null)
            {
                case "/install":
                    ManagedInstallerClass.InstallHelper(new[] { args[0] });
                    break;

                case "/uninstall":
                    ManagedInstallerClass.InstallHelper(new[] { "/u", args[0] });
                    break;

                default:
                    OnStart(args);
                    Console.WriteLine(ServiceName + " service is running; press Enter to stop it.");
                    Console.ReadLine();
                    OnStop();
                    break;
            }
        }

        protected override void OnStart(string[] args)
        {
            Directory.CreateDirectory(folder);
            processor = createProcessor();
            watcher = new FileSystemWatcher(folder, filter);
            watcher.Created += (sender, e) => Process(e.FullPath);
            watcher.EnableRaisingEvents = true;
            // The watcher is enabled before this sweep, so a file created during the sweep is
            // still picked up, and such a file can reach Process by both paths.
            foreach (var projectFile in Directory.GetFiles(folder, filter))
            {
                Process(projectFile);
            }
        }

        protected override void OnStop()
        {
            // Assumes OnStart ran; the processor is left as it is.
            watcher.Dispose();
        }

        private void Process(string projectFile)
        {
            try
            {
                WaitUntilWritten(projectFile);
                processor.Process(projectFile);
            }
            catch (Exception cause)
            {
                EventLog.WriteEntry("Failed to process " + projectFile + ": " + cause.Message, EventLogEntryType.Error);
            }
        }

        private static void WaitUntilWritten(string projectFile)
        {
            // Retries every 100 ms while opening for shared read fails, for example while a writer
            // still holds the file, with no time limit; if the file has gone, the IOException
            // escapes to Process and is logged.
            while (true)
            {
                try
                {
                    File.Open(projectFile, FileMode.Open, FileAccess.Read, FileShare.Read).Dispose();
                    return;
                }
                catch (IOException) when (File.Exists(projectFile))
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
