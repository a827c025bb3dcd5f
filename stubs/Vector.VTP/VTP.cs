// Stand-in for the device maker's client library (namespace Vector.VTP), written from the console's
// calls alone. It speaks a plain line protocol with the stand-in device of stubs/ControlService: one
// request line of tab-separated fields, answered by one such line whose first field is the HRESULT in hex.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Vector.VTP.Control;

namespace Vector.VTP
{
	/// <summary>
	/// Address and port of a device's Control Service.
	/// </summary>
	public class INetworkConnectionInfo
	{
		internal readonly string address;
		internal readonly int port;

		public INetworkConnectionInfo(string address, int port)
		{
			this.address = address;
			this.port = port;
		}
	}

	public class VOsInformation
	{
		public string OsVersion;
		public string OsType;
	}

	public interface IControlServiceConnection
	{
		void Release();
	}

	public interface IControlServiceClient
	{
		VtpResult GetHardwareInformation(out uint serialNumber, out uint articleNumber, out VHardwareType hardwareType);
		VtpResult GetVtpVersionInformation(out Version deviceVersion, out Version consoleVersion);
		VtpResult GetOperatingSystemInformation(out VOsInformation osInformation);
		VtpResult GetExtendedRealTimeInformation(out bool supported, out bool enabled);
		VtpResult GetHostName(out string hostName);
		VtpResult GetListOfInstalledApplications(out VtpApplicationList applications);
		VtpResult RebootDevice();
		void Release();
	}

	public static class ControlAPI
	{
		/// <summary>
		/// Opens a TCP connection to the Control Service; fails when nothing listens there.
		/// </summary>
		public static VtpResult CreateControlServiceConnection(INetworkConnectionInfo info, out IControlServiceConnection connection)
		{
			connection = null;
			try
			{
				connection = new Connection(new TcpClient(info.address, info.port));
				return VtpResult.Ok;
			}
			catch (SocketException)
			{
				return VtpResult.Unavailable;
			}
		}

		public static VtpResult CreateControlServiceClient(ref IControlServiceConnection connection, out IControlServiceClient client)
		{
			client = new Client((Connection)connection);
			return VtpResult.Ok;
		}
	}

	class Connection : IControlServiceConnection
	{
		readonly TcpClient mTcpClient;
		readonly StreamReader mReader;
		readonly StreamWriter mWriter;

		internal Connection(TcpClient tcpClient)
		{
			mTcpClient = tcpClient;
			mReader = new StreamReader(tcpClient.GetStream());
			mWriter = new StreamWriter(tcpClient.GetStream()) { AutoFlush = true };
		}

		/// <summary>
		/// Sends one request and reads its answer, whose fields follow the result at index 0. The timer
		/// and the UI thread share a connection, so one request is answered before the next is sent.
		/// A lost connection gives a failed result.
		/// </summary>
		internal VtpResult Request(out string[] answer, params string[] request)
		{
			lock (this)
			{
				answer = null;
				try
				{
					mWriter.WriteLine(string.Join("\t", request));
					string line = mReader.ReadLine();
					if (line != null)
					{
						answer = line.Split('\t');
						return new VtpResult(Convert.ToUInt32(answer[0], 16));
					}
				}
				catch (IOException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
				Release();
				return VtpResult.Unavailable;
			}
		}

		public void Release()
		{
			mTcpClient.Close();
		}
	}

	class Client : IControlServiceClient
	{
		readonly Connection mConnection;

		internal Client(Connection connection)
		{
			mConnection = connection;
		}

		public VtpResult GetHardwareInformation(out uint serialNumber, out uint articleNumber, out VHardwareType hardwareType)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "HardwareInformation");
			serialNumber = res.Succeeded ? uint.Parse(answer[1]) : 0;
			articleNumber = res.Succeeded ? uint.Parse(answer[2]) : 0;
			hardwareType = res.Succeeded ? (VHardwareType)Enum.Parse(typeof(VHardwareType), answer[3]) : VHardwareType.UnknownHardwareType;
			return res;
		}

		public VtpResult GetVtpVersionInformation(out Version deviceVersion, out Version consoleVersion)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "VtpVersionInformation");
			deviceVersion = res.Succeeded ? new Version(answer[1]) : null;
			consoleVersion = res.Succeeded ? new Version(answer[2]) : null;
			return res;
		}

		public VtpResult GetOperatingSystemInformation(out VOsInformation osInformation)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "OperatingSystemInformation");
			osInformation = res.Succeeded ? new VOsInformation { OsVersion = answer[1], OsType = answer[2] } : null;
			return res;
		}

		public VtpResult GetExtendedRealTimeInformation(out bool supported, out bool enabled)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "ExtendedRealTimeInformation");
			supported = res.Succeeded && bool.Parse(answer[1]);
			enabled = res.Succeeded && bool.Parse(answer[2]);
			return res;
		}

		public VtpResult GetHostName(out string hostName)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "HostName");
			hostName = res.Succeeded ? answer[1] : null;
			return res;
		}

		public VtpResult GetListOfInstalledApplications(out VtpApplicationList applications)
		{
			string[] answer;
			VtpResult res = mConnection.Request(out answer, "InstalledApplications");
			applications = res.Succeeded ? new VtpApplicationList(answer.Skip(1).Select(app => new RemoteApplication(mConnection, app.Split('|')))) : null;
			return res;
		}

		public VtpResult RebootDevice()
		{
			string[] answer;
			return mConnection.Request(out answer, "RebootDevice");
		}

		public void Release()
		{
			mConnection.Release();
		}
	}
}
