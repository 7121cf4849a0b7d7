using System.ComponentModel;
using System.IO;

namespace System.ServiceProcess
{
    /// <summary>
    /// Stand-in for the Windows service control manager, which these machines lack (the
    /// framework's ServiceController throws NotImplementedException under Mono). A service's state
    /// is kept in the file &lt;ServiceName&gt;.service beside the program, so it lasts across runs;
    /// Start makes it Running and Stop makes it Stopped. A service never started is Stopped.
    /// Status is read once and kept until Refresh or WaitForStatus, as the real controller does.
    /// </summary>
    public class ServiceController : Component
    {
        private ServiceControllerStatus? _Status;

        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get
            {
                if (_Status == null)
                {
                    _Status = StoredStatus;
                }
                return _Status.Value;
            }
        }

        private ServiceControllerStatus StoredStatus
        {
            get
            {
                string path = StatePath;
                return File.Exists(path)
                    ? (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(path).Trim())
                    : ServiceControllerStatus.Stopped;
            }
        }

        private string StatePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServiceName + ".service"); }
        }

        public void Refresh()
        {
            _Status = null;
        }

        public void Start()
        {
            if (StoredStatus != ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException(string.Format("Cannot start service {0}: it is {1}.", ServiceName, StoredStatus));
            }
            File.WriteAllText(StatePath, ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            if (StoredStatus != ServiceControllerStatus.Running)
            {
                throw new InvalidOperationException(string.Format("Cannot stop service {0}: it is {1}.", ServiceName, StoredStatus));
            }
            File.WriteAllText(StatePath, ServiceControllerStatus.Stopped.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            Refresh();
            if (Status != desiredStatus)
            {
                throw new TimeoutException(string.Format("Service {0} did not reach {1}.", ServiceName, desiredStatus));
            }
        }
    }

    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }
}
