using System;

namespace RalraTra.Unified_Core.InterProcessCommunication
{
    /// <summary>
    /// A message passed to the remote server of another instance.
    /// </summary>
    [Serializable]
    public class DexisMessageEventArgs : EventArgs
    {
        public DexisMessageEventArgs(DexisIpcServer.Message message)
        {
            Message = message;
        }

        public DexisIpcServer.Message Message { get; private set; }
    }
}
