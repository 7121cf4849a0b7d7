/*
 * Covers the settings and database side of the program: saving and reloading Config, closing the
 * shared SQL connection, retrying a failed login, and the settings dialog. Config.Reload replaces
 * Config.Singleton, so the checks read the singleton again instead of a kept reference. The
 * connection tests read SQLDataManager's static state and the machine's TCP table. The dialog test
 * shows FormSetting and changes the line and terminal, and then checks that OK keeps the choice
 * while Cancel leaves the values from the saved file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using ELROTOR.KD.OpSpecDisplayApp;
using Meltatra.Windows.Controls;
using Xunit;

namespace Tests
{
    [Collection("OpSpec")]
    public class OpSpecSettingTests
    {
        [Fact]
        public void SettingsAreSavedAndLoadedAgain_AndDefaultWithoutAFile()
        {
            Config config = OpSpec.Reset();
            // Reset deleted the file and only changed the settings in memory, and Reload drops
            // those changes, so the values checked here are the defaults used when there is no
            // file.
            Config.Reload();
            Assert.True(Config.Singleton.Interval > 0);
            Assert.Equal("0", Config.Singleton.MonitorID);
            Assert.Equal("", Config.Singleton.SQLServer.IPAddress);

            config = OpSpec.Reset();
            config.Line.Name = "Rotor Line 1";
            config.Interval = 1234;
            config.SerialPort.PortName = "/tmp/ttyApp";
            config.SerialPort.BaudRate = Meltatra.SerialPortManager.BaudRates.br19200;
            config.Save();
            Config.Reload();

            // Reload built a new object, so the equal values below must have come through the
            // saved file.
            Assert.NotSame(config, Config.Singleton);
            Assert.Equal(StandIn.Server(), Config.Singleton.SQLServer.IPAddress);
            Assert.Equal(StandIn.Password, Config.Singleton.SQLServer.Password);
            // The reloaded password also reaches the connection string built from the settings.
            Assert.Contains("Password=" + StandIn.Password, Config.Singleton.SQLServer.ConnectionString);
            Assert.Equal("Rotor Line 1", Config.Singleton.Line.Name);
            Assert.Equal("T0101", Config.Singleton.Terminal.TerminalID);
            Assert.Equal(1234, Config.Singleton.Interval);
            Assert.Equal("/tmp/ttyApp", Config.Singleton.SerialPort.PortName);
            Assert.Equal(Meltatra.SerialPortManager.BaudRates.br19200, Config.Singleton.SerialPort.BaudRate);
        }

        [Fact]
        public void CloseLetsTheSharedConnectionGo_AndOpensNoOther()
        {
            OpSpec.Reset();
            OpSpec.Connect();
            SQLDataManager.Close();
            // Clearing the pools keeps a pooled socket that outlives Close from counting against
            // the TCP check below.
            SqlConnection.ClearAllPools();
            // The pause gives the closed sockets time to leave the Established state.
            Thread.Sleep(1000);

            Assert.False(SQLDataManager.IsOpened);
            // No established TCP connection to the server's port may remain after Close.
            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(), c => c.RemoteEndPoint.Port == StandIn.Port && c.State == TcpState.Established);
        }

        [Fact]
        public void AFailingLoginRetriesWithoutHoldingTheUiThread()
        {
            OpSpec.Reset().SQLServer.Password = "wrong";
            // The start's thread runs its message loop for two seconds, where the retries come
            // back; each turn of the loop must end soon.
            long longest = 0;
            // SetSynchronizationContext makes this new thread the one that the retries are posted
            // back to, so DoEvents below runs them one by one.
            Thread start = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                SQLDataManager.ReConnect();
                Wait.Until(() =>
                {
                    Stopwatch turn = Stopwatch.StartNew();
                    Application.DoEvents();
                    longest = Math.Max(longest, turn.ElapsedMilliseconds);
                    return false;
                }, 2000);
            });
            start.Start();

            // The 20-second join fails the test if ReConnect or the loop blocks this thread.
            Assert.True(start.Join(20000));
            // A single DoEvents turn that lasts a second or more means a retry held the thread
            // while it ran.
            Assert.True(longest < 1000, longest.ToString());
        }

        [Theory]
        [InlineData("2.0")]
        [InlineData("1.3")]
        public void TheDialogsLineAndTerminalChoiceReachesConfig_AndCancelDropsIt(string frameworkVersion)
        {
            // The saved file holds L01 and T0101, which are the values Config holds after Cancel
            // at the end, even though OK chose T0201 in between.
            OpSpec.Reset(frameworkVersion).Save();
            OpSpec.Connect();

            using (FormSetting form = new FormSetting())
            {
                form.Show();
                Assert.Equal("Sample Motor Co.", Ui.Get<Label>(form, "lblCompany").Text);
                Assert.Equal("Rotor Assembly", Ui.Get<Label>(form, "lblWorkCenter").Text);
                ComboBox lines = Ui.Get<ComboBox>(form, "cboLine");
                Assert.Equal(2, lines.Items.Count);
                Assert.Equal("L01", lines.SelectedValue);

                // Picking the second line fills the terminal grid with that line's terminals, and
                // T0201 is listed first.
                lines.SelectedIndex = 1;
                PagingGrid terminals = Ui.Get<PagingGrid>(form, "pgTerminal");
                Assert.Equal("T0201", terminals.Rows[0].Cells["TerminalID"].Value);
                terminals.Rows[0].Selected = true;

                // Selecting a grid row has already written the choice into Config.Singleton before
                // OK is pressed.
                Assert.Equal("L02", Config.Singleton.Line.Code);
                Assert.Equal("Rotor Line 2", Config.Singleton.Line.Name);
                Assert.Equal("T0201", Config.Singleton.Terminal.TerminalID);
                Ui.Get<Button>(form, "btnOk").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                form.Close();
            }
            Assert.Equal("T0201", Config.Singleton.Terminal.TerminalID);

            using (FormSetting form = new FormSetting())
            {
                form.Show();
                Ui.Get<ComboBox>(form, "cboLine").SelectedIndex = 1;
                Ui.Get<PagingGrid>(form, "pgTerminal").Rows[0].Selected = true;
                Ui.Get<Button>(form, "btnCancel").PerformClick();
                form.Close();
            }
            // After Cancel, the values match the file saved at the start and not the T0201 that OK
            // had kept.
            Assert.Equal("L01", Config.Singleton.Line.Code);
            Assert.Equal("T0101", Config.Singleton.Terminal.TerminalID);
        }
    }
}
