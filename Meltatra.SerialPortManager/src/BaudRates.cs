/*
 * Lists the serial line speeds the enum Open overloads accept; each value is its bit rate.
 */
namespace Meltatra.SerialPortManager

{
    public enum BaudRates : int

    {

        br2400 = 2400,

        br4800 = 4800,

        br9600 = 9600,

        br19200 = 19200,

        br38400 = 38400,

        br57600 = 57600,

        br115200 = 115200

    }



}
