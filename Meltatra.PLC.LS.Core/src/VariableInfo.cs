using System;

namespace Meltatra.PLC.LS.Core
{
    public class VariableInfo
    {
        /// <summary>
        /// Adress
        /// </summary>
        public string Address { get; set; }
        public byte[] Data { get; set; }

        /// <summary>
        /// Use if one byte only
        /// </summary>
        public byte ToByte()
        {
            // Data must hold at least one byte, or this throws an index error; null Data throws
            // too.
            return Data[0];
        }
        /// <summary>
        /// Use if two byte only
        /// </summary>
        public Int16 ToInt16()
        {
            // BitConverter uses the machine's byte order, little-endian on usual hosts, so bytes
            // 0x34 0x12 give 0x1234. Only the first bytes are read; extra bytes are ignored.
            return BitConverter.ToInt16(Data, 0);
        }
        /// <summary>
        /// Use if two byte only
        /// </summary>
        public UInt16 ToUInt16()
        {
            return BitConverter.ToUInt16(Data, 0);
        }
        /// <summary>
        /// Use if 
        /// Four byte only
        /// </summary>
        public Int32 ToInt32()
        {
            // Data needs at least four bytes from index zero, or BitConverter throws.
            return BitConverter.ToInt32(Data, 0);
        }
        /// <summary>
        /// Use if 
        /// Four byte only
        /// </summary>
        public UInt32 ToUInt32()
        {
            return BitConverter.ToUInt32(Data, 0);
        }
        /// <summary>
        /// Use if 
        /// Eight byte only
        /// </summary>
        public Int64 ToInt64()
        {
            return BitConverter.ToInt64(Data, 0);
        }
        /// <summary>
        /// Use if 
        /// Eigth byte only
        /// </summary>
        public UInt64 ToUInt64()
        {
            return BitConverter.ToUInt64(Data, 0);
        }
        public override string ToString()
        {
            // Gives hyphen-separated hex pairs, so bytes 0x01 0xAB give "01-AB".
            return BitConverter.ToString(Data, 0);
        }
    }
}
