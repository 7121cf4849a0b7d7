/*
 * Checks that a barcode arriving on the serial port makes the main form show that serial number's
 * model, and that each scan writes one line to the dated scan log. The test gives the form a pty
 * port and applies the settings so the form opens the port and listens. It then plays two scans,
 * one whole and one split over two arrivals. The first half alone must leave the model unchanged,
 * so the form has to keep bytes between arrivals until the closing byte.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ELROTOR.KD.OpSpecDisplayApp;
using Meltatra.SerialPortManager;
using Meltatra.Windows.Controls;
using Xunit;

namespace Tests
{
    [Collection("OpSpec")]
    public class OpSpecScanTests
    {
        /// <summary>
        /// Arrive runs on its own thread, as a real arrival would, and the join limits it to five
        /// seconds. DoEvents then lets the form handle anything that was posted to the UI thread.
        /// </summary>
        private static void Arrive(Pty pty, SerialPort port, string data)
        {
            Thread arrival = new Thread(() => pty.Arrive(port, Encoding.ASCII.GetBytes(data)));
            arrival.Start();
            Assert.True(arrival.Join(5000));
            Application.DoEvents();
        }

        [Fact]
        public void AScannedBarcodeShowsItsModel_AndIsLogged_EvenWhenSplitOverTwoArrivals()
        {
            string log = Path.Combine(Application.StartupPath, "Logs", "Scan", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            File.Delete(log);
            using (Pty pty = new Pty())
            {
                Config config = OpSpec.Reset(terminal: "T0201");
                config.SerialPort.PortName = pty.Port;
                // 0 stands for the default interval.
                config.Interval = 0;
                using (FormMain form = new FormMain())
                {
                    // Reading Handle creates the form's window, so calls that are marshalled to
                    // the form's thread have a window to reach.
                    IntPtr handle = form.Handle;
                    OpSpec.Connect();
                    Ui.Call(form, "ApplyConfig");
                    SerialPort port = SerialManager.GetSerialPort(pty.Port);
                    try
                    {
                        // Each frame wraps the serial number between a 0x02 byte and a 0x03 byte.
                        Arrive(pty, port, "\u0002SN100-0001\u0003");
                        Assert.Equal("M-100", Ui.Get<TransparentControl>(form, "lblModelCode").Text);

                        Arrive(pty, port, "\u0002SN200-");
                        Assert.Equal("M-100", Ui.Get<TransparentControl>(form, "lblModelCode").Text);
                        Arrive(pty, port, "0001\u0003");
                        Assert.Equal("M-200", Ui.Get<TransparentControl>(form, "lblModelCode").Text);
                        Assert.Equal("Rotor 200 Heavy", Ui.Get<TransparentControl>(form, "lblModelName").Text);

                        string[] lines = File.ReadAllLines(log);
                        Assert.StartsWith(pty.Port + " : SN100-0001,", lines[0]);
                        Assert.StartsWith(pty.Port + " : SN200-0001,", lines[1]);
                    }
                    finally
                    {
                        // Listening stops before the ports close, so the tests that follow start
                        // with no listeners and no open ports.
                        SerialManager.StopListen(form);
                        SerialManager.CloseAll();
                    }
                }
            }
        }
    }
}
