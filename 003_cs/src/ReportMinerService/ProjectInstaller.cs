/*
 * Registers the service for installation: it runs under LocalSystem, starts automatically, and
 * takes its name, display name and description from the app settings.
 */
using System.Configuration;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ReportMinerService {
    /// <summary>
    /// RunInstaller(true) lets installutil find and construct this class.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer {
        public ProjectInstaller() {
            Installers.AddRange(new Installer[] {
                new ServiceProcessInstaller() { Account = ServiceAccount.LocalSystem },
                new ServiceInstaller() {
                    ServiceName = ConfigurationManager.AppSettings["ServiceName"],
                    DisplayName = ConfigurationManager.AppSettings["DisplayName"],
                    Description = ConfigurationManager.AppSettings["Description"],
                    StartType = ServiceStartMode.Automatic
                },
            });
        }
    }
}
