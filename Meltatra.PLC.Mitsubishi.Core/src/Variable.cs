/*
 * Identifies one device by type and address and holds its int value; ToString reads that value as
 * two characters packed into one word.
 */
namespace Meltatra.PLC.Mitsubishi.Core
{
    public enum DeviceType
    {
        M = 1,
        P,
        W,
        D,
    }
    public class Variable
    {
        public DeviceType DeviceType { get; set; }
        public int Address { get; set; }
        public int Value { get; set; }

        public override string ToString()
        {
            // The low byte becomes the first character and the high byte becomes the second. For
            // example, Value 0x0041 gives 'A' then '\0', and Trim removes the NUL to leave "A".
            int leftPart = Value >> 8;
            int rightPart = Value & 0x00FF;
            return string.Format("{0}{1}", (char)rightPart, (char)leftPart).Trim('\0');
        }
    }
}
