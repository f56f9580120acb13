/*
 * Singleton that writes a separate travel log file under the persistent data path. OnInitialized
 * truncates it and writes a header of product, version, time and platform details. LogEvent then
 * appends one timestamped line per call. The path is cached in a static field, so LogEvent works
 * without the singleton, but the header only appears once the singleton initializes.
 */
using System;
using System.IO;
using elbeRo;
using elbeRo.IO;
using UnityEngine;
using Caravan.Utilities;

namespace Caravan
{
    [AddComponentMenu("Caravan/Debug/Travel Log (Singleton)")]
    public class TravelLog : MonoBehaviourSingleton<TravelLog>
    {
        /// <summary>
        /// Cached path, built on first CurrentLog access and shared by all static calls.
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
            get { return "caravan_travel.log"; }
        }

        protected override void OnInitialized() 
        {
            base.OnInitialized();

            //write the report header
            using(StreamWriter sw = new StreamWriter(CurrentLog, false))
            {
                // Append false means each initialization replaces the previous travel log.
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

        public static void LogEvent(string message) 
        {
            // Opens, appends and closes on each call, so the line is written out before it returns
            // and no file stays open between events.
            using(StreamWriter sw = new StreamWriter(CurrentLog, true))
            {
                // A line is the local date and time, a dash, then the message.
                sw.WriteLine(string.Format("{0} - {1}", DateTime.Now, message));
            }
        }
    }
}
