using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace RalraTra.Dicom.Pacs
{
    /// <summary>
    /// Checks that a DICOM application entity answers (the Verification service). The work runs
    /// in the background; RunWorkerCompleted reports success, or the error in its Error.
    /// </summary>
    public interface IVerificationScu
    {
        string CallingAETitle { get; set; }
        string RemoteAETitle { get; set; }
        string Peer { get; set; }
        int Port { get; set; }
        /// <summary>Seconds to wait for the answer.</summary>
        double Timeout { get; set; }

        event RunWorkerCompletedEventHandler RunWorkerCompleted;
        void RunWorkerAsync();
    }

    /// <summary>
    /// Creates service classes named in the settings.
    /// </summary>
    public static class ScuObjectFactory
    {
        /// <summary>
        /// An instance of the class named by its full name (optionally assembly-qualified) or by
        /// its name in this namespace; null when there is no such class, it is not a T, or it
        /// cannot be created.
        /// </summary>
        public static T CreateInstance<T>(string className) where T : class
        {
            if (string.IsNullOrEmpty(className))
                return null;
            try
            {
                var type = Type.GetType(className, false)
                           ?? typeof(ScuObjectFactory).Assembly.GetType(typeof(ScuObjectFactory).Namespace + "." + className, false)
                           ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
                return type == null ? null : Activator.CreateInstance(type) as T;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A verification that talks to no server, for trying the settings dialog without one: after
    /// TimeoutAfter seconds it fails with a <see cref="TimeoutException"/>, else after
    /// UnknownErrorAfter seconds with a <see cref="DicomPacsException"/>; when both are 0 the
    /// server answers.
    /// </summary>
    public class VerificationSimulator : BackgroundWorker, IVerificationScu
    {
        public string CallingAETitle { get; set; }
        public string RemoteAETitle { get; set; }
        public string Peer { get; set; }
        public int Port { get; set; }
        public double Timeout { get; set; }
        public double TimeoutAfter { get; set; }
        public double UnknownErrorAfter { get; set; }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            if (TimeoutAfter > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(TimeoutAfter));
                throw new TimeoutException(string.Format("No answer from {0} at {1}:{2}", RemoteAETitle, Peer, Port));
            }
            if (UnknownErrorAfter > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(UnknownErrorAfter));
                throw new DicomPacsException("Simulated failure of the verification");
            }
            base.OnDoWork(e);
        }
    }
}
