/*
 * Defines the contract for a PLC link: connecting and closing, events for connection changes and
 * errors, optional reconnection on an interval, and reading one variable of a given data type by
 * address.
 */
using System;

namespace Meltatra.PLC.LS.Core
{
    public delegate void ExceptionHandler(object sender,Exception exception);
    public interface IPLC
    {
        event EventHandler Connected;
        event EventHandler Disconnected;
        event ExceptionHandler Error;
        event System.ComponentModel.CancelEventHandler BeforeReconnect;
        bool IsConnected { get; }
        bool AutoReconnect { get; set; }
        int AutoReconnectInterval { get; set; }
        void Connect();
        void Close();
        IResponseRead ReadVariable(DataType dataType, string address);
    }
}
