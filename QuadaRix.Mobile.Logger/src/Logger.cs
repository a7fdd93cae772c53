/*
 * Sends timestamped debug and error lines to a shared list of TextWriter sinks and, when LOGGER is
 * set, to that callback as well. Debug and Error build each line from a timestamp, a level tag and
 * the message, then pass it to WriteLineToAllSinks. The sink list is static state guarded by a
 * single lock object, so sinks can be added or removed on other threads while lines are being
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;

namespace QuadaRix.Mobile.Logger
{
    public interface ILogger
    {
        void Log(string message);
    }

    public static class Logger
    {
        static List<TextWriter> _logSinks; ///list of log sinks. Write to all of them
        static object _logSinksLock; /// for thread sync
        static string _debug;
        static string _error;
        static TextWriter _consoleOut;
        static string _logFilepath;
        public static ILogger LOGGER { get; set; }

        /// <summary>
        /// Runs before any static member is used, so the lock and the list exist before the first
        /// call that needs them.
        /// </summary>
        static Logger()
        {
            _logSinksLock = new object();
            _debug = "[debug] ";
            _error = "[***ERROR***] ";
            _logSinks = new List<TextWriter>();
        }

        static void AddConsoleOut(TextWriter writer)
        {
            _consoleOut = writer;
            _logSinks.Add(writer);
        }

        public static void AddLogSink(TextWriter sink)
        {
            lock (_logSinksLock)
            {
                _logSinks.Add(sink);
            }
        }

        public static void RemoveLogSink(TextWriter sink)
        {
            lock (_logSinksLock)
            {
                _logSinks.Remove(sink);
            }
        }

        public static void RemoveAllLogSinks()
        {
            lock (_logSinksLock)
            {
                _logSinks.Clear();
                // After a clear, the console writer, if one was set, is put back so console output
                // survives a reset.
                if (_consoleOut != null)
                {
                    _logSinks.Add(_consoleOut);
                }
            }
        }

        static string GetTimeStampNow()
        {
            // The "o" format gives a round-trip ISO 8601 local time with its offset.
            return "[" + DateTime.Now.ToString("o") + "]";
        }

        public static void EnterMethod()
        {

        }

        public static void ExitMethod()
        {

        }

        static string GetMethodSignature(MethodBase methodBase)
        {
            var sb = new StringBuilder();
            sb.Append(methodBase.Name);
            sb.Append(" ( ");
            foreach (var parameterInfo in methodBase.GetParameters())
            {
                sb.Append(parameterInfo.Name + ",");
            }
            sb.Remove(sb.Length - 1, 1);
            sb.Append(" )");
            return sb.ToString();
        }

        public static void Trace(string message)
        {
        }

        public static void Info(string message)
        {
        }

        public static void Debug(string message)
        {
            // The line takes the form "[timestamp] [debug] message".
            WriteLineToAllSinks(GetTimeStampNow() + " " + _debug + message);
        }

        public static void Error(string message)
        {
            WriteLineToAllSinks(GetTimeStampNow() + " " + _error + message);
        }

        static void WriteLineToAllSinks(string message)
        {

            // LOGGER gets each line once, outside the lock and before any sink.
            if (LOGGER != null)
            {
                LOGGER.Log(message);
            }
           lock (_logSinksLock)
            {
                // Writing under the lock keeps the list from changing during the loop. A sink that
                // throws stops the remaining sinks from getting that line.
                foreach (var logSink in _logSinks)
                {
                    logSink.WriteLine(message);
                }
            }
        }

        /// <summary>
        /// Adds one more sink. Existing sinks stay, and adding the same writer twice makes each
        /// line appear twice in it.
        /// </summary>
        public static void StartLogging(TextWriter writer )
        {
            Logger.AddLogSink(writer);
        }

    }

}
