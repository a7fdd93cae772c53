/*
 * Builds the watering-schedule POST body. Server is always sent and Enable is left out when null.
 * Type, Day and Start are all left out when ScheduleItem is null.
 */
using Quadarix.Mobile.ViewModels;
using System;

namespace Quadarix.Mobile.HttpClient
{
	public class WateringScheduleRequest : IPostRequest
	{
		public int Server { get; set; }
		public bool? Enabled { get; set; }
		public ScheduleItem ScheduleItem { get; set; }

		public string PostBody()
		{
			return Parser.GetPostDictionary(
				"Server", Server.ToString(),
				"Enable", Enabled.HasValue ? Parser.ParseBoolToInt(Enabled.Value) : null,
				"Type", GetScheduleItemTypeValue(),
				"Day", GetScheduleItemDayValue(),
				"Start", GetScheduleStartTimeValue());
		}

		/// <summary>
		/// IndividualDays sends one digit per day, EvenOddDays sends "1" or "0" from WaterOddDays,
		/// and EveryXDays sends the interval. Each cast relies on GetWateringType matching the
		/// item's class, or it throws InvalidCastException.
		/// </summary>
		private string GetScheduleItemDayValue()
		{
			if (ScheduleItem == null)
			{
				return null;
			}
            if (ScheduleItem.GetWateringType() == WaterDays.IndividualDays)
            {
                return Parser.ParseBoolArray(((IndividualDaysWateringItem)ScheduleItem).DaysToWater);
            }
            if (ScheduleItem.GetWateringType() == WaterDays.EvenOddDays)
            {
                return Parser.ParseBoolToInt(((EvenOddWateringItem)ScheduleItem).WaterOddDays);
            }
            if (ScheduleItem.GetWateringType() == WaterDays.EveryXDays)
            {
                return ((EveryXDaysWateringItem)ScheduleItem).WaterEveryXDays.ToString();
            }
            // Reached when GetWateringType returns a value other than these three.
            throw new Exception("Cannot have GetWateringType return invalid value");
		}

		private string GetScheduleItemTypeValue()
		{
			if (ScheduleItem == null)
			{
				return null;
			}
			// Type goes out as the enum's integer value, so WaterDays must have an int underlying
			// type.
			return Parser.EnumToIntString(ScheduleItem.GetWateringType());
		}

		private string GetScheduleStartTimeValue()
		{
			if (ScheduleItem == null)
			{
				return null;
			}
			// Start is sent in 24-hour form, e.g. "06:30".
			return Parser.GetTimeFormatted(ScheduleItem.StartTime);
		}

		public string GetToken()
		{
			return TokenConsts.POST_WATERING_SCHEDULE;
		}
	}
}
