/*
 * Maps the configured LogLevels value to the matching log4net level for the root logger; any value
 * other than Debug, Info or Error falls back to Debug.
 */
using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace ELROTOR.KD.MeasureDataTransfer
{
    public static class LogLevelInfo
    {
        public static log4net.Core.Level GetLogLevel(LogLevels level)
        {
            switch (level)
            {
                case LogLevels.Debug: return log4net.Core.Level.Debug;
                case LogLevels.Info: return log4net.Core.Level.Info;
                case LogLevels.Error: return log4net.Core.Level.Error;
                default: return log4net.Core.Level.Debug;
            }
        }
    }
}
