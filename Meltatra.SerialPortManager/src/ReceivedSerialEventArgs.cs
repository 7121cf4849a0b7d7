/*
 * Carries one delivery of received bytes from SerialManager to a listener: the port record, the
 * array that was read into and how many of its bytes are valid. All values are set by the
 * constructors and exposed read-only. Invoked tells whether delivery took the Control.BeginInvoke
 * path or a direct call on the serial event thread.
 */
using System;





namespace Meltatra.SerialPortManager

{
    public class ReceivedSerialEventArgs

    {

        private SerialPortInfo _SerialPort;

        private byte[] _Buffer;

        private int _Count;



        private bool _Invoked = false;



        public SerialPortInfo SerialPort

        {

             get { return _SerialPort; }

        }

        
        /// <summary>
        /// The same array instance goes to every listener of one read, so a listener that changes
        /// it changes what the others see.
        /// </summary>
        public byte[] Buffer

        {

            get { return _Buffer; }

        }


        /// <summary>
        /// Number of bytes Read returned, which can be less than Buffer.Length; only the first
        /// Count bytes are data.
        /// </summary>
        public int Count

        {

            get { return _Count; }

        }
                      
        /// <summary>
        /// True when the manager delivered this through Control.BeginInvoke, so the handler is running
        /// on the control's UI thread.
        /// </summary>
        public bool Invoked
        {
            get { return _Invoked; }
        }

        /// <summary>
        /// Leaves Invoked false, marking a direct call on the serial event thread.
        /// </summary>
        public ReceivedSerialEventArgs(SerialPortInfo serialport, byte[] buffer, int count)

        {

            _SerialPort = serialport;

            _Buffer = buffer;

            _Count = count;

        }


        public ReceivedSerialEventArgs(SerialPortInfo serialport, byte[] buffer, int count, bool invoked)
        {

            _SerialPort = serialport;
            _Buffer = buffer;
            _Count = count;
            _Invoked = invoked;

        }

    }

}
