/*
 * Starts the service: when launched from a console it runs in-process with the command-line
 * arguments, otherwise the Windows service control manager runs it.
 */
using Tallanor.Api;
using System.ServiceProcess;

namespace MontageService
{
	static class Program
	{
		static void Main()
		{
			var service = new MainService("Tallanor", "Montage", ".mtg", ServiceProcessor.CreateProcessor);
			if (System.Environment.UserInteractive)
			{
				service.RunInteractive(System.Environment.GetCommandLineArgs());
			}
			else
			{
				ServiceBase.Run(service);
			}
		}
	}
}
