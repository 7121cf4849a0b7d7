/*
 * Checks the PLC helper types. VariableInfo reads integers of each width from its Data bytes in
 * little-endian order and prints them as dash-separated hex. Variable turns a word value into its
 * characters, low byte first.
 */
using System;
using Meltatra.PLC.LS.Core;
using Meltatra.PLC.Mitsubishi.Core;
using Xunit;

namespace Tests
{
    public class PlcCoreTests
    {
        [Fact]
        public void VariableInfo_DecodesEachWidthLittleEndian()
        {
            // The first two bytes, 34 12, read as 0x1234, and all eight bytes give
            // 0x92345678ABCD1234. The top byte 0x92 makes the signed 64-bit value negative.
            var v = new VariableInfo { Data = new byte[] { 0x34, 0x12, 0xCD, 0xAB, 0x78, 0x56, 0x34, 0x92 } };

            Assert.Equal(0x34, v.ToByte());
            Assert.Equal(0x1234, v.ToInt16());
            Assert.Equal((ushort)0x1234, v.ToUInt16());
            Assert.Equal(unchecked((int)0xABCD1234), v.ToInt32());
            Assert.Equal(0xABCD1234u, v.ToUInt32());
            Assert.Equal(unchecked((long)0x92345678ABCD1234), v.ToInt64());
            Assert.Equal(0x92345678ABCD1234ul, v.ToUInt64());
            Assert.Equal("34-12-CD-AB-78-56-34-92", v.ToString());
        }

        [Fact]
        public void VariableInfo_DataTooShortThrows()
        {
            var v = new VariableInfo { Data = new byte[] { 1, 2, 3 } };

            Assert.ThrowsAny<ArgumentException>(() => v.ToInt32());
            // Three bytes are too few for a four-byte read and throw an ArgumentException kind,
            // while an empty array fails on the index itself.
            Assert.Throws<IndexOutOfRangeException>(() => new VariableInfo { Data = new byte[0] }.ToByte());
        }

        [Theory]
        [InlineData(0x4241, "AB")]
        [InlineData(0x0041, "A")]
        [InlineData(0, "")]
        public void Variable_ToStringGivesTheWordsCharacters(int value, string text)
        {
            // 0x4241 gives "AB" because the low byte 0x41 comes first. A zero high byte is left
            // out, and zero gives an empty string.
            Assert.Equal(text, new Variable { Value = value }.ToString());
        }
    }
}
