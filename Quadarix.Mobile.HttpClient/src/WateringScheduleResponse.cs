/*
 * Reads a watering-schedule reply into Enabled, RunTime and a typed ScheduleItem. A missing key
 * leaves its property unchanged. The schedule item is built only when Type, Day, Start and Run are
 * all present. Parse reads Server and Run before building the item, because the item takes both
 * Server and RunTime's minutes.
 */
using Quadarix.Mobile.ViewModels;
using System;
using System.Collections.Generic;

namespace Quadarix.Mobile.HttpClient
{
    public class WateringScheduleResponse : IGetResponse
    {
        public int Server { get; set; }
        public bool Enabled { get; set; }
        public ScheduleItem ScheduleItem { get; set; }
        public TimeSpan RunTime { get; set; }

        /// <summary>
        /// Case-sensitive; accepts a member name or numeric string, and an unknown name throws
        /// ArgumentException.
        /// </summary>
        static WaterDays ParseType(string status)
        {
            return (WaterDays)Enum.Parse(typeof(WaterDays), status);
        }

        /// <summary>
        /// Removes colons, then reads a two-digit hour and minute onto today's date, so "06:30"
        /// gives 06:30 today. "6:30" becomes "630", reads hour 63 and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        static DateTime ParseMilitaryTime(string time)
        {
            time = time.Replace(":", string.Empty);
            int hour = int.Parse(time.Substring(0, 2));
            if(hour >= 24)
            {
                throw new ArgumentOutOfRangeException("Invalid hour");
            }
            int minute = int.Parse(time.Substring(2, 2));
            if (minute >= 60)
            {
                throw new ArgumentOutOfRangeException("Invalid minute");
            }
            // DateTime.Now is read once, so the parts all come from the same day.
            DateTime now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);
        }

        void IGetResponse.Parse(Dictionary<string, string> dictionary)
        {
            if(dictionary.ContainsKey("Server"))
            {
                Server = dictionary.GetIntValueFromDictionary("Server");
            }
            if(dictionary.ContainsKey("Enable"))
            {
                // "0" is false and any other integer true; a non-numeric value throws
                // FormatException.
                Enabled = Convert.ToBoolean(Convert.ToInt16(dictionary.GetValueFromDictionaryLog("Enable")));
            }
            if(dictionary.ContainsKey("Run"))
            {
                int runtime = Parser.ParseRunTimeMinutes(dictionary.GetValueFromDictionaryLog("Run"));
                // TimeSpan normalises the minutes, so 90 gives 1 hour 30 minutes.
                RunTime = new TimeSpan(0, runtime, 0);
            }
            if (dictionary.ContainsKey("Type") && dictionary.ContainsKey("Day") && dictionary.ContainsKey("Start") && dictionary.ContainsKey("Run"))
            {
                WaterDays type = ParseType(dictionary.GetValueFromDictionaryLog("Type"));
                DateTime time = ParseMilitaryTime(dictionary.GetValueFromDictionaryLog("Start"));
                string schedule = dictionary.GetValueFromDictionaryLog("Day");
                // A Type that is none of these three leaves ScheduleItem unchanged.
                if (type == WaterDays.EvenOddDays) 
                {
                    // Day "1" or "0" becomes a bool here, matching the WaterOddDays value the
                    // request sends.
                    ScheduleItem = new EvenOddWateringItem(Convert.ToBoolean(Convert.ToInt16(schedule)), time, (int)RunTime.TotalMinutes, Server);
                }
                else if(type == WaterDays.IndividualDays)
                {
                    // Day holds one digit per day, each read by Parser.ParseBoolArray.
                    ScheduleItem = new IndividualDaysWateringItem(Parser.ParseBoolArray(schedule), time, (int)RunTime.TotalMinutes, Server);
                }
                else if(type == WaterDays.EveryXDays)
                {
                    // Day is the interval as an integer, e.g. "3"; a non-number throws
                    // FormatException.
                    ScheduleItem = new EveryXDaysWateringItem(int.Parse(schedule), time, (int)RunTime.TotalMinutes, Server);
                }
            }
        }

        public string GetToken()
        {
            return TokenConsts.GET_WATERING_SCHEDULE;
        }
    }
}
