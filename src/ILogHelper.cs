/*
 * Declares the logging operations used by the workers: plain lines, formatted lines, error blocks
 * from exceptions or text, and object dumps.
 */
using System;

namespace TestLibrary
{
    public interface ILogHelper
    {
        void WriteMessage(string message);

        void WriteLog(string format, params object[] parameterArray);

        void WriteErrorLog(Exception exception, string caption);

        void WriteErrorLog(string message, string caption);

        void WriteDumpLog(object sourceObject, string caption);
    }
}
