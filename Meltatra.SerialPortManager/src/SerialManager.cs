/*
 * Manages a process-wide set of open serial ports and the listeners that receive their data, all
 * through static members and two shared lists, each locked on itself. Open closes any existing
 * entry for each port name, then creates, configures and opens a SerialPort and records it; Write
 * and GetSerialPort find entries by name. When a port raises DataReceived, the handler finds its
 * entry and reads the pending bytes. It then copies the matching active listeners under the
 * listener lock and calls them outside it, either directly or through Control.BeginInvoke for
 * listeners that are controls. Close and CloseAll remove entries and dispose them, which closes
 * their ports.
 */
using System;

using System.Collections.Generic;

using System.Text;

using System.IO.Ports;

using System.Windows.Forms;



namespace Meltatra.SerialPortManager

{

    public class SerialManager

    {

        /// <summary>
        /// Matches InvokeOnReceivedSerial so it can be passed to Control.BeginInvoke with the
        /// listener and event args as its arguments.
        /// </summary>
        private delegate void ReceivedSerialInvoke(ISerialPortListener listener, ReceivedSerialEventArgs e);

        /// <summary>
        /// Created once and reused for every BeginInvoke call.
        /// </summary>
        private static ReceivedSerialInvoke _InvokeOnReceivedSerial = new ReceivedSerialInvoke(InvokeOnReceivedSerial);

        /// <summary>
        /// Per-port buffer capacity used by the enum-based Open overloads and by the SerialPortInfo
        /// constructor that takes no size.
        /// </summary>
        public static int DefaultMaxBuffer = 1024;


        /// <summary>
        /// Zero or negative leaves the SerialPort default in place; it is read only when a port is
        /// opened, so a change affects later opens only.
        /// </summary>
        public static int ReadBufferSize { get; set; }

        /// <summary>
        /// Same rule as ReadBufferSize, applied to the output buffer.
        /// </summary>
        public static int WriteBufferSize { get; set; }


        /// <summary>
        /// Each list is also the lock object that guards it.
        /// </summary>
        private static List<SerialListenerInfo> _Listeners = new List<SerialListenerInfo>();
        private static List<SerialPortInfo> _SerialPorts = new List<SerialPortInfo>();


        /// <summary>
        /// Turns the text into bytes with the system default encoding.
        /// </summary>
        public static void Write(string data, params string[] ports)
        {
            Write(data, System.Text.Encoding.Default, ports);
        }


        public static void Write(string data, System.Text.Encoding encoding, params string[] ports)
        {
            Write(encoding.GetBytes(data), ports);
        }

        public static void Write(byte[] buffer, params string[] ports)
        {
            Write(buffer, 0, buffer.Length, ports);
        }

        /// <summary>
        /// Writes the same byte range to every entry whose name equals one of the given names.
        /// Unknown names are skipped and a name given twice is written twice. An exception from one
        /// port's Write leaves the method, so ports after it get nothing. The port lock is held
        /// throughout, so Open, Close and the data handler's lookup wait for all writes.
        /// </summary>
        public static void Write(byte[] buffer, int offset, int count, params string[] ports)
        {
            // lock
            lock(_SerialPorts)
            {
                foreach(string port in ports)
                {
                    foreach(SerialPortInfo s in _SerialPorts)
                    {
                        // Exact, case-sensitive comparison with the name the entry was opened
                        // under.
                        if(port == s.Port)
                        {
                            s.SerialPort.Write(buffer, offset, count);
                        }
                    }
                }            
            }
        }


        /// <summary>
        /// Private constructor; the class is used through its static members.
        /// </summary>
        private SerialManager()
        {
        }


        /// <summary>
        /// Lists ports present on the machine, whether or not this manager has opened them.
        /// </summary>
        public static string[] GetComports()
        {
            return SerialPort.GetPortNames();
        }


        /// <summary>
        /// Returns the SerialPort of the first entry with that name, or null when no entry has that
        /// name.
        /// </summary>
        public static SerialPort GetSerialPort(string comport)
        {
            lock (_SerialPorts)
            {
                foreach (SerialPortInfo i in _SerialPorts)
                {
                    if (i.Port == comport)
                    {
                        return i.SerialPort;
                    }
                }

                return null;
            }
        }


        /// <summary>
        /// Attached to every port opened by OpenRealSerialPort; SerialPort raises it on its own
        /// event thread, not the UI thread.
        /// </summary>
        private static void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
             if(_SerialPorts == null)
            {
                // empty connectios.. nop
                return;
            }

            SerialPortInfo info = null;

