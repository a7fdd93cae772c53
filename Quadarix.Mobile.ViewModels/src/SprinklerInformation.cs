/*
 * Describes one zone's sprinkler settings as a five-column row. SetRevolutionsResult bundles such
 * a row with an overall run time and status. ZoneUtil converts Zone values to and from option
 * indices and short display letters.
 */
using System;
using Quadarix.Mobile.Common;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.ViewModels
{
    public class SprinklerInformation : IFiveColumnData
    {
        public int Zone { get; set; }
        public int Revolutions { get; set; }
        public float Inches { get; set; }
        public TimeSpan RunTime { get; set; }
        public Zone ZoneType { get; set; }

        public string First { get { return (Zone + 1).ToString(); } }

        public string Second { get { return ZoneUtil.GetDisplay(ZoneType); } }

        /// <summary>
        /// Valves have no revolutions or inch figures, so this column and Fourth show "--" for
        /// them; Inches is rounded to three decimals, e.g. 1.23456 shows as 1.235.
        /// </summary>
        public string Third { get { return ZoneType == Quadarix.Mobile.ViewModels.Zone.Valve ? "--" : Revolutions.ToString(); } }

        public string Fourth { get { return ZoneType == Quadarix.Mobile.ViewModels.Zone.Valve ? "--" : Math.Round(Inches, 3).ToString(); } }

        /// <summary>
        /// The int cast drops partial minutes, so 90.9 minutes is passed as 90.
        /// </summary>
        public string Fifth { get { return Utils.GetRunTimeDisplay((int)RunTime.TotalMinutes); } }
    }

    public class SetRevolutionsResult
    {
        public SprinklerInformation SprinklerInformation { get; set; }
        public TimeSpan OverallRunTime { get; set; }
        public ZonePositionStatus Status { get; set; }
    }
    public static class ZoneUtil
    {
        /// <summary>
        /// The order matches the enum values 0, 1 and 2, so an index picked from this list converts
        /// back through GetZoneFromOption.
        /// </summary>
        public static string[] GetZoneOptions()
        {
            return new[] { Zone.None.ToString(), Zone.Sprinkler.ToString(), Zone.Valve.ToString() };
        }

        public static string GetDisplay(this Zone zone)
        {
            if (zone == Zone.None)
            {
                return " ";
            }
            if (zone == Zone.Sprinkler)
            {
                return "S";
            }
            if (zone == Zone.Valve)
            {
                return "V";
            }
            return string.Empty;
        }

        public static int GetValue(this Zone zone)
        {
            return (int)zone;
        }

        /// <summary>
        /// Casts without a range check, so an option outside 0 to 2 yields an undefined Zone, which
        /// GetDisplay renders as empty text.
        /// </summary>
        public static Zone GetZoneFromOption(int option)
        {
            return (Zone)(option);
        }
    }
}
