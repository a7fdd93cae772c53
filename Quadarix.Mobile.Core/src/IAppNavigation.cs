/*
 * Declares callbacks that a platform layer implements to display screens and react to finished
 * operations. The Load methods each receive the view model to show. The Success methods receive
 * the result of an operation, such as a server change, a manual change, a zone-positioning step or
 * a sensor change. Some results are plain ids, and a few Success methods receive nothing.
 */
using Quadarix.Mobile.ViewModels;
using Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.Core
{
    public interface IAppNavigation
    {
        void LoadDashboard(DashboardViewModel model);
        void LoadManual(ManualViewModel model);
        void LoadSchedule(ScheduleViewModel model, bool notifyStatus);
        void LoadZone(ZoneViewModel model);
        void LoadServers(ServersViewModel model);
        void LoadCalibration(ZoneViewModel model);
        void AddServerSuccess(ViewModels.Server server);
        /// <summary>
        /// Receives only the number of the deleted server, not the server object.
        /// </summary>
        void DeleteServerSuccess(int deletedServer);
        void EditServerSuccess(ViewModels.Server server);
        void SubmitManualChangeSuccess(ManualViewModel model);
        void StartPositioningSuccess (ZonePositionResponse response);
        void UpdatePointSuccess(ZonePositionResponse response);
        void AddUpdatePointSuccess(ZonePositionResponse response);
        void GoToPositionSuccess(ZonePositionResponse response);
        void DeletePositionSuccess(ZonePositionResponse response);
        void EraseZoneSuccess();
        void RecallZoneSuccess();
        void ExitProgrammingSuccess();
        /// <summary>
        /// The zone and position together identify which cleared error to update.
        /// </summary>
        void ClearErrorSuccess(int zone, int position);
        void StopPositioningSuccess(ZonePositionResponse response);
        void SetRevolutionSuccess(SetRevolutionsResult model);
        void SubmitSensorChangeSuccess(ZoneRunTimeResponse response);
    }
}
