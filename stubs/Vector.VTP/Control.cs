// Stand-in for the device maker's client library (namespace Vector.VTP.Control): the applications of the
// device, the results of its requests and its hardware types, written from the console's calls alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vector.VTP.Control
{
	public enum VHardwareType
	{
		UnknownHardwareType,
		ControlBox,
		RackUnit
	}

	public struct VtpResult
	{
		internal static readonly VtpResult Ok = new VtpResult(0);

		/// <summary>
		/// The Control Service can't be reached or has dropped the connection.
		/// </summary>
		internal static readonly VtpResult Unavailable = new VtpResult(0x800706BA);

		public VtpResult(uint hresult)
		{
			HRESULT = hresult;
		}

		public uint HRESULT { get; }

		public bool Succeeded
		{
			get { return (HRESULT & 0x80000000) == 0; }
		}
	}

	public class VtpException : Exception
	{
		public VtpException(VtpResult result)
			: base("Request failed: 0x" + result.HRESULT.ToString("X"))
		{
		}
	}

	public delegate VtpResult ProgressNotificationHandler(ushort progress, VtpResult status);

	public class VExecutable
	{
		public VExecutable(string alias)
		{
			Alias = alias;
		}

		public string Alias { get; }
	}

	public class VAppProcessInformation
	{
		public VExecutable Executable;
		public int ProcessId;
		public bool IsRunning;
	}

	public interface IVtpApplication
	{
		string ApplicationId { get; }
		string DisplayName { get; }
		bool IsHidden { get; }
		IEnumerable<VExecutable> ListOfAvailableExecutables { get; }

		/// <summary>
		/// Read from the service on every access; VtpException when it can't answer.
		/// </summary>
		bool IsActive { get; }

		/// <summary>
		/// Read from the service on every access; VtpException when it can't answer.
		/// </summary>
		IEnumerable<VAppProcessInformation> RemoteProcessInformationList { get; }

		VtpResult Activate();
		VtpResult Deactivate();
		VtpResult StopAll();
		VtpResult Start(string alias, string arguments, out VAppProcessInformation processInformation);
		VtpResult StartRemoteUninstall(ProgressNotificationHandler handler);
	}

	public class VtpApplicationList : IEnumerable<IVtpApplication>
	{
		readonly List<IVtpApplication> mApplications;

		internal VtpApplicationList(IEnumerable<IVtpApplication> applications)
		{
			mApplications = applications.ToList();
		}

		public IEnumerator<IVtpApplication> GetEnumerator()
		{
			return mApplications.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// An installed application as the service lists it: id, display name, hidden flag, then the aliases
	/// of its executables.
	/// </summary>
	class RemoteApplication : IVtpApplication
	{
		readonly VTP.Connection mConnection;

		internal RemoteApplication(VTP.Connection connection, string[] fields)
		{
			mConnection = connection;
			ApplicationId = fields[0];
			DisplayName = fields[1];
			IsHidden = bool.Parse(fields[2]);
			ListOfAvailableExecutables = fields.Skip(3).Select(alias => new VExecutable(alias)).ToList();
		}

		public string ApplicationId { get; }
		public string DisplayName { get; }
		public bool IsHidden { get; }
		public IEnumerable<VExecutable> ListOfAvailableExecutables { get; }

		public bool IsActive
		{
			get { return bool.Parse(Query("IsActive")[1]); }
		}

		/// <summary>
		/// Each process the service reports: alias|process id|running.
		/// </summary>
		public IEnumerable<VAppProcessInformation> RemoteProcessInformationList
		{
			get
			{
				return Query("Processes").Skip(1).Select(process => process.Split('|')).Select(process => new VAppProcessInformation
				{
					Executable = new VExecutable(process[0]),
					ProcessId = int.Parse(process[1]),
					IsRunning = bool.Parse(process[2])
				}).ToList();
			}
		}

		string[] Query(string request)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, request, ApplicationId);
			if (!res.Succeeded)
				throw new VtpException(res);
			return answer;
		}

		VtpResult Send(params string[] request)
		{
			string[] answer;
			return mConnection.Request(out answer, request);
		}

		public VtpResult Activate()
		{
			return Send("Activate", ApplicationId);
		}

		public VtpResult Deactivate()
		{
			return Send("Deactivate", ApplicationId);
		}

		public VtpResult StopAll()
		{
			return Send("StopAll", ApplicationId);
		}

		public VtpResult Start(string alias, string arguments, out VAppProcessInformation processInformation)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "Start", ApplicationId, alias, arguments);
			processInformation = res.Succeeded ? new VAppProcessInformation { Executable = new VExecutable(alias), ProcessId = int.Parse(answer[1]), IsRunning = true } : null;
			return res;
		}

		/// <summary>
		/// Reports the start of the uninstall to the handler, then its end with the service's result.
		/// </summary>
		public VtpResult StartRemoteUninstall(ProgressNotificationHandler handler)
		{
			handler(0, VtpResult.Ok);
			return handler(100, Send("Uninstall", ApplicationId));
		}
	}
}
