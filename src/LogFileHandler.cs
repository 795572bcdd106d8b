/*
 * Appends formatted Unity log entries to a gamelog file. RecordLog does nothing until InitLogFile
 * receives a non-empty directory, and it drops plain Log entries unless debug logging was
 * requested. Each write opens the file, appends one line and closes it.
 */
using System;
using System.IO;
using UnityEngine;

public class LogFileHandler
{
    static bool s_HasInit = false;

    static bool s_logDebug = false;

    public static void RecordLog(string logString, string stackTrace, LogType eLogtype)
    {
        if (!s_HasInit)
            return;

        if (!s_logDebug && eLogtype == LogType.Log)
            return;

        string text = "[" + eLogtype.ToString() + "] " + stackTrace + " " + logString + " ClientTime:" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + " ServerTime:" + ServerTime.Instance.CurServerTime.ToString("yyyyMMdd_HHmmss");

        // The count starts at 1 for new text and rises on each repeat, so after ten identical
        // lines in a row further copies are dropped until the text changes. The text carries
        // timestamps to the second, so repeats only match within one second.
        if(s_LastLogCount < 10 || s_LastLogContent != text)
        {
            if (s_LastLogContent == text)
                s_LastLogCount++;
            else
            {
                s_LastLogCount = 1;
                s_LastLogContent = text;
            }
            using (var file = new StreamWriter(s_logPath, true, GlobalDefine.DefaultEncoding))
            {
                file.WriteLine(text);
                file.Close();
            }
        }


    }

    static public void InitLogFile(string logDir, bool logDebug)
    {
        if (string.IsNullOrEmpty(logDir))
            return;

        s_HasInit = true;
        s_logDebug = logDebug;

        s_logPath = logDir + "/gamelog";
        // A newly created directory holds no earlier log, so rotation is skipped; otherwise an
        // existing gamelog replaces any older gamelog_bak.
        if (!Directory.Exists(logDir))
        {
            Directory.CreateDirectory(logDir);
            return;
        }

        if (File.Exists(s_logPath))
        {
            string path = logDir + "/gamelog_bak";
            if (File.Exists(path))
                File.Delete(path);

            File.Move(s_logPath, path);
            File.Delete(s_logPath);
        }
    }

    static string s_logPath = null;

    static string s_LastLogContent = string.Empty;
    static int s_LastLogCount = 0;
}
