/*
 * Declares the contract for a PLC connection: connection events and Connect/Close, auto-reconnect
 * settings, and reads and writes of bit, word and double-word device values. Block operations take
 * a device type, a start address and a count or an int array. Random operations take Variable
 * lists that each carry their own device type and address. Reads return results as Variable lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Meltatra.PLC.Mitsubishi.Core
{
    public delegate void ExceptionHandler(object sender, Exception exception);

    public interface IPLC
    {
        event EventHandler Connected;
        event EventHandler Disconnected;
        event ExceptionHandler Error;
        /// <summary>
        /// Because this uses CancelEventHandler, a subscriber can set Cancel on the event arguments
        /// to ask that a reconnect attempt be skipped.
        /// </summary>
        event CancelEventHandler BeforeReconnect;

        bool IsConnected { get; }
        bool AutoReconnect { get; set; }
        int AutoReconnectInterval { get; set; }

        void Connect();
        void Close();

        List<Variable> ReadBlockBit(DeviceType type, int address, int count);
        List<Variable> ReadBlockWord(DeviceType type, int address, int count);
        List<Variable> ReadBlockDword(DeviceType type, int address, int count);
        List<Variable> ReadRandomWord(IEnumerable<Variable> variables);
        List<Variable> ReadRandomDword(IEnumerable<Variable> variables);

        void WriteBlockBit(DeviceType type, int address, int[] values);
        void WriteBlockWord(DeviceType type, int address, int[] values);
        void WriteBlockDword(DeviceType type, int address, int[] values);
        void WriteRandomWord(IEnumerable<Variable> variables);
        void WriteRandomDword(IEnumerable<Variable> variables);
    }
}
