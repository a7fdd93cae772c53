/*
 * Schedule callbacks: load a zone schedule, set revolutions or minutes, toggle a ScheduleItem,
 * change a valve SensorOption, and switch schedule number.
 */
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public interface IScheduleParent
    {
        void LoadSchedule(int serverId, int zone);
        void SetRevolutions(int zone, int revolutions);
        void SetDuration(int zone, int mins);
        void SetCurrentSchedule(ScheduleItem item, bool enabled);
        void SubmitValveChange(int zone, SensorOption option);
        void ChangeScheduleNumber(int scheduleNumber);
    }
}
