using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// A pty pair from socat, the serial device stand-in: the program opens Port, the test plays
    /// the device on the other end. Mono's SerialPort never raises DataReceived, so Arrive writes
    /// at the device end and raises the port's own event, as a device and the runtime would.
    /// </summary>
    sealed class Pty : IDisposable
    {
        private readonly Process _Socat;
        private readonly FileStream _Device;

        public string Port { get; private set; }

        public Pty()
        {
            string name = Path.Combine(Path.GetTempPath(), "tty" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Port = name + "App";
            _Socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}Device", Port, name)) { UseShellExecute = false });
            Wait.Until(() => File.Exists(Port) && File.Exists(name + "Device"));
            _Device = new FileStream(name + "Device", FileMode.Open, FileAccess.ReadWrite);
        }

        /// <summary>
        /// Reads what the program wrote, waiting up to five seconds for the count.
        /// </summary>
        public byte[] Read(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            Task task = Task.Run(() => { while (read < count) read += _Device.Read(buffer, read, count - read); });
            task.Wait(5000);
            return read == count ? buffer : new byte[0];
        }

        public void Arrive(SerialPort port, byte[] data)
        {
            _Device.Write(data, 0, data.Length);
            _Device.Flush();
            Wait.Until(() => port.BytesToRead >= data.Length);
            Raise(port);
        }

        public static void Raise(SerialPort port)
        {
            object args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null).Invoke(port, new[] { args });
        }

        public void Dispose()
        {
            _Device.Dispose();
            _Socat.Kill();
        }
    }
}
