/*
 * These tests check how FileLogHelper writes to its log file: it creates the folder, then appends
 * plain lines, time-stamped lines and four-line blocks. WriteMessage is expected to keep its text
 * as given. WriteLog adds a stamp and fills in format items only when arguments are passed. The
 * block writers put a stamped caption between separators above the body. Each test uses a new
 * GUID-named temp folder, so no test reads another's file.
 */
using System;
using System.IO;
using Xunit;

namespace TestLibrary.Tests
{
    public class FileLogHelperTests
    {
        private const string Separator = "--------------------------------------------------";

        /// <summary>
        /// The stamp is expected to open the line, as in "[09:05:07] " with its space.
        /// </summary>
        private const string TimePattern = @"^\[\d{2}:\d{2}:\d{2}\] ";

        [Fact]
        public void LineEntriesAreWrittenAsIsOrFormattedAndStamped()
        {
            string folderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "logs");
            FileLogHelper logHelper = new FileLogHelper(folderPath, "test.log");
            Assert.True(Directory.Exists(folderPath));

            logHelper.WriteMessage("plain {0}");
            logHelper.WriteLog("{0}-{1}", "run", 2);
            // With no arguments the text must come through verbatim after the stamp, braces
            // included.
            logHelper.WriteLog("braces {kept}");

            string[] lines = File.ReadAllLines(Path.Combine(folderPath, "test.log"));
            Assert.Equal(3, lines.Length);
            Assert.Equal("plain {0}", lines[0]);
            Assert.Matches(TimePattern + @"run-2$", lines[1]);
            Assert.Matches(TimePattern + @"braces \{kept\}$", lines[2]);
        }

        [Fact]
        public void BlockEntriesHoldCaptionSeparatorBodySeparator()
        {
            string folderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string filePath = Path.Combine(folderPath, "test.log");
            FileLogHelper logHelper = new FileLogHelper(folderPath, "test.log");

            logHelper.WriteErrorLog(new InvalidOperationException("boom"), "EXCEPTION CAPTION");
            logHelper.WriteErrorLog("message body", "MESSAGE CAPTION");
            logHelper.WriteDumpLog(new Uri("http://localhost/dump"), "DUMP CAPTION");

            string[] lines = File.ReadAllLines(filePath);
            // Three entries of four lines each give 12 lines.
            Assert.Equal(12, lines.Length);
            string[] captions = { "EXCEPTION CAPTION", "MESSAGE CAPTION", "DUMP CAPTION" };
            // The exception body is expected as its type and message on one line; it was never
            // thrown, so it has no stack trace.
            string[] bodies = { "System.InvalidOperationException: boom", "message body", "http://localhost/dump" };
            for (int index = 0; index < 3; index++)
            {
                Assert.Matches(TimePattern + captions[index] + "$", lines[index * 4]);
                Assert.Equal(Separator, lines[index * 4 + 1]);
                Assert.Equal(bodies[index], lines[index * 4 + 2]);
                Assert.Equal(Separator, lines[index * 4 + 3]);
            }

            // A null Uri must throw, and the next check expects the file unchanged, so no part of
            // the block may have been written.
            Assert.Throws<NullReferenceException>(() => logHelper.WriteDumpLog(null, "NULL CAPTION"));
            Assert.Equal(lines, File.ReadAllLines(filePath));
        }
    }
}
