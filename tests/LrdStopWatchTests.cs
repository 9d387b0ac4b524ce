/*
 * Runs a stopwatch over a 20 ms sleep with a trace listener that records each WriteLine. It checks
 * that one line is traced when the time passes the threshold and none when it doesn't.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Days.LrdUtility;
using Xunit;

namespace Days.LrdUtility.Tests
{
    public class LrdStopWatchTests
    {
        private class Lines : TraceListener
        {
            public List<string> Written = new List<string>();

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                Written.Add(message);
            }
        }

        private static List<string> Report(long threshold)
        {
            var lines = new Lines();
            // Trace.Listeners is global, so the listener is removed in finally even when the block
            // throws.
            Trace.Listeners.Add(lines);
            try
            {
                using (var watch = new LrdStopWatch("import", threshold))
                {
                    Thread.Sleep(20);
                    watch.Stop();
                }
            }
            finally
            {
                Trace.Listeners.Remove(lines);
            }
            return lines.Written;
        }

        [Fact]
        public void StopPastTheThresholdReportsOnce()
        {
            // Dispose after Stop must add no second line.
            string line = Assert.Single(Report(10));
            Assert.StartsWith("import", line);
        }

        [Fact]
        public void StopUnderTheThresholdReportsNothing()
        {
            Assert.Empty(Report(60000));
        }
    }
}
