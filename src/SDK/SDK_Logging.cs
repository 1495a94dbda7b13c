using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using CryptoModule;
using System.Windows.Forms;
using RestApi;

namespace SDK
{
    /// <summary>
    /// Writes log lines through Debug trace listeners into one encrypted file for each session. All
    /// state is static, so only one log file is open at a time.
    /// </summary>
    class Logging
    {
        static string CurrentLogFilePath = null;

        /// <summary>
        /// LoggingMsg> 0 Standard | 1 Error | 2 Warning | 3 Exeption
        /// </summary>
        public enum LoggingMsg : int { Standard, Error, Warning, Exeption };

        static FileStream fileStream;
        static private volatile StreamWriter logFileWriter = null;
        static private MyTraceListener traceListener;

        /// <summary>
        /// Closes current logfile trace listener.
        /// Creates a new logfile trace listener for a new log file instance.
        /// </summary>
        /// <param name="oldLogfilePath">Path of the previous log file.</param>
        internal static void CreateNewLogFile(out string oldLogfilePath)
        {
            // Every Debug write is flushed at once, so a crash loses few lines.
            Debug.AutoFlush = true;
            oldLogfilePath = CurrentLogFilePath;

            //Create New Logfilename timestamp
            string dateStamp = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

            //Create strings
            string Filename = "Log_" + dateStamp + ".etlog";
            string FolderName = "Logs";
            string logFolderPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), FolderName);
            string logFilePath = Path.Combine(logFolderPath, Filename);

            // The previous file is closed first so its listener stops getting lines before the new
            // one is added.
            if (logFileWriter != null)
            {
                CloseLogFile();
            }

            if (!Directory.Exists(logFolderPath)) Directory.CreateDirectory(logFolderPath);

            fileStream = new FileStream(logFilePath, FileMode.Create);
            logFileWriter = new StreamWriter(fileStream, Encoding.UTF8);
            traceListener = new MyTraceListener(logFileWriter);
            Debug.Listeners.Add(traceListener);

            CurrentLogFilePath = logFilePath;
        }

        /// <summary>
        /// Adds a log line with method origin and timestam to assembly trace listeners.
        /// </summary>
        /// <param name="MsgType">Message type of log line.</param>
        /// <param name="message">Actual message text.</param>
        public static void WriteToLog(LoggingMsg MsgType, string message)
        {
            // Frame 1 is the caller of WriteToLog, which names the origin as {Class.Method}.
            StackTrace stackTrace = new StackTrace(true);
            System.Reflection.MethodBase methodInfo = stackTrace.GetFrame(1).GetMethod();
            String Method = "{" + methodInfo.ReflectedType.Name + "." + methodInfo.Name + "}";
            String MsgString = "";
            // Standard lines have no prefix; others start with the type in upper case, for example
            // "ERROR: ".
            if (MsgType != LoggingMsg.Standard)
            {
                MsgString = MsgType.ToString().ToUpper() + ": ";
            }

            String timeString = "[" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "]";
            String fullmsg = timeString + " " + Method + "\t==> " + MsgString + message;
            // Debug.Print reaches only listeners that are registered. Before CreateNewLogFile
            // runs, nothing goes to a file.
            Debug.Print(fullmsg);
        }

        /// <summary>
        /// Removes traace listeners for logfile.
        /// </summary>
        internal static void CloseLogFile()
        {
            // The listener is removed before it is closed, so no write can reach a closed writer.
            Debug.Listeners.Remove(traceListener);
            traceListener.Close();
            fileStream.Close();
            logFileWriter = null;
        }
    }

    /// <summary>
    /// Class to write loglines to encrypted logfile.
    /// </summary>
    class MyTraceListener : TraceListener
    {
        /// <summary>
        /// Each message is encrypted on its own and written as one line, so the file can be
        /// decrypted line by line.
        /// </summary>
        private StreamWriter output;

        public MyTraceListener(StreamWriter writer)
        {
            Name = "Trace write to file encrypted";
            output = writer;
        }

        public override void Write(string message)
        {
            string timenow = DateTime.Now.ToString("HH-mm-ss");
            string enc = CryptFunctions.EncryptText(("Log_" +timenow + " ==>"+ message));
            output.WriteLine(enc); 
        }

        /// <summary>
        /// The added newline is encrypted as part of the message; the line break in the file comes
        /// from output.WriteLine.
        /// </summary>
        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }

        public override void Flush()
        {
            output.Flush();
        }

        public override void Close()
        {
            output.Close();
        }
    }
}