            lock(_SerialPorts)
            {
                foreach (SerialPortInfo i in _SerialPorts)
                {
                    // Matched by reference, since the sender is the SerialPort instance itself.
                    if (i.SerialPort == sender)
                    {
                        info = i;
                        break;
                    }
                }

            }
            // For example, a port that Close already removed before this event ran.
            if(info == null)
            {
                // cannot find info
                // nothing todo
                return;
            }





            


            // Any failure while reading or while matching listeners discards this read for all
            // listeners.
            try
            {

                // Reads whatever is buffered right now, so one message can arrive split over
                // several calls. A port closed meanwhile throws here and the data is dropped.
                byte[] buffer = new byte[info.SerialPort.BytesToRead];
                int count = info.SerialPort.Read(buffer, 0, buffer.Length);

                // Listeners are collected first and called after the lock is released, so a
                // callback that changes the listener list does not disturb this enumeration.
                List<SerialListenerInfo> fireEvents = new List<SerialListenerInfo>();

                // FireEvents
                lock (_Listeners)
                {
                    foreach (SerialListenerInfo s in _Listeners)
                    {
                        if (s.Active)
			{
                        	// Compared with the name the entry was opened under, not with
                        	// SerialPort.PortName.
                        	if (Array.IndexOf(s.ListenPorts, info.Port) >= 0)
                        	{
                        	    fireEvents.Add(s);
                        	}

			}

                    }

                }




                foreach (SerialListenerInfo li in fireEvents)
                {

                    // Null when the listener is not a Windows Forms control, which sends it down
                    // the direct-call path.
                    Control control = (li.Listener as Control);

                    // Each listener has its own try, so one that throws does not stop delivery to
                    // the rest.
                    try
                    {

                        // A control with IgnoreInvoke set is called directly on the serial thread,
                        // like a listener that is not a control.
                        if (control != null && !li.IgnoreInvoke)
                        {
                            // Disposed controls are skipped; BeginInvoke would throw on them.
                            if (!control.IsDisposed)
                            {

                                // BeginInvoke does not wait for the UI thread, which may itself
                                // be closing this port. All listeners share the same buffer array.
                                control.BeginInvoke(_InvokeOnReceivedSerial, li.Listener, new ReceivedSerialEventArgs(info, buffer, count, true));
                            }

                            
                        }
                        else
                        {
                            // Synchronous call: the next listener and the next read wait until it
                            // returns.
                            li.Listener.OnReceivedSerial(new ReceivedSerialEventArgs(info, buffer, count));
                        }

                    }

                    catch { }


                }


            }

            catch { }



            


        }


        /// <summary>
        /// Runs on the UI thread; a failing handler is ignored there too.
        /// </summary>
        private static void InvokeOnReceivedSerial(ISerialPortListener listener, ReceivedSerialEventArgs e)
        {
            try
            {
                listener.OnReceivedSerial(e);
            }
            catch { }
        }




        /// <summary>
        /// Closes and disposes every open port and empties the port list; listener registrations
        /// are kept.
        /// </summary>
        public static void CloseAll()
        {
            // Entries are copied first because removing from _SerialPorts while enumerating it
            // would throw.
            List<SerialPortInfo> portlist = new List<SerialPortInfo>();
            
            // lock
            lock (_SerialPorts)
            {
                // add all
                foreach(SerialPortInfo i in _SerialPorts)
                {
                    portlist.Add(i);
                }

                // remove..
                foreach(SerialPortInfo i in portlist)
                {
                    // remove from list
                    _SerialPorts.Remove(i);
                    // close and dispose
                    i.Dispose();
                }

                // clear port list
                portlist.Clear();
            }

        }


        /// <summary>
        /// Removes and disposes every entry with exactly this name, and does nothing when none
        /// matches. Open calls it while holding the same lock, which works because C# locks are
        /// reentrant on one thread.
        /// </summary>
        public static void Close(string port)
        {
             List<SerialPortInfo> portlist = new List<SerialPortInfo>();
            
            // lock
            lock (_SerialPorts)
            {
                // add all
                foreach(SerialPortInfo i in _SerialPorts)
                {
                    if (port == i.Port){
                        portlist.Add(i);
                    }
                }

                // remove..
                foreach(SerialPortInfo i in portlist)
                {
                    // remove from list
                    _SerialPorts.Remove(i);
                    // close and dispose
                    i.Dispose();
                }

                // clear port list
                portlist.Clear();
            }

        }



