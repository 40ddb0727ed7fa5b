/*
 * Appends timestamped text lines to one log file and creates its directory up front. Each write
 * opens the file in append mode, writes, and closes it again, so no handle stays open between
 * calls. A private lock object serializes the writes of one instance, which keeps the multi-line
 * error and dump blocks from different threads together within that instance. WriteLog formats its
 * arguments, adds the time and passes the line to WriteMessage. The error and dump methods write a
 * caption line and then a body between two dashed separator lines.
 */
using System;
using System.IO;

namespace TestLibrary
{
    public class FileLogHelper : ILogHelper
    {
        /// <summary>
        /// The lock belongs to one instance, so two instances that point at the same file do not
        /// share it.
        /// </summary>
        private object syncObject;
        private string logRootDirectoryPath;
        private string fileName;
        private string filePath;

        public FileLogHelper(string logRootDirectoryPath, string fileName)
        {
            this.syncObject = new object();
            this.logRootDirectoryPath = logRootDirectoryPath;
            this.fileName = fileName;
            this.filePath = Path.Combine(this.logRootDirectoryPath, this.fileName);
            // File.AppendText creates a missing file but not a missing folder, so the folder is
            // made here once and later writes can rely on it.
            if (!Directory.Exists(this.logRootDirectoryPath))
            {
                Directory.CreateDirectory(this.logRootDirectoryPath);
            }
        }

        public void WriteMessage(string message)
        {
            lock (this.syncObject)
            {
                using (StreamWriter streamWriter = File.AppendText(this.filePath))
                {
                    streamWriter.WriteLine(message);
                }
            }
        }

        public void WriteLog(string format, params object[] parameterArray)
        {
            string message;
            // With no arguments the format text is used as it is, so braces in a plain message do
            // not make string.Format throw.
            if (parameterArray.Length == 0)
            {
                message = format;
            }
            else
            {
                message = string.Format(format, parameterArray);
            }

            // Example: at 14:05:09 the message "started" becomes "[14:05:09] started"; the time
            // uses the 24-hour HH format and carries no date.
            string lineMessage = string.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), message);
            this.WriteMessage(lineMessage);
        }

        public void WriteErrorLog(Exception exception, string source)
        {
            lock (this.syncObject)
            {
                string text = string.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), source);
                using (StreamWriter streamWriter = File.AppendText(this.filePath))
                {
                    streamWriter.WriteLine(text);
                    streamWriter.WriteLine("--------------------------------------------------");
                    streamWriter.WriteLine(exception.ToString());
                    streamWriter.WriteLine("--------------------------------------------------");
                }
            }
        }

        public void WriteErrorLog(string message, string source)
        {
            lock (this.syncObject)
            {
                string text = string.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), source);
                using (StreamWriter streamWriter = File.AppendText(this.filePath))
                {
                    streamWriter.WriteLine(text);
                    streamWriter.WriteLine("--------------------------------------------------");
                    streamWriter.WriteLine(message);
                    streamWriter.WriteLine("--------------------------------------------------");
                }
            }
        }

        public void WriteDumpLog(object sourceObject, string caption)
        {
            // ToString runs before the lock is taken, so a slow or throwing ToString does not hold
            // up other writers.
            string body = sourceObject.ToString();
            lock (this.syncObject)
            {
                string text = string.Format("[{0}] {1}", DateTime.Now.ToString("HH:mm:ss"), caption);
                using (StreamWriter streamWriter = File.AppendText(this.filePath))
                {
                    streamWriter.WriteLine(text);
                    streamWriter.WriteLine("--------------------------------------------------");
                    streamWriter.WriteLine(body);
                    streamWriter.WriteLine("--------------------------------------------------");
                }
            }
        }
    }
}
