using System;
using System.Collections.Generic;

namespace Meltatra.PLC.LS.Core
{
    /// <summary>
    /// Protocol Responser
    /// Contains Read Data
    /// </summary>
    public interface IResponseRead
    {
        /// <summary>
        /// Read Data Count
        /// </summary>
        UInt16 VariableCount { get;}
        /// <summary>
        /// Variable Data
        /// </summary>
        List<VariableInfo> Variables { get; }

    }
}
