/*
 * Carries the manual watering state for one zone of one server, and sorts zone statuses into error
 * and non-error.
 */
using System;

namespace Quadarix.Mobile.ViewModels
{
    public class ManualViewModel
    {
        public int ServerId { get; set; }

        public int Zone { get; set; }

        /// <summary>
        /// Derived from ZonePositionStatus alone: true for Watering and Flush, false for every
        /// other status.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return ZonePositionStatus == ZonePositionStatus.Watering || ZonePositionStatus == ZonePositionStatus.Flush;
            }
        }

        public ZonePositionStatus ZonePositionStatus { get; set; }

        public TimeSpan RunTime { get; set; }

        public int RevolutionsToRun { get; set; }

        public int? ScheduleNumber { get; set; }

        public bool SupportsMultipleSchedules { get; set; }
    }

    public static class ZonePositionStatusExtensions
    {
        /// <summary>
        /// True for six statuses: ServerError, FlowError, SprinklerError, NoServer,
        /// CalibrationError and NoSprinkler. Every other status, NoController included, gives
        /// false.
        /// </summary>
        public static bool IsError(this ZonePositionStatus status)
        {
            return status == ZonePositionStatus.ServerError || status == ZonePositionStatus.FlowError || status == ZonePositionStatus.SprinklerError || status == ZonePositionStatus.NoServer || status == ZonePositionStatus.CalibrationError || status == ZonePositionStatus.NoSprinkler;
        }
    }
}
