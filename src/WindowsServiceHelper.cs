/*
 * Creates, starts, stops and deletes Windows services by launching sc.exe with a hidden window and
 * a request for elevation. Each public method builds the command line from the service name, and
 * the create command also takes the program's command line. Values pass through QuoteArgument, and
 * each method waits for sc.exe to exit and returns its exit code.
 */
using System.Diagnostics;
using System.Text;

namespace TestLibrary
{
    public static class WindowsServiceHelper
    {
        public static int CreateWindowsService(string serviceName, string argumentList)
        {
            // sc.exe expects "binPath=" followed by a space and then the value as its own token,
            // which is why a space follows the equals sign.
            using (Process process = GetProcess("sc.exe", "create " + QuoteArgument(serviceName) + " binPath= " + QuoteArgument(argumentList)))
            {
                process.Start();
                process.WaitForExit();

                return process.ExitCode;
            }
        }

        public static int StartWindowsService(string serviceName)
        {
            using (Process process = GetProcess("sc.exe", "start " + QuoteArgument(serviceName)))
            {
                process.Start();
                process.WaitForExit();

                return process.ExitCode;
            }
        }

        public static int StopWindowsService(string serviceName)
        {
            using (Process process = GetProcess("sc.exe", "stop " + QuoteArgument(serviceName)))
            {
                process.Start();
                process.WaitForExit();

                return process.ExitCode;
            }
        }

        public static int DeleteWindowsService(string serviceName)
        {
            using (Process process = GetProcess("sc.exe", "delete " + QuoteArgument(serviceName)))
            {
                process.Start();
                process.WaitForExit();

                return process.ExitCode;
            }
        }

        /// <summary>
        /// Wraps a value in double quotes by the usual Windows argument rules, holding backslashes
        /// back until the next character shows how many to write. Example: a\"b gives "a\\\"b",
        /// since one backslash before a quote becomes three and the quote itself is escaped.
        /// C:\dir\ gives "C:\dir\\", so the last backslash cannot escape the closing quote. Null is
        /// treated as empty and yields "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder builder = new StringBuilder("\"");
            int backslashCount = 0;
            foreach (char character in value ?? string.Empty)
            {
                if (character == '\\')
                {
                    backslashCount++;
                    continue;
                }

                if (character == '"')
                {
                    builder.Append('\\', backslashCount * 2 + 1);
                }
                else
                {
                    builder.Append('\\', backslashCount);
                }

                builder.Append(character);
                backslashCount = 0;
            }

            builder.Append('\\', backslashCount * 2);
            builder.Append('"');
            return builder.ToString();
        }

        private static Process GetProcess(string filePath, string argumentList)
        {
            // The runas verb, which asks Windows for elevation and may show a consent prompt, only
            // takes effect when UseShellExecute is true.
            return new Process()
            {
                StartInfo =
                {
                    UseShellExecute = true,
                    FileName = filePath,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = "runas",
                    Arguments = argumentList,
                }
            };
        }
    }
}
