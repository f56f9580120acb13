/*
 * Singleton that mirrors Unity log messages into a text file under the persistent data path.
 * OnInitialized overwrites the file with a header of product, version, time and platform details
 * and subscribes to the log callback. Each callback then opens the file in append mode, writes one
 * entry and closes it again. OnShutdown unsubscribes. The path cache is static, so CurrentLog,
 * Clear and DeleteAllLogFiles work without an instance, and deleting the files resets the cache so
 * the next access rebuilds the path.
 */
using System;
using System.IO;
using elbeRo;
using elbeRo.IO;
using UnityEngine;
using Caravan.Utilities;

namespace Caravan
{
    [AddComponentMenu("Caravan/Debug/Log File (Singleton)")]
    public class LogFile : MonoBehaviourSingleton<LogFile>
    {
        /// <summary>
        /// Cached full path; null until CurrentLog first runs and again after DeleteAllLogFiles.
        /// </summary>
        private static string logFile;

        public static string CurrentLog
        {
            get
            {
                if(string.IsNullOrEmpty(logFile))
                {
                    logFile = FileUtilities.PersistentDataPath + "/" + FileName;
                }

                return logFile;
            }
        }
        private static string FileName
        {
            get { return "caravan.log"; }
        }

        private static string Header
        {
            get { return FileUtilities.PersistentDataPath + "/logfile.xml"; }
        }

        private static string StyleSheet
        {
            get { return FileUtilities.PersistentDataPath + "/logfile.xsl"; }
        }
 
        protected override void OnInitialized() 
        {
            base.OnInitialized();

            LogCallback.OnLogCallback += HandleLogCallback;

            //write the report header
            using(StreamWriter sw = new StreamWriter(CurrentLog, false))
            {
                // The header is written with append false, so each initialization truncates the
                // previous log.
                sw.WriteLine("------------------------------------------------------------");
                sw.WriteLine(RuntimePlayerSettings.ProductName + " " + RuntimePlayerSettings.BundleVersion);
                sw.WriteLine("------------------------------------------------------------");
                sw.WriteLine("Company: " + RuntimePlayerSettings.CompanyName);
                sw.WriteLine("Created: " + DateTime.Now.ToString());
                sw.WriteLine("Unity3D: " + Application.unityVersion);
                sw.WriteLine("Language: " + Application.systemLanguage);
                sw.WriteLine("Platform: " + Application.platform);
                sw.WriteLine("------------------------------------------------------------");
            }
        }

        protected override void OnShutdown() 
        {
            // Detaches the static handler so log messages stop reaching the file once the
            // singleton shuts down.
            LogCallback.OnLogCallback -= HandleLogCallback;

            base.OnShutdown();
        }

        public static void DeleteAllLogFiles()
        {
            DirectoryInfo info = new DirectoryInfo(FileUtilities.PersistentDataPath);
            // Matches every .log file in all subdirectories, not only this class's own file.
            FileInfo[] fileInfos = info.GetFiles("*.log", SearchOption.AllDirectories);

            int len = fileInfos.Length;

            for(int i=0; i<len; ++i)
            {
                File.Delete(fileInfos[i].FullName);
            }

            // Makes CurrentLog rebuild the path on its next use.
            logFile = null;
        }
        public static void Clear()
        {
            // Writing null empties the file, and creates it if it is missing.
            File.WriteAllText(CurrentLog, null);
        }
 
        private static void HandleLogCallback(string message, string stackTrace, LogType type) 
        {
            // Reopens in append mode for each message, so every entry is closed and written out
            // before the callback returns.
            using(StreamWriter sw = new StreamWriter(CurrentLog, true))
            {
                // An entry is the log type, the local time and the message, then the stack trace
                // and a blank separator line.
                sw.WriteLine(string.Format("{0} ({1}) - {2}", type, DateTime.Now, message));
                sw.WriteLine("Stacktrace:");
                sw.WriteLine(stackTrace);
                sw.WriteLine();
            }
        }
 
        private static void WriteLine(StreamWriter streamWriter, string line)
        {
            streamWriter.WriteLine(string.Format("<![CDATA[{0}]]>", line));
        }
    }
}
