/*
 * Raises received messages and second-instance command lines as events, and does nothing when
 * there are no subscribers.
 */
using System;

namespace RalraTra.Unified_Core.InterProcessCommunication
{
    public class RemoteServer
    {
        public event EventHandler<DexisMessageEventArgs> MessageReceived;
        public event EventHandler<SydaviaSecondInstanceEventArgs> StartupSecondInstance;

        public void ProcessMessage(DexisMessageEventArgs e)
        {
            if (null != MessageReceived)
            {
                // Both raise methods lock this same object, so their handlers never run
                // concurrently with each other.
                lock (this)
                    MessageReceived(this, e);
            }
        }

        public void ProcessSecondInstance(SydaviaSecondInstanceEventArgs commandLine)
        {
            if (null != StartupSecondInstance)
            {
                lock (this)
                    StartupSecondInstance(this, commandLine);
            }
        }
    }
}
