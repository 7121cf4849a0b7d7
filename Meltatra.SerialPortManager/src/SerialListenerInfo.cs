/*
 * Holds one listener's registration: the listener, the port names it wants data from, whether
 * delivery is enabled and whether UI-thread marshalling is skipped for controls. SerialManager
 * keeps these in its listener list. For each read it delivers only to entries that are Active and
 * whose ListenPorts contains the port's name.
 */
namespace Meltatra.SerialPortManager

{
    public class SerialListenerInfo

    {

        private string[] _ListenPorts;

        private ISerialPortListener _Listener;

        private bool _Active;
        private bool _IgnoreInvoke;

        /// <summary>
        /// Matched with Array.IndexOf by exact, case-sensitive string equality against the name the
        /// port was opened under.
        /// </summary>
        public string[] ListenPorts

        {

            get

            {

                return _ListenPorts;

            }

            set

            {

                _ListenPorts = value;

            }

        }



        public ISerialPortListener Listener

        {

            get

            {

                return _Listener;

            }

            set

            {

                _Listener = value;

            }

        }



        public bool Active

        {

            get

            {

                return _Active;

            }

            set

            {

                _Active = value;

            }

        }


        public bool IgnoreInvoke
        {
            get
            {
                return _IgnoreInvoke;
            }

            set
            {
                _IgnoreInvoke = value;
            }
        }


        /// <summary>
        /// Active and IgnoreInvoke start false, so a registration built here receives nothing until
        /// Active is set; StartListen sets both right after construction.
        /// </summary>
        public SerialListenerInfo(ISerialPortListener listener, params string[] listenports)

        {

            _ListenPorts = listenports;

            _Listener = listener;

        }


    }

}
