/*
 * One FileLogHelper built from the first argument is shared by the worker callback and every
 * service step, so all output lands in one file that Main prints last. Each service result is
 * logged before the next call.
 */
using System;
using System.IO;
using System.Threading;
using TestLibrary;

namespace Example
{
    /// <summary>
    /// Shows each part of the library at work: logs into the folder given as the first argument, runs a
    /// RepeatWorker for about three seconds, then creates, starts, stops and deletes the service, and
    /// prints the log.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string logFileName = ApplicationEnvironment.ServiceName + ".log";
            // With no arguments, args[0] throws IndexOutOfRangeException here.
            FileLogHelper logHelper = new FileLogHelper(args[0], logFileName);
            logHelper.WriteLog("{0} {1}", ApplicationEnvironment.ServiceName, ApplicationEnvironment.Version);

            int runCount = 0;
            // The callback captures runCount and increments it before formatting, so the first
            // logged run is numbered 1.
            RepeatWorker worker = new RepeatWorker(parameter => logHelper.WriteLog("{0}: run {1}", parameter, ++runCount), "example worker", 500);
            worker.LogHelper = logHelper;
            worker.Start();
            Thread.Sleep(3000);
            worker.Stop();

            string serviceName = ApplicationEnvironment.ServiceName;
            // The quotes keep a base directory that contains spaces as one path.
            string binPath = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ApplicationEnvironment.ServiceFileName) + "\"";
            LogExitCode(logHelper, "create", WindowsServiceHelper.CreateWindowsService(serviceName, binPath));
            LogExitCode(logHelper, "start", WindowsServiceHelper.StartWindowsService(serviceName));
            LogExitCode(logHelper, "stop", WindowsServiceHelper.StopWindowsService(serviceName));
            LogExitCode(logHelper, "delete", WindowsServiceHelper.DeleteWindowsService(serviceName));

            Console.Write(File.ReadAllText(Path.Combine(args[0], logFileName)));
        }

        private static void LogExitCode(ILogHelper logHelper, string action, int exitCode)
        {
            logHelper.WriteLog("{0} {1}: exit code {2}", action, ApplicationEnvironment.ServiceName, exitCode);
            // A zero exit code gives one log line; any other adds an error entry titled with the
            // upper-cased action, e.g. "ERROR STOP".
            if (exitCode != 0)
            {
                logHelper.WriteErrorLog("sc.exe exited with " + exitCode, "ERROR " + action.ToUpperInvariant());
            }
        }
    }
}
