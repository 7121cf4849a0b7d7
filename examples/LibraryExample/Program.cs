using System;
using Meltatra.PLC.LS.Core;
using Meltatra.PLC.Mitsubishi.Core;
using Meltatra.SerialPortManager;

namespace LibraryExample
{
    /// <summary>
    /// A caller of the libraries: decodes PLC bytes and a word, then writes a line to the serial
    /// port named on the command line.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            VariableInfo info = new VariableInfo { Address = "%DW100", Data = new byte[] { 0x34, 0x12, 0x78, 0x56 } };
            Console.WriteLine("{0}: bytes {1}, Int16 {2}, Int32 0x{3:X8}", info.Address, info, info.ToInt16(), info.ToInt32());

            Variable word = new Variable { DeviceType = DeviceType.D, Address = 200, Value = 0x4241 };
            Console.WriteLine("D{0}: \"{1}\"", word.Address, word);

            if (args.Length > 0)
            {
                SerialManager.Open(args[0]);
                SerialManager.Write(string.Format("{0}\r\n", word), args[0]);
                Console.WriteLine("Wrote \"{0}\" to {1}", word, args[0]);
                SerialManager.CloseAll();
            }
        }
    }
}
