/*
 * Writes timestamped lines to three files, one each for general, error and loading messages,
 * through a single shared instance. The logging field moves from NotStarted to Logging in Init and
 * from Logging to Finished in Shutdown. Nothing moves it back, so once shut down the logger stays
 * silent. Each message is flushed as it is written, so lines reach the file even if Shutdown never
 * runs.
 */
using System;
using System.IO;

namespace DyedWorld.Systems
{
    public class Logger
    {

        /// <summary>
        /// Relative names, so the files are created in the process's current directory.
        /// </summary>
        private string logFName = "DyedWorld.log";
        private string errorFName = "Errors.log";
        private string loadingFName = "Loading.log";

        private FileStream logFile;
        private StreamWriter logStream;
        private static FileStream errorFile = null;
        private StreamWriter errorStream;
        private static FileStream loadingFile = null;
        private StreamWriter loadingStream;
        
        private LogState logging;

        public Logger(){}

        private static Logger _instance = new Logger();

        public static Logger Instance() { return _instance; }

        /// <summary>
        /// Uses local time in the current culture's short date and long time formats, followed by
        /// "| ", so each line reads date, time, bar, message.
        /// </summary>
        private string GetTimeString()
        {
            DateTime _today = DateTime.Now;
            return _today.ToShortDateString() + " " + _today.ToLongTimeString() + "| ";
        }

        /// <summary>
        /// Opens the files only from the NotStarted state, so repeated calls do not reopen them.
        /// FileMode.Create empties any file left by an earlier run.
        /// </summary>
        public void Init()
        {
            if (logging == LogState.NotStarted)
            {
                logFile = File.Open(logFName, FileMode.Create, FileAccess.Write);
                errorFile = File.Open(errorFName, FileMode.Create, FileAccess.Write);
                loadingFile = File.Open(loadingFName, FileMode.Create, FileAccess.Write);
                logStream = new StreamWriter(logFile);
                errorStream = new StreamWriter(errorFile);
                loadingStream = new StreamWriter(loadingFile);
                logging = LogState.Logging;
                // These go through Log, which now sees the Logging state, so each file begins with
                // a start line.
                Log(ErrorLevel.Default, "Logging Started");
                Log(ErrorLevel.Error, "Error Logging Started");
                Log(ErrorLevel.Loading, "Load Logging Started");
            }
        }

        /// <summary>
        /// Opens the files on first use, so callers need not call Init first. Levels other than the
        /// three handled ones are dropped, and so is every message after Shutdown has closed the
        /// files.
        /// </summary>
        public void Log(ErrorLevel level, string message)
        {
            if (logging == LogState.NotStarted)
                Init();
            if (logging == LogState.Finished)
                return;
            String timeString = GetTimeString();
            switch (level)
            {
                case ErrorLevel.Default:
                    logStream.WriteLine(timeString + message);
                    logStream.Flush();
                    break;
                case ErrorLevel.Error:
                    errorStream.WriteLine(timeString + message);
                    errorStream.Flush();
                    break;
                case ErrorLevel.Loading:
                    loadingStream.WriteLine(timeString + message);
                    loadingStream.Flush();
                    break;
                default:
                    break;
            }
        }

        public void Shutdown()
        {
            // Shutting down before anything was logged still creates and empties the three files,
            // writes the start lines, and then writes the close lines.
            if(logging == LogState.NotStarted)
                Init();
            if (logging == LogState.Logging)
            {
                String timeString = GetTimeString();
                logStream.WriteLine(timeString +"Logger Closed");
                errorStream.WriteLine(timeString + "Error Logger Closed");
                loadingStream.WriteLine(timeString + "Load Logger Closed");
                // Closing each StreamWriter flushes its close line and also closes the FileStream
                // beneath it.
                logStream.Close();
                errorStream.Close();
                loadingStream.Close();
                // From here on, Log returns early and Init does nothing, because Log checks for
                // Finished and Init acts only from NotStarted.
                logging = LogState.Finished;
            }
        }
    }
}