        /// <summary>
        /// Linear search by reference; returns the first registration for this listener, or null.
        /// </summary>
        private static SerialListenerInfo GetListener(ISerialPortListener listener)
        {
            SerialListenerInfo li = null;
            lock (_Listeners)
            {

                foreach (SerialListenerInfo i in _Listeners)
                {

                    if (i.Listener == listener)
                    {

                        li = i;
                        break;
                    }


                }


            }

            return li;
        }


        public static void StartListen(ISerialPortListener listener, bool active, params string[] listenPorts)
        {
            StartListen(listener, active, false, listenPorts);
        }

        /// <summary>
        /// For a listener that is already registered, only its ports and Active flag are replaced;
        /// the IgnoreInvoke argument is ignored and the earlier value stays.
        /// </summary>
        public static void StartListen(ISerialPortListener listener, bool active, bool IgnoreInvoke, params string[] listenPorts)
        {
            SerialListenerInfo li = GetListener(listener);

            if (li != null)

            {

                li.ListenPorts = listenPorts;

                li.Active = active;

                return;

            }


            // add...

            lock (_Listeners)
            {

                li = new SerialListenerInfo(listener, listenPorts);

                li.Active = active;
                li.IgnoreInvoke = IgnoreInvoke;

                _Listeners.Add(li);

            }

        }



        /// <summary>
        /// Removes the registration entirely. Setting Active to false instead keeps the
        /// registration so ResumeListen can enable it again.
        /// </summary>
        public static void StopListen(ISerialPortListener listener)

        {

            SerialListenerInfo li = GetListener(listener);

            if (li == null)

            {

                return;

            }



            lock (_Listeners)

            {

                _Listeners.Remove(li);

            }

        }



        /// <summary>
        /// Enables an inactive registration and keeps its ports and IgnoreInvoke; does nothing for
        /// a listener that was never registered or was removed by StopListen.
        /// </summary>
        public static void ResumeListen(ISerialPortListener listener)

        {

            SerialListenerInfo li = GetListener(listener);



            if (li != null)

            {

                if (!li.Active)

                {

                    li.Active = true;

                }



            }



        }



        /// <summary>
        /// Defaults: 9600 baud, no parity, 8 data bits, one stop bit and DefaultMaxBuffer capacity.
        /// </summary>
        public static void Open(params string[] port)

        {

            Open(BaudRates.br9600, Parity.None, DataBits.db8BITS, StopBits.One, port);



        }



        public static void Open(BaudRates baudRate, params string[] port)

        {

            Open(baudRate, Parity.None, DataBits.db8BITS, StopBits.One, port);



        }



        public static void Open(BaudRates baudRate, Parity parity, DataBits databits, StopBits stopbits, params string[] port)

        {

            // Enums are cast to their numbers, e.g. br115200 becomes 115200 and db8BITS becomes 8.
            Open(((int)baudRate), parity, ((int)databits), stopbits, DefaultMaxBuffer, port);



        }



        /// <summary>
        /// Called from Open while it holds the _SerialPorts lock, which also guards the Add below.
        /// A null or empty name is skipped without error.
        /// </summary>
        private static void OpenRealSerialPort(string PortName, int baudRate, Parity parity, int dataBits, StopBits stopBits, int maxBuffer)

        {

            if (String.IsNullOrEmpty(PortName)) return;



            SerialPort p = new SerialPort(PortName, baudRate, parity, dataBits, stopBits);

            // RTS and DTR are asserted on every port opened here.
            p.RtsEnable = true;

            p.DtrEnable = true;



            //Set Buffer Size



            if (ReadBufferSize > 0)
            {
                p.ReadBufferSize = ReadBufferSize;
            }
            if (WriteBufferSize > 0)
            {
                p.WriteBufferSize = WriteBufferSize;
            }

            
            
            // open port

            p.Open();

            // attach event

            p.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);



            // Recorded only after p.Open succeeds; if Open throws, nothing is added and the
            // exception skips the remaining names. DataReceived can fire before this line, but its
            // handler waits on the port lock that Open holds until the entry exists.
            SerialPortInfo info = new SerialPortInfo(PortName, p, maxBuffer);
            _SerialPorts.Add(info);

        }



        /// <summary>
        /// Each name is closed first, so reopening a name replaces its entry and port rather than
        /// adding a duplicate. The whole loop runs under the port lock.
        /// </summary>
        public static void Open(int baudRate, Parity parity, int dataBits, StopBits stopBits, int maxBuffer, params string[] port)

        {

            // lock

            lock (_SerialPorts)

            {


                // for each port

                foreach (string s in port)

                {

                    // try close

                    Close(s);



                    // create new one

                    OpenRealSerialPort(s, baudRate, parity, dataBits, stopBits, maxBuffer);



                }



            }



        }

    }

}
