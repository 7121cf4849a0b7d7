/*
 * Names the data-bit counts per character; each member's value is that count.
 */
namespace Meltatra.SerialPortManager

{
    public enum DataBits : int

    {

        db5BITS = 5,

        db6BITS = 6,

        db7BITS = 7,

        db8BITS = 8



    }



}
