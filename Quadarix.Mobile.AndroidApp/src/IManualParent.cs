/*
 * Manual-control callbacks: load a zone's data, check status, and submit run-mode or
 * schedule-number changes.
 */
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public interface IManualParent
    {
        void LoadManualData(int zone);
        void CheckManualStatus();
        void SubmitChange(ManualViewModel model, ManualRun runMode);
        void SubmitScheduleNumberChange(int scheduleNumber);
    }
}
