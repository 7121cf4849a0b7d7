/*
 * Callback contract through which SerialManager hands received bytes to registered listeners.
 */
namespace Meltatra.SerialPortManager

{
    public interface ISerialPortListener

    {

        void OnReceivedSerial(ReceivedSerialEventArgs e);

    }

}
