/*
 * Holds the app-wide singleton that wires up the application logic and keeps a private log file.
 * Init builds the message bus, the AppLayer and an ApplicationLogic that receives the layer, the
 * bus wrapped in MyMessageBus, NotificationInternal and this object. Init then creates the folder
 * finder. The server and zone properties only read through to that ApplicationLogic, so they need
 * Init to have run first. Log writes each message to the Android debug log and appends it to a
 * file in internal storage. ClearLogIfNeccesary deletes that file once it reaches MAX_BYTES_FILE
 * bytes, and GetErrorLog copies it out to external storage.
 */
using Android.Widget;
using System;
using System.IO;
using System.Collections.Generic;
using DSoft.Messaging;
using Quadarix.Mobile.ViewModels;
using Android.App;
using Android.Content;
using Android.OS;
using Quadarix.Mobile.Core;
using Android.Net;
using Quadarix.Mobile;
using Java.IO;
using Android.Net.Wifi;
using Android.Util;
using QuadaRix.Mobile.Logger;

namespace Quadarix.Mobile.AndroidApp
{
    public class AppData : ILogger
    {
        /// <summary>
        /// Set once by the static constructor, so every caller shares the same object.
        /// </summary>
        public static AppData Instance { get { return instance; } }

        public int CurrentServerId { get { return AppLogic.CurrentServer; } }

        /// <summary>
        /// Server id plus one as text; for example, id 0 is shown as "1".
        /// </summary>
        public string CurrentServerIdFormatted { get { return (CurrentServerId + 1).ToString(); } }

        public List<int> AvailableServers { get { return AppLogic.ServersAvailable; } }

        public Zone[] AvailableZonesForServer { get { return AppLogic.CurrentZones; } }

        public int CurrentZone { get { return AppLogic.CurrentZone; } }

        public AppLayer AppLayer { get; private set; }

        public IAppNavigation AppNavigation { get; private set; }

        public ApplicationLogic AppLogic { get; private set; }

        public INotificationInternal NotificationInternal { get; private set; }

        public MessageBus Bus { get; private set; }
        public IFolderPath FolderFinder { get; private set; }

        /// <summary>
        /// Zone indices is tricky, they may not actually be indeces (since they may have been filtered return all if false
        /// and only desired zone numbers if true)
        /// </summary>
        /// <returns>The zone indices.</returns>
        /// <param name="showOnlySprinklers">If set to <c>true</c> show only sprinklers.</param>
        public List<int> GetZoneIndices(bool showOnlySprinklers)
        {
            return AppLogic.GetZoneIndices(showOnlySprinklers);
        }

        public void Init()
        {
            // An oversized log is deleted before the first message is written, so this session's
            // entries start a fresh file when the limit was reached.
            ClearLogIfNeccesary();

            Log("Initializing App");

            Bus = new MessageBus();
            AppLayer = new AppLayer();

            // The bus is handed over only through the MyMessageBus wrapper, and this object, which
            // implements ILogger, is passed in too.
            AppLogic = new ApplicationLogic(
                AppLayer,
                new MyMessageBus(Bus),
                NotificationInternal,
                this,
                new ZoneProcessingManager()
            );

            FolderFinder = new FolderFinder();
        }


        public void ClearLogIfNeccesary()
        {
            // GetFileStreamPath gives the path of the app-private file that Log appends to,
            // whether or not the file exists yet.
            var internalStorage = Application.Context.GetFileStreamPath(GetLogFilename());
            // The file is deleted whole once it reaches 10,000,000 bytes, so all earlier entries
            // go with it.
            if (internalStorage.Exists() && internalStorage.Length() >= MAX_BYTES_FILE)
            {
                internalStorage.Delete();
            }
        }

        public void Log(string message)
        {
            // Every failure while logging is caught and ignored, so Log does not throw into its
            // caller.
            try
            {
                // The debug log gets one line with the timestamp in general ("G") format, while
                // the file gets two lines per entry: the timestamp, then "Msg: " and the message.
                Android.Util.Log.Debug("Quadarix", DateTime.Now.ToString("G") + ": " + message);

                // FileCreationMode.Append keeps earlier entries, and disposing the writer at the
                // end of the using block also closes the file stream.
                using (StreamWriter outputStreamWriter = new StreamWriter(Application.Context.OpenFileOutput(GetLogFilename(), FileCreationMode.Append)))
                {
                    outputStreamWriter.Write(DateTime.Now.ToString("G") + "\n");
                    outputStreamWriter.Write("Msg: " + message + "\n");
                    outputStreamWriter.Flush();
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Runs before the type is first used, so Instance already holds the object when any caller
        /// reads it.
        /// </summary>
        static AppData()
        {
            instance = new AppData();
        }

        private string GetLogFilename()
        {
            return "quadarixlogs.txt";
        }

        /// <summary>
        /// Copies the private log to "quadarix.txt" on external storage and returns a file URI for
        /// it, so another app can attach it for support.
        /// </summary>
        public Android.Net.Uri GetErrorLog()
        {
            var internalStorage = Application.Context.GetFileStreamPath(GetLogFilename());
            var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            path = System.IO.Path.Combine(path, "quadarix.txt");

            // CreateText overwrites any earlier copy, so each call exports the whole current log
            // from scratch.
            StreamWriter outputStreamWriter = System.IO.File.CreateText(path);

            using (StreamReader streamReader = new StreamReader(Application.Context.OpenFileInput(GetLogFilename())))
            {
                outputStreamWriter.Write(streamReader.ReadToEnd());
                outputStreamWriter.Flush();
                outputStreamWriter.Dispose();
            }

            return Android.Net.Uri.FromFile(new Java.IO.File(path));
        }

        public string GetCurrentWifiNetwork()
        {
            var wifiInfo = ((WifiManager)Application.Context.GetSystemService(Context.WifiService)).ConnectionInfo;
            if (wifiInfo != null)
            {
                // Android reports the SSID wrapped in double quotes, and removing every quote
                // turns "\"MyNet\"" into "MyNet".
                return wifiInfo.SSID.Replace("\"", string.Empty);
            }

            // Null is returned when the WifiManager has no connection info.
            return null;
        }

        const int MAX_BYTES_FILE = 10000000;
        static readonly AppData instance;
    }
}
