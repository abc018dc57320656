/*
 * Creates one MainService and picks its host by whether the process runs in an interactive user
 * session.
 */
using Tallanor.Api;
using Tallanor.ReportMiner.Api;
using System;
using System.ServiceProcess;

namespace ReportMinerService {
    static class Program {
        static void Main() {
            var svc = new MainService("Tallanor", "ReportMiner", ".prmproj", ServiceProcessor.CreateProcessor);

            if (Environment.UserInteractive) {
                svc.RunInteractive(Environment.GetCommandLineArgs());
            }
            else {
                // Blocks while the service control manager starts and stops the service.
                ServiceBase.Run(svc);
            }
        }
    }
}
