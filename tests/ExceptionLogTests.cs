/*
 * Checks BERT's exception log in the "Exception log" folder under the current directory.
 * StartTracers makes today's file and counts days in Settings.log_DayCounter, and it clears old
 * files when the count reaches its limit. exceptionLog writes exceptions into the file. Each test
 * runs in its own temporary folder, with the counter reset to 0 and the limit set to 8.
 */
using System;
using System.IO;
using IPChanger.Properties;
using Xunit;

namespace IPChanger.Tests
{
    /// <summary>
    /// Runs in a folder of its own, and saves the settings in another (Mono keeps them under
    /// XDG_DATA_HOME), so the user's log and settings are not touched.
    /// </summary>
    public class ExceptionLogTests : IDisposable
    {
        static ExceptionLogTests()
        {
            // A static constructor runs before any Settings access in this class, so the settings
            // location is redirected first.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "IPChanger.Tests settings"));
        }

        /// <summary>
        /// Random, so each test instance gets a new empty folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string previous = Environment.CurrentDirectory;
        private BERT bert = new BERT();

        public ExceptionLogTests()
        {
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            // Resetting the counter keeps the assertions independent of earlier runs.
            Settings.Default.log_DayCounter = 0;
            Settings.Default.log_daysTodeleteFiles = 8;
        }

        public void Dispose()
        {
            // The open log file is closed before Directory.Delete removes the folder that holds
            // it.
            if (bert.tr != null)
                bert.tr.Close();
            Environment.CurrentDirectory = previous;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Uses month and day without leading zeros, matching the file name StartTracers is
        /// expected to create.
        /// </summary>
        private string Today => Path.Combine(folder, "Exception log", "Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt");

        [Fact]
        public void StartTracersMakesTodaysFileAndCountsTheDayOnce()
        {
            bert.StartTracers();
            bert.tr.Close();
            Assert.True(File.Exists(Today));
            Assert.Equal(1, Settings.Default.log_DayCounter);

            bert = new BERT();
            bert.StartTracers();
            // A second start on the same day reuses the day's count and does not add to it.
            Assert.Equal(1, Settings.Default.log_DayCounter);
        }

        [Fact]
        public void LastDayClearsTheFolderAndRestartsTheCounter()
        {
            string old = Path.Combine(folder, "Exception log", "Exception 1-1-2026.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(old));
            File.WriteAllText(old, "old");
            // With the counter at 7 and the limit at 8, one more start removes the old file and
            // leaves the counter at 1.
            Settings.Default.log_DayCounter = 7;

            bert.StartTracers();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(Today));
            Assert.Equal(1, Settings.Default.log_DayCounter);
        }

        [Fact]
        public void ExceptionLogWritesTheException()
        {
            bert.StartTracers();
            bert.exceptionLog(new InvalidOperationException("device lost"));
            // The event-args overload adds an "Unhandled Exception:" header, and both calls add to
            // expectionCounter, giving 2.
            bert.exceptionLog(new UnhandledExceptionEventArgs(new TimeoutException("no answer"), false));
            bert.tr.Close();

            string log = File.ReadAllText(Today);
            Assert.Contains("InvalidOperationException: device lost", log);
            Assert.Contains("Unhandled Exception:", log);
            Assert.Contains("TimeoutException: no answer", log);
            Assert.Equal(2, bert.expectionCounter);
        }
    }
}
