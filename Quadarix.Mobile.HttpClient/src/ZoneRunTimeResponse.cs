/*
 * Reads a zone's run-time reply. Zone and Revolutions are read as ints, Inches as a float, Sensors
 * as a SensorOption and Run as a TimeSpan.
 */
using Quadarix.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Quadarix.Mobile.HttpClient
{
    public class ZoneRunTimeResponse : IGetResponse
    {
        public int Zone { get; set; }
        public int Revolutions { get; set; }
        public float Inches { get; set; }
        public SensorOption Sensors { get; set; }
        public TimeSpan RunTime { get; set; }

        /// <summary>
        /// Every key is optional; Inches is read with the invariant culture, as the device writes a
        /// dot decimal.
        /// </summary>
        void IGetResponse.Parse(Dictionary<string, string> dictionary)
        {
            if (dictionary.ContainsKey("Zone"))
            {
                Zone = dictionary.GetIntValueFromDictionary("Zone");
            }
            if (dictionary.ContainsKey("Revolutions"))
            {
                Revolutions = dictionary.GetIntValueFromDictionary("Revolutions");
            }
            if (dictionary.ContainsKey("Inches"))
            {
                // A value that is not a number throws FormatException.
                Inches = float.Parse(dictionary.GetValueFromDictionaryLog("Inches"), CultureInfo.InvariantCulture);
            }
            if (dictionary.ContainsKey("Sensors"))
            {
                // Enum.Parse here is case-sensitive and accepts a member name or a numeric string
                // such as "2"; an unknown name throws ArgumentException.
                Sensors = (SensorOption)Enum.Parse(typeof(SensorOption), dictionary.GetValueFromDictionaryLog("Sensors"));
            }
            if (dictionary.ContainsKey("Run"))
            {
                // Run comes as hh:mm, so "00:45" gives a 45-minute TimeSpan; an empty value gives
                // zero.
                int runtime = Parser.ParseRunTimeMinutes(dictionary.GetValueFromDictionaryLog("Run"));
                RunTime = new TimeSpan(0, runtime, 0);
            }
        }

        public string GetToken()
        {
            return TokenConsts.GET_ZONE_RUN_TIME;
        }
    }
}
