/*
 * Pairs one bit value with the address and device type of the bit it belongs to; M is the only bit
 * device type defined.
 */
namespace Meltatra.PLC.Mitsubishi.Core
{
    public enum BitDataType
    {
        M
    }
    public class BitVariable
    {
        public BitDataType DataType { get; set; }
        public int Address { get; set; }
        public bool Value { get; set; }
    }
}
