using System;
using System.Reflection;
using System.Threading;
using Vector.VTP;
using Vector.VTP.Control;

namespace ControlServiceConsole
{
	class AppProcessTracker
	{
		/// <summary>
		/// Contains Information about the device
		/// </summary>
		public class DeviceInformation
		{
			public VHardwareType hwType;
			public uint serialNumber;
			public uint articleNumber;
			public Version vtpVersion;
			public VOsInformation osInfo;
			public bool ertSupported;
			public bool ertEnabled;
			public string hostName;
		}

		/// <summary>
		/// Result code reported when the server is busy.
		/// </summary>
		const uint ErrOutOfResources = 0x83060006;

		GotDeviceTypeHandler mGotDeviceTypeHandler = null;

		public event GotDeviceTypeHandler GotDeviceType
		{
			add
			{
				lock (this)
				{
					mGotDeviceTypeHandler += value;

					// If we already have a device type, then raise this event now for that handler.
					if (mDeviceInformation != null)
					{
						// Handlers added after the information is known get it immediately, inside
						// the lock, so they never miss the event.
						value(this, mDeviceInformation);
					}
				}
			}
			remove
			{
				lock (this)
				{
					mGotDeviceTypeHandler -= value;
				}
			}
		}

		/// <summary>
		/// This event will be raised every time the AppProcessTracker has queried a new list
		/// of running processes from the deive.
		/// </summary>
		public event AppListChangedHandler AppListChanged;

		/// <summary>
		/// This event will be raised every time the connection to RPC is lost (every time the
		/// device probably reset).
		/// </summary>
		public event RpcDisconnectedHandler RpcDisconnected;

		/// <summary>
		/// Periodic timer to {re-)query the list of running processes.
		/// </summary>
		Timer mTimer = null;

		/// <summary>
		/// Time to reconnect.
		/// </summary>
		TimeSpan reconnectTime = new TimeSpan(0, 0, 1);

		/// <summary>
		/// This class uses the IControlServiceConnection to manage the connection
		/// to the device. We need to keep this reference around in order to release
		/// it when we're done with it.
		/// </summary>
		IControlServiceConnection mConnection = null;

		/// <summary>
		/// This class uses the IControlServiceClient to query the status from the device.
		/// </summary>
		IControlServiceClient mClient = null;

		/// <summary>
		/// This device information struct will hold information about the device.
		/// </summary>
		DeviceInformation mDeviceInformation = null;

		/// <summary>
		/// Interval in which (a new) list of running processes is to be queried from the device.
		/// </summary>
		TimeSpan intervalTime = new TimeSpan(0, 0, 5);

		/// <summary>
		/// Indicates that Control Server has the correct VTP Version for ertHmi
		/// </summary>
		bool controlServerHasSameVtpVersion = true;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public AppProcessTracker()
		{
			// GetEntryAssembly returns null when the entry point is unmanaged, which would throw
			// here.
			consoleVersion = Assembly.GetEntryAssembly().GetName().Version;
			startOfConnectBan = DateTime.Now;
			startOfConnectBanInUpdApps = DateTime.Now;
			// Setup timer
			lock (this)
			{
				// Set up last: the first tick waits for this lock, so it finds mTimer and the
				// fields above set.
				mTimer = new Timer(OnTimer, null, TimeSpan.Zero, intervalTime);
			}
		}

		/// <summary>
		/// Reboots the device through Control Server
		/// </summary>
		public void RebootDevice()
		{
			// Holds the same lock as the timer so a reboot cannot run while Cleanup is releasing
			// the client.
			lock (this)
			{
				if (mClient != null)
					mClient.RebootDevice();
			}
		}

