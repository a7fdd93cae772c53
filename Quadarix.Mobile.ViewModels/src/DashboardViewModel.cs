/*
 * Holds the dashboard figures for a server: watering records, sprinkler health events and zone
 * setup. FilterLastWateringDays narrows ServerWateringInfos to the records of the latest watering
 * day. GallonsUsed and RuntimeMinutes sum whatever records remain, so they cover a single day only
 * after the filter has run. SprinklerHealthEvent supplies four table columns and a one-line
 * summary for each fault.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadarix.Mobile.ViewModels
{
    public class DashboardViewModel
    {
        public DashboardViewModel()
        {
            SprinklerEvents = new List<SprinklerHealthEvent>();
            ServerWateringInfos = new List<ServerWateringInfo>();
        }

        public int ServerId { get; set; }
        public List<ServerWateringInfo> ServerWateringInfos { get; set; }
        public List<SprinklerHealthEvent> SprinklerEvents { get; set; }
        public int ServerCount { get; set; }
        public Zone[] ZonesEnabled { get; set; }
        public string ServerAddress { get; set; }
        public int FlowMeter { get; set; }

        public int Zone { get; set; }
        public string LastWateringDay { get; set; }

        /// <summary>
        /// Parses every LastWateringDay with DateTime.Parse, so an unparseable string throws.
        /// LastWateringDay keeps the text of the first record with the latest date. For example,
        /// with records A, B, C where B and C share the latest date, it keeps B's string and the
        /// list becomes [B, C]. An empty list returns at once and leaves LastWateringDay unchanged.
        /// </summary>
        public void FilterLastWateringDays()
        {
            if (ServerWateringInfos.Count == 0)
                return;
            DateTime maxDate = DateTime.Parse(ServerWateringInfos.ElementAt(0).LastWateringDay);
            LastWateringDay = ServerWateringInfos.ElementAt(0).LastWateringDay;
            for (int i = 1; i < ServerWateringInfos.Count; i++)
            {
                DateTime date = DateTime.Parse(ServerWateringInfos.ElementAt(i).LastWateringDay);
                if (date > maxDate)
                {
                    maxDate = date;
                    LastWateringDay = ServerWateringInfos.ElementAt(i).LastWateringDay;
                }
            }
            ServerWateringInfos.RemoveAll(x => maxDate != DateTime.Parse(x.LastWateringDay));
        }

        /// <summary>
        /// This and RuntimeMinutes sum over the current list, so they span every day before
        /// FilterLastWateringDays and only the latest day after it; an empty list gives 0.
        /// </summary>
        public int GallonsUsed
        {
            get
            {
                return ServerWateringInfos.Sum(x => x.GallonsUsed);
            }
        }

        public int RuntimeMinutes
        {
            get
            {
                return ServerWateringInfos.Sum(x => x.RunTimeMinutes);
            }
        }
    }

    public class SprinklerHealthEvent : IFourColumnData
    {
        public int ErrorCount;
        public int Server { get; set; }
        public int ZoneNumber { get; set; }
        public SprinklerHealthError? Error { get; set; }

        public string GetTableString()
        {
            return ErrorCount + "   " + "Zone " + (ZoneNumber + 1) + "   " + Error;
        }

        /// <summary>
        /// Server and ZoneNumber are zero-based; these columns add one for display, so ZoneNumber 0
        /// reads as 1.
        /// </summary>
        public string First { get { return (Server + 1).ToString(); } }

        public string Second { get { return (ZoneNumber + 1).ToString(); } }

        public string Third { get { return Error.ToString(); } }

        public string Fourth { get { return ErrorCount.ToString(); } }
    }

    public class ServerWateringInfo
    {
        public int GallonsUsed { get; set; }
        public int RunTimeMinutes { get; set; }
        public string LastWateringDay { get; set; }
    }
}
