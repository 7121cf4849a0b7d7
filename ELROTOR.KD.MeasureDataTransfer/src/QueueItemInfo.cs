/*
 * One queued line with its terminal, file name and enqueue time; ByValTStr fixes each string's
 * marshalled length at 100, 255 and 100 characters.
 */
using System;
using System.Runtime.InteropServices;

namespace ELROTOR.KD.MeasureDataTransfer
{
    public struct QueueItemInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string TerminalID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string Packet;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string FileName;
        public DateTime ScanDateTime;
    }
}
