// Stand-in for the device: the program that runs the Control Service stand-in of Device.cs.
using System;
using System.IO;
using System.Threading;

namespace ControlService
{
	static class Program
	{
		/// <summary>
		/// Starts the stand-in device with the settings file that the first argument names, else with
		/// ControlService.settings beside the program, and serves until it is stopped.
		/// </summary>
		static void Main(string[] args)
		{
			string settings = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ControlService.settings");
			new Device(File.ReadAllLines(settings)).Start();
			Console.WriteLine("Control Service stand-in serving with " + settings);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
