using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace RegistryUtils
{
    /// <summary>
    /// Indicates the events that may trigger notifications when monitoring a registry key that 
    /// is using the <see cref="RegistryMonitor"/> class.
    /// </summary>
    [Flags()]
    public enum RegChangeNotifyFilter : int
    {
        Key = (1 << 0),
        Attribute = (1 << 1),
        Value = (1 << 2),
        Security = (1 << 3)
    }

    /// <summary>
    /// Raises RegChanged, on a background thread, each time the watched key, a value of it or
    /// anything below it changes. The key stays the caller's to close.
    /// </summary>
    public class RegistryMonitor
    {
        [DllImport("advapi32.dll", EntryPoint = "RegNotifyChangeKeyValue")]
        private static extern int RegNotifyChangeKeyValue(SafeRegistryHandle hKey, bool bWatchSubtree, RegChangeNotifyFilter dwNotifyFilter, SafeWaitHandle hEvent, bool fAsynchronous);

        private RegistryKey registryKey;
        private ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread thread;

        public event EventHandler RegChanged;

        public RegistryMonitor(RegistryKey registryKey)
        {
            this.registryKey = registryKey;
        }

        public bool IsMonitoring
        {
            get { return thread != null; }
        }

        public void Start()
        {
            stopEvent.Reset();
            thread = new Thread(Monitor);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Signals the watcher thread and returns without waiting for it, since the thread may be
        /// blocked in a RegChanged handler that waits on the caller's thread.
        /// </summary>
        public void Stop()
        {
            stopEvent.Set();
            thread = null;
        }

        private void Monitor()
        {
            using (AutoResetEvent changedEvent = new AutoResetEvent(false))
            {
                WaitHandle[] waitHandles = new WaitHandle[] { stopEvent, changedEvent };
                // Each notification is good for one change, so the watch is renewed every turn.
                while (RegNotifyChangeKeyValue(registryKey.Handle, true, RegChangeNotifyFilter.Key | RegChangeNotifyFilter.Value, changedEvent.SafeWaitHandle, true) == 0)
                {
                    if (WaitHandle.WaitAny(waitHandles) == 0)
                    {
                        break;
                    }
                    EventHandler handler = RegChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
