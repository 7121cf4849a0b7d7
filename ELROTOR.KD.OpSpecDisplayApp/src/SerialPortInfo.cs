/*
 * Holds the serial line settings for one port, plus how many extra pack characters may come before
 * and after received data. A new instance defaults to 9600 baud, no parity, 8 data bits, one stop
 * bit and port "COM7", with 2 prefix and 3 suffix pack characters. ToString joins the port and
 * line settings with commas, for example "COM7,br9600,None,db8BITS,One", and leaves out the pack
 * counts.
 */
using System.ComponentModel;
using Meltatra.SerialPortManager;
using System.IO.Ports;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    [TypeConverter(typeof(PublicTypeConverter))]
    public class SerialPortInfo
    {
        public BaudRates BaudRate          { get; set; }
        public Parity    ParityBit         { get; set; }
        public DataBits  DataBit           { get; set; }
        public StopBits  StopBit           { get; set; }
        [TypeConverter(typeof(SerialPortNameTypeConverter))]
        public string    PortName          { get; set; }

        public int       PackPrefix        { get; set; }  // 데이터 수신시 앞부분에 올수 있는 임의의 PACK 문자 개수
        public int       PackSuffix        { get; set; }  // 데이터 수신시 뒷부분에 올수 있는 임의의 PACK 문자 개수

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4}", PortName, BaudRate.ToString(), ParityBit.ToString(), DataBit.ToString(), StopBit.ToString());
        }

        public SerialPortInfo()
        {
            BaudRate   = BaudRates.br9600;
            ParityBit  = Parity.None;
            DataBit    = DataBits.db8BITS;
            StopBit    = StopBits.One;
            PackPrefix = 2;
            PackSuffix = 3;
            PortName   = "COM7";
        }
    }
}
