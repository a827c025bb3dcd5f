using System;
using System.ComponentModel;

using Vector.VTP.Control;

namespace ControlServiceConsole {
    delegate void GotDeviceTypeHandler(object sender, AppProcessTracker.DeviceInformation deviceInfo);

    delegate void AppListChangedHandler(object sender, VtpApplicationList appList);

    delegate void RpcDisconnectedHandler(object sender);

    static class EventExtensions {
        /// <summary>
        /// Calls each handler of the invocation list. A handler whose target is a control on another
        /// thread is queued to that thread with BeginInvoke, so the tracker's timer thread never waits
        /// for the UI thread while it holds its lock; the others are called directly.
        /// </summary>
        public static void Raise(Delegate handler, params object[] args) {
            foreach (Delegate single in handler.GetInvocationList()) {
                ISynchronizeInvoke target = single.Target as ISynchronizeInvoke;
                if (target != null && target.InvokeRequired)
                    target.BeginInvoke(single, args);
                else
                    single.DynamicInvoke(args);
            }
        }
    }
}
