/*
 * Starts and checks the Days and GvdService processes through PrcessRelate and waits for them by
 * polling the process list. Dispose, which xUnit calls after each test, kills any of them that a
 * test left running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Days.LrdUtility;
using Xunit;

namespace Days.LrdUtility.Tests
{
    public class PrcessRelateTests : IDisposable
    {
        // Ends the stand-ins that a test started.
        public void Dispose()
        {
            foreach (string name in new[] { "Days", "GvdService" })
            {
                foreach (Process p in Process.GetProcessesByName(name))
                {
                    p.Kill();
                    p.WaitForExit();
                }
            }
        }

        private static void WaitFor(string name)
        {
            // Polls up to 100 times at 100 ms, so it gives up after about ten seconds without
            // failing.
            for (int i = 0; i < 100 && Process.GetProcessesByName(name).Length == 0; ++i)
            {
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void GetActiveProcessIsTheForegroundOne()
        {
            Assert.Equal(Process.GetCurrentProcess().Id, PrcessRelate.GetActiveProcess().Id);
        }

        [Fact]
        public void UserNameFromProcessGivesTheOwner()
        {
            Assert.Equal(Environment.UserName, PrcessRelate.UserNameFromProcess(Process.GetCurrentProcess()));
        }

        [Fact]
        public void CehckDeskTopProcessAliveLaunchesDays()
        {
            // No Days process is running yet, so the plain check is false, and with true it
            // launches the program and reports true.
            Assert.False(PrcessRelate.CehckDeskTopProcessAlive());
            Assert.True(PrcessRelate.CehckDeskTopProcessAlive(true));
            WaitFor("Days");
            Assert.True(PrcessRelate.CehckDeskTopProcessAlive());
        }

        [Fact]
        public void CheckTaskProcessAliveStartsTheServiceOnce()
        {
            Assert.True(PrcessRelate.CheckTaskProcessAlive(true));
            Assert.Single(Process.GetProcessesByName("GvdService"));
            // A second start finds the service already running and returns false.
            Assert.False(PrcessRelate.CheckTaskProcessAlive(true));
        }

        [Fact]
        public void CheckTaskProcessAliveFalseShutsTheServiceDown()
        {
            // With nothing running there is nothing to shut down.
            Assert.False(PrcessRelate.CheckTaskProcessAlive(false));

            Process service = Process.Start(Path.Combine(LrdFileOperation.GetApplicationPath(), "GvdService.exe"));
            WaitFor("GvdService");
            Assert.True(PrcessRelate.CheckTaskProcessAlive(false));
            // The process ends on its own after the ShutDown message, and the ten-second wait
            // fails the test if it doesn't.
            Assert.True(service.WaitForExit(10000));
        }
    }
}
