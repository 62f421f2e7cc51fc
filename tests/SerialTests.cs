/*
 * Drives Com over a pseudo-terminal made by socat. In most tests the stub tester is on the other
 * end; in one test the test itself writes raw bytes there. Each test stores the link as the Com
 * app setting, constructs Com, sends packets built by Command, and waits for InitDataReceived or
 * DataReceived through a TaskCompletionSource with a ten-second limit. The class belongs to the
 * "App settings" collection, so no other test rewrites the port setting while it runs.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using sollazo.Comms;
using sollazo.Helpers;
using sollazo.Models;
using sollazo.Models.Models;
using Xunit;

namespace sollazo.Tests
{
    /// <summary>
    /// The serial jobs through Com as ComHelper uses it, against the tester's stand-in in stubs/.
    /// </summary>
    [Collection("App settings")]
    public class SerialTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private static Com Open(string link)
        {
            // The link path is written to the Com app setting first, and only then is Com
            // constructed.
            AppSettingsHelper.Com(link);
            return new Com();
        }

        /// <summary>
        /// Sends Init and waits for InitDataReceived, raised once all five settings and the status are in.
        /// </summary>
        private static DeviceStatusModel Init(Com com)
        {
            // TrySetResult keeps any later event that arrives before the unsubscribe from throwing
            // on an already completed task.
            var received = new TaskCompletionSource<DeviceStatusModel>();
            Action<object, DeviceStatusModel> handler = (sender, e) => received.TrySetResult(e);
            // The handler is attached before Send so that a fast reply cannot arrive unobserved.
            com.InitDataReceived += handler;
            com.Send(Command.Init());
            // Wait returns false after the timeout, so a silent port fails with a message instead
            // of hanging the run.
            Assert.True(received.Task.Wait(Timeout), "no InitDataReceived");
            // Detaching the handler keeps it from answering events that come later on the same
            // Com.
            com.InitDataReceived -= handler;
            return received.Task.Result;
        }

        private static DataModel Await(Com com, Action send)
        {
            var received = new TaskCompletionSource<DataModel>();
            Action<object, DataReceivedEventArgs> handler = (sender, e) => received.TrySetResult(e.Data);
            com.DataReceived += handler;
            send();
            Assert.True(received.Task.Wait(Timeout), "no DataReceived");
            com.DataReceived -= handler;
            return received.Task.Result;
        }

        [Fact]
        public void ConnectMirrorsTheTestersSettings()
        {
            // With no readings given, the stub keeps its defaults: 10 Ω maximum, 1 Ω minimum, 5 Ω
            // nominal, 5 for both percentages, and 55 for every switch.
            using (Socat.Tester(out var link))
            {
                var status = Init(Open(link));
                Assert.Equal(("10.000", (byte)0xA1), (status.ResistanceMax, status.ResistanceMaxUnit));
                Assert.Equal(("1.0000", (byte)0xA1), (status.ResistanceMin, status.ResistanceMinUnit));
                Assert.Equal(("5.0000", (byte)0xA1), (status.Norminal, status.NorminalUnit));
                Assert.Equal(("5.0000", "5.0000"), (status.PercentageMax, status.PercentageMin));
                Assert.Equal(new byte[] { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 },
                    new[] { status.Clear, status.Fenxuan, status.XunXiang, status.Display, status.Speed, status.Way, status.Trigger });
            }
        }

        [Fact]
        public void SettingDialogsValuesComeBackOnInit()
        {
            using (Socat.Tester(out var link))
            {
                var com = Open(link);
                // These sends get no reply from the stub, which only stores each body as sent, so
                // the Init below is the only check that they arrived.
                com.Send(Command.SetResistanceMax(20m, Constant.KOhm));
                com.Send(Command.SetResistanceMin(0.5m, Constant.MilliOhm));
                com.Send(Command.SetNorminal(33.3m, Constant.MOhm));
                com.Send(Command.SetPercentageMax(7.5m));
                com.Send(Command.SetPercentageMin(2.25m));
                var status = Init(com);
                Assert.Equal(("20.000", (byte)0xA2), (status.ResistanceMax, status.ResistanceMaxUnit));
                // Constant.MilliOhm, sent as A0, comes back unchanged because the stub echoes
                // exactly the bytes it stored.
                Assert.Equal(("0.5000", (byte)0xA0), (status.ResistanceMin, status.ResistanceMinUnit));
                Assert.Equal(("33.300", (byte)0xA3), (status.Norminal, status.NorminalUnit));
                Assert.Equal(("7.5000", "2.2500"), (status.PercentageMax, status.PercentageMin));
            }
        }

        [Fact]
        public void SwitchesComeBackInTheStatus()
        {
            using (Socat.Tester(out var link))
            {
                var com = Open(link);
                com.Send(Command.SetTrigger(0x5A));
                com.Send(Command.SetClear(0x5A));
                var status = Init(com);
                // Clear is first and trigger is last in the status order, so 5A appears only at
                // the two ends.
                Assert.Equal(new byte[] { 0x5A, 0x55, 0x55, 0x55, 0x55, 0x55, 0x5A },
                    new[] { status.Clear, status.Fenxuan, status.XunXiang, status.Display, status.Speed, status.Way, status.Trigger });
            }
        }

        [Fact]
        public void SingleReadingsAreDecodedAndJudgedAgainstTheLimits()
        {
            // The stub answers successive Single commands with these readings in turn and judges
            // them against 10 Ω and 1 Ω: 12.3 is above (B0), 5 is within (B1), and 0.5 is below
            // (B2).
            using (Socat.Tester(out var link, "12.3", "5", "0.5"))
            {
                var com = Open(link);
                foreach (var (text, result) in new[] { ("12.300", 0xB0), ("5.0000", 0xB1), ("0.5000", 0xB2) })
                {
                    var reading = Await(com, () => com.Send(Command.Single()));
                    Assert.Equal((text, 0xA1, result, 0xC0), (reading.Data, reading.UnitType, reading.Result, reading.State));
                    // The timer shows DeviceData once, while it is unread, then marks it read.
                    Assert.Same(reading, com.DeviceData);
                    Assert.False(com.DeviceData.IsRead);
                    // Marking the reading as read means the next pass checks a new unread
                    // DeviceData and not the previous one.
                    com.DeviceData.IsRead = true;
                }
            }
        }

        [Fact]
        public void FramesAreFoundAfterNoiseAndAcrossPieces()
        {
            // Two linked pseudo-terminals with no stub between them let the test write the
            // tester's side directly.
            var link = Socat.NewLink();
            var testerSide = Socat.NewLink();
            using (new Socat("socat", $"PTY,link={link},raw,echo=0 PTY,link={testerSide},raw,echo=0", link, testerSide))
            using (var tester = new FileStream(testerSide, FileMode.Open, FileAccess.Write))
            {
                var com = Open(link);
                var reading = Await(com, () =>
                {
                    // 07 08 come before the header and must be skipped; the frame is split just
                    // after the point byte.
                    tester.Write(new byte[] { 0x07, 0x08, 0xAB, 0x01, 0x02, 0x2E });
                    tester.Flush();
                    // Lets the first piece be read on its own; the result is decided by the event.
                    Thread.Sleep(200);
                    tester.Write(new byte[] { 0x05, 0x00, 0x00, 0xA1, 0xB2, 0xC0, 0xAF });
                    tester.Flush();
                });
                // "12.500" with result B2 shows that the noise was dropped and the two pieces were
                // joined into one frame.
                Assert.Equal(("12.500", 0xB2), (reading.Data, reading.Result));
            }
        }

        [Fact]
        public void SendOnClosedPortThrows()
        {
            using (Socat.Tester(out var link))
            {
                var com = Open(link);
                // Reflection reaches the non-public _port property so the port can be closed
                // underneath Com.
                var port = (SerialPort)typeof(Com).GetProperty("_port", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(com);
                port.Close();
                Assert.False(com.IsOpen);
                Assert.Throws<CustomException>(() => com.Send(Command.Init()));
            }
        }
    }
}
