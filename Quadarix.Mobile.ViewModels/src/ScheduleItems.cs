/*
 * Models a server's watering schedule as one of three ScheduleItem subclasses, one per WaterDays
 * mode. The base class stores start time, duration and server and fills the three display columns.
 * It leaves the middle column to each subclass's GetValue: weekday abbreviations, Odd or Even, or
 * an every-N-days phrase. ScheduleViewModel pairs the current item with per-zone
 * SprinklerInformation rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadarix.Mobile.Common;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.ViewModels
{
    public class ScheduleViewModel
    {
        public bool IsEnabled { get; set; }
        public int ServerId { get; set; }
        /// <summary>
        /// Holds one of the subclasses; GetWateringType on it tells which one without a type check.
        /// </summary>
        public ScheduleItem CurrentScheduleType { get; set; }
        public List<SprinklerInformation> SprinklerInformation { get; set; }
        public int? CurrentSchedule { get; set; }
        public bool SupportsMultipleSchedules { get; set; }

        public ScheduleViewModel()
        {
            SprinklerInformation = new List<SprinklerInformation>();
        }
    }

    public abstract class ScheduleItem : IThreeColumnData
    {
        /// <summary>
        /// Each subclass constructor here passes its own constant, so this value matches the
        /// concrete type.
        /// </summary>
        protected WaterDays _type;
        private int _serverId;

        public abstract string GetValue();

        protected ScheduleItem(WaterDays type, DateTime startTime, int durationMinutes, int serverId)
        {
            this._type = type;
            this._serverId = serverId;
            StartTime = startTime;
            DurationMinutes = durationMinutes;
        }

        public WaterDays GetWateringType()
        {
            return this._type;
        }

        public DateTime StartTime { get; set; }
        public int DurationMinutes { get; set; }

        /// <summary>
        /// 1440 minutes is one full day, so any duration of 24 hours or more returns true.
        /// </summary>
        public bool ShouldToastDuration()
        {
            return this.DurationMinutes >= 1440;
        }

        public string Left
        {
            get
            {
                return "Server " + this._serverId;
            }
        }

        public string Middle
        {
            get
            {
                return this.GetValue();
            }
        }

        /// <summary>
        /// Shows start and end as 24-hour clock times, where end is StartTime plus DurationMinutes.
        /// So 22:30 with 90 minutes reads "22:30 - 00:00", and a run past midnight shows no day
        /// change.
        /// </summary>
        public string Right
        {
            get
            {
                return this.StartTime.ToString("HH:mm") + " - " + this.StartTime.AddMinutes(this.DurationMinutes).ToString("HH:mm");
            }
        }

        public string DurationFormatted
        {
            get
            {
                return Utils.GetRunTimeDisplay(this.DurationMinutes);
            }
        }
    }

    public class IndividualDaysWateringItem : ScheduleItem
    {
        /// <summary>
        /// Index 0 is Sunday through index 6 Saturday, matching FIRST_LETTER_WEEK.
        /// </summary>
        public bool[] DaysToWater { get; set; }

        public IndividualDaysWateringItem(bool[] daysToWater, DateTime startTime, int durationMinutes, int serverId)
            : base(WaterDays.IndividualDays, startTime, durationMinutes, serverId)
        {
            DaysToWater = daysToWater;
        }

        /// <summary>
        /// Joins the chosen days in week order; e.g. true at indices 1 and 3 gives "Mo, We", and no
        /// true entry gives "No Days".
        /// </summary>
        public override string GetValue()
        {
            string[] result = GetWeekArray();
            if (result.Length == 0)
            {
                return "No Days";
            }
            return string.Join(", ", result);
        }

        private List<int> GetTrueIndices()
        {
            List<int> indices = new List<int>();
            for (int i = 0; i < DaysToWater.Length; ++i)
            {
                if (DaysToWater[i])
                {
                    indices.Add(i);
                }
            }
            return indices;
        }

        private static readonly string[] FIRST_LETTER_WEEK = new[] { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" };

        /// <summary>
        /// Walks the seven labels in order and copies each one whose index is true, so output is
        /// Sunday-first; the result length comes from GetTrueIndices.
        /// </summary>
        private string[] GetWeekArray()
        {
            List<int> trueIndices = GetTrueIndices();
            string[] days = new string[trueIndices.Count];
            int weekCount = 0;
            for (int i = 0; i < FIRST_LETTER_WEEK.Length; ++i)
            {
                if (trueIndices.Contains(i))
                {
                    days[weekCount] = FIRST_LETTER_WEEK[i];
                    ++weekCount;
                }
            }
            return days;
        }
    }

    public class EvenOddWateringItem : ScheduleItem
    {
        /// <summary>
        /// True selects odd days and false even days, shown by GetValue as "Odd" or "Even".
        /// </summary>
        public bool WaterOddDays { get; set; }
        public EvenOddWateringItem(bool waterOddDays, DateTime startTime, int durationMinutes, int serverId)
            : base(WaterDays.EvenOddDays, startTime, durationMinutes, serverId)
        {
            WaterOddDays = waterOddDays;
        }

        public override string GetValue()
        {
            return WaterOddDays ? "Odd" : "Even";
        }
    }

    public class EveryXDaysWateringItem : ScheduleItem
    {
        /// <summary>
        /// Used verbatim in the phrase, so 3 reads "Water Every 3 Days".
        /// </summary>
        public int WaterEveryXDays { get; set; }
        public EveryXDaysWateringItem(int everyXDays, DateTime startTime, int durationMinutes, int serverId)
            : base(WaterDays.EveryXDays, startTime, durationMinutes, serverId)
        {
            WaterEveryXDays = everyXDays;
        }

        public override string GetValue()
        {
            return "Water Every " + WaterEveryXDays + " Days";
        }
    }
}
