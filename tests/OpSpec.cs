using System;
using System.IO;
using ELROTOR.KD.OpSpecDisplayApp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The display program keeps its settings and connection in statics, and SerialManager its
    /// ports and listeners, so these tests run one at a time, each from settings that reach the
    /// SQL Server stand-in.
    /// </summary>
    [CollectionDefinition("OpSpec", DisableParallelization = true)]
    public class OpSpecCollection
    {
    }

    static class OpSpec
    {
        public static Config Reset(string frameworkVersion = "2.0", string terminal = "T0101")
        {
            File.Delete(Config.FilePath);
            Config.Reload();
            Config config = Config.Singleton;
            config.SQLServer.IPAddress = StandIn.Server();
            config.SQLServer.UserID = "opspec_user";
            config.SQLServer.Password = StandIn.Password;
            config.FrameworkVersion = frameworkVersion;
            config.SystemCode = "KD";
            config.CompanyCode = "C100";
            config.WorkCenterCode = "WC10";
            config.Line.Code = "L01";
            config.Terminal.TerminalID = terminal;
            config.SerialPort.PortName = "";
            return config;
        }

        public static void Connect()
        {
            SQLDataManager.ReConnect();
            if (!Wait.Until(() => SQLDataManager.IsOpened))
            {
                throw new TimeoutException("The SQL Server stand-in did not answer");
            }
        }
    }
}
