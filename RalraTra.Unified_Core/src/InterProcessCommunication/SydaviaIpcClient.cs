using System;
using System.Diagnostics;

namespace RalraTra.Unified_Core.InterProcessCommunication
{
    /// <summary>
    /// Provides methods for IPC communication on the client side
    /// </summary>
    /// <remarks>The client does not need to know the name of the server instance, just the callback instance identifier</remarks>
    public static class SydaviaIpcClient
    {
        /// <summary>
        /// Sends a message to the remote server
        /// </summary>
        /// <param name="server">The target server</param>
        /// <param name="callbackInstanceId">The SYDAVIA instance Id if specifying a callback server.</param>
        /// <param name="message">The message to be sent</param>
        public static void SendMessage(DexisIpcServer.ServerName server, string callbackInstanceId, DexisIpcServer.Message message)
        {
            // Failures such as no running server are swallowed and written to debug output only,
            // so callers get no signal that delivery failed.
            try
            {
                GetRemoteService(server, callbackInstanceId).ProcessMessage(new DexisMessageEventArgs(message));
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        public static void SendSecondInstanceNotice(DexisIpcServer.ServerName server, string[] commandLine)
        {
            // Errors are swallowed here too; a second launch cannot tell whether the primary
            // instance received its command line.
            try
            {
                GetRemoteService(server, null).ProcessSecondInstance(new SydaviaSecondInstanceEventArgs(commandLine));
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Gets the remote service from the specified server and callback instance ID
        /// </summary>
        /// <param name="server">The target server</param>
        /// <param name="instanceId">The instance ID of the callback server</param>
        /// <returns>The service to use for callbacks</returns>
        private static DexisIpcServer.RemoteMessageService GetRemoteService(DexisIpcServer.ServerName server, string instanceId)
        {
            // A null instanceId concatenates as nothing, so second-instance notices go to the bare
            // server name while callbacks append the instance id.
            string serverName = DexisIpcServer.LocalServerName(server) + instanceId;
            string remoteUri = string.Format("ipc://{0}{1}/{2}{3}", "DEXISRemote-", serverName, "DEXIS-RemoteStringPasser-", serverName);
            // Activator.GetObject only builds a proxy without contacting the server, so a missing
            // server surfaces on the first method call instead.
            return (DexisIpcServer.RemoteMessageService)Activator.GetObject(typeof(DexisIpcServer.RemoteMessageService), remoteUri);
        }

    }
}
