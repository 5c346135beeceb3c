using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;

namespace RalraTra.Unified_Core.InterProcessCommunication
{
    public class DexisIpcServer
    {
        /// <summary>
        /// Represents the DEXis remote server.
        /// </summary>
        public static RemoteServer Server;

        public enum ServerName
        {
            [Description("Patient_Administration")]
            PatientAdministration,

            [Description("DEXIS_Standalone")]
            DexisStandalone,

            [Description("DEXvideo")]
            DexVideo,

            [Description("DEXcos")]
            DexCos,

            [Description("DEXimplant")]
            DexImplant,
        }

        /// <summary>
        /// Defines the current type of dexis remote server. Can be either <see cref="Primary"/> or <see cref="Secondary"/>.
        /// </summary>
        public enum RemoteServerType
        {
            /// <summary>
            /// Use this to designate a primary DEXis remote server.
            /// </summary>
            Primary,

            /// <summary>
            /// Use this to designate a secondary DEXis remote server.
            /// </summary>
            Secondary,
        }

        /// <summary>
        /// Gives the representation of a local server name.
        /// </summary>
        /// <returns>A local server name.</returns>
        public static string LocalServerName(ServerName server)
        {
            // The session id keeps separate logon sessions on one machine from colliding. For
            // example, DexCos in session 2 becomes "DEXcos-2".
            return Utility.GetEnumDescription(server) + "-" + Process.GetCurrentProcess().SessionId;
        }


        private static IpcChannel channel;
        private static string serverInstanceId;


        /// <summary>
        /// Instance ID of the DEXis remote server.
        /// </summary>
        public static string ServerInstanceId
        {
            get{ return serverInstanceId; }
            private set{ serverInstanceId = value; }
        }


        /// <summary>
        /// Registers the DEXis remote server for the given server name.
        /// </summary>
        /// <param name="server">Server name of dexis remote we want to register.</param>
        /// <param name="serverType">The type of the server to register.</param>
        /// <param name="onRegisterFailure">The action to perform if registration fails.
        /// If null then exceptions will be raised on registration failure.</param>
        /// <remarks>
        /// If the server for the given name is already registered, nothing gets
        /// re-registered.
        /// </remarks>
        public static bool RegisterServer(ServerName server, RemoteServerType serverType, Action onRegisterFailure)
        {
            try
            {
                // Registration only happens when neither a channel nor a server exists. A repeat
                // call returns true without doing anything, even if it passes a different name or
                // type.
                if (channel == null && Server == null)
                {
                    // Get the server and session name to create a unique name for this session.
                    string machineAndSessionName = LocalServerName(server);

                    // only for secondary
                    if (serverType == RemoteServerType.Secondary)
                    {
                        // The static id is appended to rather than replaced. Each Secondary
                        // registration made after an unregister adds another 32-character Guid,
                        // and a later Primary registration still carries the ids already appended.
                        ServerInstanceId += Guid.NewGuid().ToString("N");
                    }
                    machineAndSessionName += ServerInstanceId;

                    // Each session gets its own endpoint so that the remoting servers running
                    // in different sessions of the current machine are distinguishable from each other.
                    // Only processes running under the current user may connect to the endpoint.
                    IDictionary channelProperties = new Hashtable();
                    channelProperties["portName"] = "DEXISRemote-" + machineAndSessionName;
                    using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
                    {
                        // The channel is limited to the current user account, so other users'
                        // processes in the same session cannot connect.
                        channelProperties["authorizedGroup"] = currentIdentity.Name;
                    }

                    // A Low filter level restricts which types the binary formatter will
                    // deserialize from incoming calls.
                    BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider
                                                                           {
                                                                               TypeFilterLevel = TypeFilterLevel.Low
                                                                           };

                    channel = new IpcChannel(channelProperties, null, serverProvider);

                    ChannelServices.RegisterChannel(channel, false);
                    // unique name of server for this session
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteMessageService),
                                                                       "DEXIS-RemoteStringPasser-" + machineAndSessionName,
                                                                       WellKnownObjectMode.SingleCall);
                    Server = new RemoteServer();
                }
                return true;
            }
            catch(Exception)
            {
                if (onRegisterFailure != null)
                {
                    onRegisterFailure();
                }
                else
                {
                    throw;
                }
            }
            return false;
        }

        public static void UnRegisterServer()
        {
            // If the channel has been registered then unregister it.
            if (channel != null && Server != null)
            {
                // Clearing both fields lets RegisterServer set up the channel again. The
                // well-known service type registration is not removed here.
                ChannelServices.UnregisterChannel(channel);
                channel = null;
                Server = null;
            }
        }

        /// <summary>
        /// Represents the DEXis remote message service.
        /// Passes a DEXis message on to the DEXis remote server for processing.
        /// </summary>
        public class RemoteMessageService : MarshalByRefObject
        {
            public void ProcessMessage(DexisMessageEventArgs message)
            {
                // This relies on Server having been set by RegisterServer. Calls that arrive after
                // UnRegisterServer find Server null.
                Server.ProcessMessage(message);
            }

            public void ProcessSecondInstance(SydaviaSecondInstanceEventArgs commandLine)
            {
                Server.ProcessSecondInstance(commandLine);
            }
        }

        public enum Message
        {
            None,
            ApplicationExit,
            PatientAdminActivate,
            LaunchDexVideoStillCapture,
            LaunchDexVideoMotionCapture,
            ImportDexVideoImages,
            ImportDexVideoMovies,
            ImportDexVideoImagesAndMovies,
            ImportDexCosImages
        }
    }
}
