using Quadarix.Mobile.ViewModels;
using Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.Core
{
    /// <summary>
    /// Maps each navigation call to a message-bus post; the string code is the only key the
    /// interface listens for.
    /// </summary>
    public class AppNavigation : IAppNavigation
    {
        private IMessageBus _bus;
        public void LoadDashboard(DashboardViewModel model)
        {
            // Codes are part of the contract with subscribers; changing one silently breaks the
            // matching screen.
            _bus.Post("100", this, model);
        }

        public void LoadManual(ManualViewModel model)
        {
            _bus.Post("102", this, model);
        }

        public void LoadSchedule(ScheduleViewModel model, bool notifyStatus) 
        {
            _bus.Post("101", this, model, notifyStatus);
        }

        public void LoadZone(ZoneViewModel model)
        {
            _bus.Post("103", this, model);
        }

        public void LoadServers(ServersViewModel model)
        {
            _bus.Post("104", this, model);
        }

        public void LoadCalibration(ZoneViewModel model)
        {
            _bus.Post("105", this, model);
        }

        public void AddServerSuccess(Server server)
        {
            _bus.Post("106", this, server);
        }

        public void DeleteServerSuccess(int deletedServer)
        {
            _bus.Post("107", this, deletedServer);
        }      

        public void EditServerSuccess(Server server)
        {
            _bus.Post("108", this, server);
        }

        public void SubmitManualChangeSuccess(ManualViewModel model)
        {
            _bus.Post("109", this, model);
        }

        public void StartPositioningSuccess(ZonePositionResponse response)
        {
            _bus.Post("110", this, response);
        }

        public void UpdatePointSuccess(ZonePositionResponse response)
        {
            _bus.Post("111", this, response);
        }

        public void AddUpdatePointSuccess(ZonePositionResponse response)
        {
            _bus.Post("112", this, response);
        }

        public void GoToPositionSuccess(ZonePositionResponse response)
        {
            _bus.Post("113", this, response);
        }

        public void DeletePositionSuccess(ZonePositionResponse response)
        {
            _bus.Post("114", this, response);
        }

        public void EraseZoneSuccess()
        {
            // Erase posts "116" and recall posts "115"; the codes do not follow method order.
            _bus.Post("116", this, null);
        }

        public void RecallZoneSuccess()
        {
            _bus.Post("115", this, null);
        }

        public void ExitProgrammingSuccess()
        {
            _bus.Post("117", this, null);
        }

        public void ClearErrorSuccess(int zone, int position)
        {
            // Zone and position are posted as two separate arguments rather than one object.
            _bus.Post("118", this, zone, position);
        }

        public void StopPositioningSuccess(ZonePositionResponse response)
        {
            _bus.Post("120", this, response);
        }

        /// <summary>
        /// Revolution result uses "119" while stop positioning uses "120"; subscribers depend on
        /// these exact pairs.
        /// </summary>
        public void SetRevolutionSuccess(SetRevolutionsResult model)
        {
            _bus.Post("119", this, model);
        }

        public void SubmitSensorChangeSuccess(ZoneRunTimeResponse response)
        {
            _bus.Post("121", this, response);
        }

        /// <summary>
        /// The bus must be non-null; every method posts through it without a check.
        /// </summary>
        public AppNavigation(IMessageBus bus)
        {
            this._bus = bus;
        }
    }
}
