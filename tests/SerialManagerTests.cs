/*
 * Tests SerialManager's static registry of open ports, its writes, and how it hands data to
 * listeners, using pty pairs as the devices. Listener is a Control that records the text it
 * receives, the thread it ran on and the Invoked flag, so a call marshalled to the UI thread can
 * be told apart from a direct call. The last test checks SerialPortInfo's fixed-size receive
 * buffer on its own.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Meltatra.SerialPortManager;
using Xunit;

namespace Tests
{
    class Listener : Control, ISerialPortListener
    {
        /// <summary>
        /// Each delivery is appended, so two arrivals to the same listener read as one string.
        /// </summary>
        public string Received = "";
        public int ThreadId;
        public bool Invoked;

        /// <summary>
        /// Only the first e.Count bytes of e.Buffer belong to this delivery.
        /// </summary>
        public void OnReceivedSerial(ReceivedSerialEventArgs e)
        {
            Received += Encoding.ASCII.GetString(e.Buffer, 0, e.Count);
            ThreadId = Thread.CurrentThread.ManagedThreadId;
            Invoked = e.Invoked;
        }
    }

    [Collection("OpSpec")]
    public class SerialManagerTests
    {
        [Fact]
        public void OpenWithDefaultsOrSettings_ReopenClosesTheOld_CloseAndCloseAll()
        {
            using (Pty first = new Pty())
            using (Pty second = new Pty())
            {
                SerialManager.Open(first.Port);
                SerialPort port = SerialManager.GetSerialPort(first.Port);
                Assert.True(port.IsOpen);
                // Opening by name alone gives 9600 baud, no parity, 8 data bits and one stop bit,
                // with RTS and DTR on.
                Assert.Equal(new object[] { 9600, Parity.None, 8, StopBits.One, true, true }, new object[] { port.BaudRate, port.Parity, port.DataBits, port.StopBits, port.RtsEnable, port.DtrEnable });

                // Opening a name that is already listed closes the old SerialPort object and lists
                // a new one with the given settings.
                SerialManager.Open(BaudRates.br19200, Parity.Even, DataBits.db7BITS, StopBits.Two, first.Port, second.Port);
                Assert.False(port.IsOpen);
                SerialPort reopened = SerialManager.GetSerialPort(first.Port);
                Assert.Equal(new object[] { 19200, Parity.Even, 7, StopBits.Two }, new object[] { reopened.BaudRate, reopened.Parity, reopened.DataBits, reopened.StopBits });

                SerialManager.Close(first.Port);
                // Close removes only that name, so GetSerialPort returns null for it while the
                // other port stays listed.
                Assert.Null(SerialManager.GetSerialPort(first.Port));
                Assert.NotNull(SerialManager.GetSerialPort(second.Port));
                SerialManager.CloseAll();
                Assert.Null(SerialManager.GetSerialPort(second.Port));
            }
        }

        [Fact]
        public void WriteSendsAStringOrBytesToTheNamedPorts()
        {
            using (Pty first = new Pty())
            using (Pty second = new Pty())
            {
                SerialManager.Open(first.Port, second.Port);
                try
                {
                    SerialManager.Write("hello\r\n", first.Port, second.Port);
                    // The same string reaches both named ports, and Read waits for all seven
                    // bytes.
                    Assert.Equal("hello\r\n", Encoding.ASCII.GetString(first.Read(7)));
                    Assert.Equal("hello\r\n", Encoding.ASCII.GetString(second.Read(7)));

                    SerialManager.Write(new byte[] { 0x02, 0x41, 0x03 }, second.Port);
                    Assert.Equal(new byte[] { 0x02, 0x41, 0x03 }, second.Read(3));
                }
                finally
                {
                    SerialManager.CloseAll();
                }
            }
        }

        [Fact]
        public void ListenersGetTheirPortsDataWhileActive_ControlsOnTheirUiThreadUnlessIgnoreInvoke()
        {
            using (Pty first = new Pty())
            using (Pty second = new Pty())
            using (Listener onFirst = new Listener())
            using (Listener onSecond = new Listener())
            using (Listener paused = new Listener())
            using (Listener direct = new Listener())
            {
                // onFirst and paused need window handles because their calls are marshalled to
                // this thread. direct gets no handle and is still called, on the arrival thread.
                onFirst.CreateControl();
                paused.CreateControl();
                SerialManager.Open(first.Port, second.Port);
                SerialManager.StartListen(onFirst, true, first.Port);
                SerialManager.StartListen(onSecond, true, second.Port);
                // Registering with false leaves paused inactive, so it receives nothing until
                // ResumeListen.
                SerialManager.StartListen(paused, false, first.Port);
                SerialManager.StartListen(direct, true, true, first.Port);
                SerialPort port = SerialManager.GetSerialPort(first.Port);
                try
                {
                    // The arrival thread does not wait for the UI thread, which may be busy closing
                    // the port.
                    Thread arrival = new Thread(() => first.Arrive(port, Encoding.ASCII.GetBytes("A1")));
                    arrival.Start();
                    Assert.True(arrival.Join(5000));
                    // onFirst's call is marshalled, so it lands only when this thread pumps
                    // messages, while direct has already run on the arrival thread.
                    Assert.True(Ui.Pump(() => onFirst.Received == "A1"));
                    Assert.True(onFirst.Invoked);
                    Assert.Equal(Thread.CurrentThread.ManagedThreadId, onFirst.ThreadId);
                    Assert.Equal("A1", direct.Received);
                    Assert.False(direct.Invoked);
                    Assert.Equal(arrival.ManagedThreadId, direct.ThreadId);
                    // onSecond listens on the other port, so it stays empty.
                    Assert.Equal("", onSecond.Received);
                    Assert.Equal("", paused.Received);

                    SerialManager.ResumeListen(paused);
                    SerialManager.StopListen(onFirst);
                    SerialManager.StopListen(direct);
                    // This time Arrive runs on the test thread, and paused is the only listener
                    // still on the first port.
                    first.Arrive(port, Encoding.ASCII.GetBytes("B2"));

                    Assert.True(Ui.Pump(() => paused.Received == "B2"));
                    // onFirst keeps its earlier text, which shows that StopListen took effect.
                    Assert.Equal("A1", onFirst.Received);

                    // A port closed by another thread while the manager still lists it: the
                    // arrival is dropped, not thrown on the event thread.
                    port.Close();
                    Pty.Raise(port);
                }
                finally
                {
                    SerialManager.StopListen(onSecond);
                    SerialManager.StopListen(paused);
                    SerialManager.CloseAll();
                }
            }
        }

        [Fact]
        public void SerialPortInfoGathersBytesUntilFull()
        {
            // The third argument sets the buffer size, so two bytes fill it and a third byte
            // throws.
            SerialPortInfo info = new SerialPortInfo("x", null, 2);
            info.AddBuffer(1);
            info.AddBuffer(2);
            Assert.Equal(new byte[] { 1, 2 }, info.Buffer);
            Assert.Throws<Exception>(() => info.AddBuffer(3));

            // ClearBuffer resets the offset, so the next byte goes to index 0.
            info.ClearBuffer();
            info.AddBuffer(9);
            Assert.Equal(1, info.BufferOffset);
            Assert.Equal(9, info.Buffer[0]);
        }
    }
}
