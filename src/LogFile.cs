/*
 * Appends one error line per call to DBErrorLog.txt, which is resolved against the current
 * directory and created if absent.
 */
using System.IO;

namespace WFrmAppIOC
{
    class LogFile
    {
        public static void WriteError(string location, string Message)
        {
            FileInfo logFile = new FileInfo("DBErrorLog.txt");
            StreamWriter logWriter = logFile.AppendText();
            logWriter.WriteLine(string.Format("Error from {0}, Message = {1}", location, Message));

            logWriter.Close();
        }
    }
}