		/// <summary>
		/// Try to connect to the Control Service running on the port. If we succeed
		/// we let the the boss know we can connect to any device - it's up to
		/// him to figure out where we are rquested to connect to.
		/// </summary>
		void Connect()
		{
			lock (this)
			{
				// Create control service connection
				if (!ControlAPI.CreateControlServiceConnection(new INetworkConnectionInfo("127.0.0.1", 12355), out mConnection).Succeeded)
				{
					Cleanup();
					return;
				}

				// Try to create a control service client
				if (!ControlAPI.CreateControlServiceClient(ref mConnection, out mClient).Succeeded)
				{
					Cleanup();
					return;
				}

				// A fresh object is needed because Cleanup sets the field to null and the out
				// parameters below write into it.
				mDeviceInformation = new DeviceInformation();

				// Retrieve some information from the client, this is used by the client to create a correct view.
				VtpResult res = mClient.GetHardwareInformation(out mDeviceInformation.serialNumber, out mDeviceInformation.articleNumber, out mDeviceInformation.hwType);
				blockedConnectionDueToResources = false;
				if (res.Succeeded == false)
				{
					var diff = DateTime.Now.Subtract(startOfConnectBan);
					// The busy result is tolerated only within ten seconds of the ban's start.
					if ((diff.TotalSeconds < 10) && (res.HRESULT == ErrOutOfResources))
					{
						// A busy server keeps the half-built client and skips the version, OS,
						// real-time and host queries, so mDeviceInformation keeps only whatever
						// the failed hardware call returned and GotDeviceType is not raised.
						blockedConnectionDueToResources = true;
						startOfConnectBan = DateTime.Now;
						// ignore
					}
					else
					{
						Cleanup();
						return;
					}
				}

				if (!blockedConnectionDueToResources)
				{
					Version consoleVtpVersion;
					res = mClient.GetVtpVersionInformation(out mDeviceInformation.vtpVersion, out consoleVtpVersion);
					if (res.Succeeded == false)
					{
						Cleanup();
						return;
					}

					controlServerHasSameVtpVersion = (mDeviceInformation.vtpVersion.Major == consoleVersion.Major) && (mDeviceInformation.vtpVersion.Minor == consoleVersion.Minor) && (mDeviceInformation.vtpVersion.Build == consoleVersion.Build);
					if (controlServerHasSameVtpVersion)
					{
						// We always need information from Control Server
						res = mClient.GetOperatingSystemInformation(out mDeviceInformation.osInfo);
						if (res.Succeeded == false)
						{
							Cleanup();
							return;
						}

						res = mClient.GetExtendedRealTimeInformation(out mDeviceInformation.ertSupported, out mDeviceInformation.ertEnabled);
						if (res.Succeeded == false)
						{
							Cleanup();
							return;
						}

						res = mClient.GetHostName(out mDeviceInformation.hostName);
						if (res.Succeeded == false)
						{
							Cleanup();
							return;
						}


						// And raise the got device type event in case anybody is interested.
						if (mGotDeviceTypeHandler != null)
						{
							EventExtensions.Raise(mGotDeviceTypeHandler, this, mDeviceInformation);
						}
					}
				}
			}

			// Runs outside the lock, so the first list query after connecting is not serialized
			// with the timer's queries.
			UpdateApps();
		}

		DateTime startOfConnectBan;
		DateTime startOfConnectBanInUpdApps;
		Version consoleVersion;
		bool blockedConnectionDueToResources;

		/// <summary>
		/// Cleanup after error.
		/// </summary>
		void Cleanup()
		{
			if (mClient != null)
			{
				mClient.Release();
				mClient = null;
			}

			if (mConnection != null)
			{
				mConnection.Release();
				mConnection = null;
			}

			// Null marks that no device is known; new GotDeviceType subscribers are then not
			// called until the next successful connect.
			mDeviceInformation = null;

			if (RpcDisconnected != null)
			{
				EventExtensions.Raise(RpcDisconnected, this);
			}

			// switch to reconnect timing
			mTimer.Change(reconnectTime, intervalTime);
		}

		/// <summary>
		/// Timer event handler.
		/// </summary>
		/// <param name="stateInfo">state information for the timer?</param>
		void OnTimer(object stateInfo)
		{
			lock (this)
			{
				UpdateApps();
			}
		}

		/// <summary>
		/// Try to update apps.
		/// </summary>
		void UpdateApps()
		{

			// Do we have a client?
			if (mClient != null)
			{
				// On a version mismatch the client stays connected but no application lists are
				// ever queried, and the connection is never retried.
				if (!controlServerHasSameVtpVersion)
					return;

				// Query the application list.
				VtpApplicationList lApps;
				VtpResult res = mClient.GetListOfInstalledApplications(out lApps);
				if (res.Succeeded)
				{
					if (AppListChanged != null)
					{
						EventExtensions.Raise(AppListChanged, this, lApps);
					}
					if (blockedConnectionDueToResources)
					{
						var diff = DateTime.Now.Subtract(startOfConnectBanInUpdApps);
						// A busy connect is kept for roughly ten seconds of successful list
						// queries; then Cleanup drops the client so the next tick reconnects and
						// retries the full hardware query.
						if ((diff.TotalSeconds > 9))
						{
							startOfConnectBanInUpdApps = DateTime.Now;
							Cleanup();
						}
						// ignore
					}
					// else OK
				}
				// 9 Sekunden wegen IControlServiceClient_GetHardwareInformation
				// "Please try again as the server is busy. No settings were changed during this command."
				else if ((DateTime.Now.Subtract(startOfConnectBanInUpdApps).TotalSeconds > 9) || (res.HRESULT != ErrOutOfResources))
				{
					startOfConnectBanInUpdApps = DateTime.Now;
					Cleanup();
				}
			}
			else
			{
				// No client, so let's try to setup a new connection. Will
				// raise events if that works.
				Connect();
			}
		}
	}
}
