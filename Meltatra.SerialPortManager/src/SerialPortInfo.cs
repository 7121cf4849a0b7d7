/*
 * Pairs a SerialPort with the name it was opened under and a fixed-size byte buffer that callers
 * can fill one byte at a time. The array is allocated once with the given capacity. AddBuffer
 * appends at BufferOffset, and ClearBuffer only resets the offset, leaving old bytes in the array.
 * Dispose closes and releases the port on its first call only and clears the reference.
 */
using System;



using System.IO.Ports;



namespace Meltatra.SerialPortManager

{
    public class SerialPortInfo : IDisposable

    {

        private string _Port;

        private int _MaxBuffer;

        private SerialPort _SerialPort;

        private byte[] _Buffer;

        private int _BufferOffset = 0;

        private object _Tag;



        private bool _Disposed;

        #region PropertyPart


        /// <summary>
        /// Changing it changes the name that Write, Close, GetSerialPort and listener matching use
        /// for this entry.
        /// </summary>
        public string Port

        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }

        }



        public int MaxBuffer

        {

            get

            {

                return _MaxBuffer;

            }

        }



        public SerialPort SerialPort

        {

            get { return _SerialPort; }

        }



        /// <summary>
        /// Only the first BufferOffset bytes were written since the last ClearBuffer; later bytes
        /// may be stale.
        /// </summary>
        public byte[] Buffer

        {

            get { return _Buffer; }

        }




        public int BufferOffset
        {

            get

            {

                return _BufferOffset;

            }

        }




        public object Tag
        {

            get { return _Tag; }

            set { _Tag = value; }

        }

        #endregion

            


        /// <summary>
        /// Takes SerialManager.DefaultMaxBuffer as it stands when the object is built.
        /// </summary>
        public SerialPortInfo(string port, SerialPort serialPort)
            : this(port, serialPort, SerialManager.DefaultMaxBuffer)
        {

        }



        /// <summary>
        /// A negative maxbuffer makes the allocation throw; zero gives a buffer on which every
        /// AddBuffer throws.
        /// </summary>
        public SerialPortInfo(string port, SerialPort serialPort, int maxbuffer)
        {

            _Port = port;

            _SerialPort = serialPort;

            _Buffer = new byte[maxbuffer];

            _MaxBuffer = maxbuffer;

        }

        public void ClearBuffer()

        {

            _BufferOffset = 0;

        }



        public void AddBuffer(byte b)

        {

            // E.g. with capacity 1024, offsets 0 to 1023 are filled, and the 1025th call throws
            // with the offset left at 1024.
            if (_BufferOffset == _MaxBuffer)

            {

                throw new Exception("Buffer was Full!");

            }

            _Buffer[_BufferOffset++] = b;

        }



        #region disposepart



            public void Dispose()

            {

                // not disposed?

                if (_Disposed) { return; }



                try

                {

                    // Set before closing, so a second call returns early even if Close or Dispose
                    // threw.
                    _Disposed = true;

                    // dispose serial port

                    if (_SerialPort != null)

                    {

                        _SerialPort.Close();

                        _SerialPort.Dispose();

                        // After this, the SerialPort property returns null.
                        _SerialPort = null;



                    }

                }

                catch { }



            }

        #endregion

    }

}
