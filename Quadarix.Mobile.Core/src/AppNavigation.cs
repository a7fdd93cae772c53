/*
 * Turns navigation and operation-result calls into message-bus posts. Each method sends one event
 * constant, with itself as sender and a view model, response or ids as payload, so subscribers
 * react without holding a reference to the caller. The bus is supplied once through the
 * constructor and shared by every method.
 */
using Quadarix.Mobile.ViewModels;
using Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.Core
{
    public class AppNavigation : IAppNavigation
    {
        /// <summary>
        /// Set only by the constructor and dereferenced by every method, so a null bus passed in
        /// makes each call throw NullReferenceException.
        /// </summary>
        private IMessageBus _bus;
        public void LoadDashboard(DashboardViewModel model)
        {
            _bus.Post(MessageConsts.LoadDashboardEvent, this, model);
        }

        public void LoadManual(ManualViewModel model)
        {
            _bus.Post(MessageConsts.LoadManualEvent, this, model);
        }

        public void LoadSchedule(ScheduleViewModel model, bool notifyStatus) 
        {
            // The flag is posted as a further payload argument after the model, so subscribers to
            // this event receive two values.
            _bus.Post(MessageConsts.LoadScheduleEvent, this, model, notifyStatus);
        }

        public void LoadZone(ZoneViewModel model)
        {
            _bus.Post(MessageConsts.LoadZoneEvent, this, model);
        }

        public void LoadServers(ServersViewModel model)
        {
            _bus.Post(MessageConsts.LoadServersEvent, this, model);
        }

        public void LoadCalibration(ZoneViewModel model)
        {
            // Calibration reuses the zone view model; only the event constant distinguishes it
            // from LoadZone.
            _bus.Post(MessageConsts.LoadCalibrationEvent, this, model);
        }

        public void AddServerSuccess(Server server)
        {
            _bus.Post(MessageConsts.AddServerSuccessEvent, this, server);
        }

        public void DeleteServerSuccess(int deletedServer)
        {
            _bus.Post(MessageConsts.DeleteServerSuccessEvent, this, deletedServer);
        }      

        public void EditServerSuccess(Server server)
        {
            _bus.Post(MessageConsts.EditServerSuccessEvent, this, server);
        }

        public void SubmitManualChangeSuccess(ManualViewModel model)
        {
            _bus.Post(MessageConsts.SubmitManualChangeSuccessEvent, this, model);
        }

        public void StartPositioningSuccess(ZonePositionResponse response)
        {
            // The event constant differs from the method name: starting positioning posts
            // LoadPositionSuccess.
            _bus.Post(MessageConsts.LoadPositionSuccess, this, response);
        }

        public void UpdatePointSuccess(ZonePositionResponse response)
        {
            _bus.Post(MessageConsts.UpdatePointSuccess, this, response);
        }

        public void AddUpdatePointSuccess(ZonePositionResponse response)
        {
            // Posts the AddEditPointSuccess constant, not one named after this method.
            _bus.Post(MessageConsts.AddEditPointSuccess, this, response);
        }

        public void GoToPositionSuccess(ZonePositionResponse response)
        {
            _bus.Post(MessageConsts.GoToPositionSuccess, this, response);
        }

        public void DeletePositionSuccess(ZonePositionResponse response)
        {
            _bus.Post(MessageConsts.DeletePositionSuccess, this, response);
        }

        public void EraseZoneSuccess()
        {
            // Zone-wide results carry no data, so null is posted as the payload and subscribers
            // get no model for this event.
            _bus.Post(MessageConsts.EraseZoneSuccess, this, null);
        }

        public void RecallZoneSuccess()
        {
            _bus.Post(MessageConsts.RecallZoneSuccess, this, null);
        }

        public void ExitProgrammingSuccess()
        {
            _bus.Post(MessageConsts.ExitProgrammingSuccess, this, null);
        }

        public void ClearErrorSuccess(int zone, int position)
        {
            // Zone and position go out as two separate int payloads rather than as a response
            // object.
            _bus.Post(MessageConsts.ClearErrorSuccess, this, zone, position);
        }

        public void StopPositioningSuccess(ZonePositionResponse response)
        {
            _bus.Post(MessageConsts.StopPositioningSuccess, this, response);
        }

        public void SetRevolutionSuccess(SetRevolutionsResult model)
        {
            _bus.Post(MessageConsts.SetRevolutionsSuccess, this, model);
        }

        public void SubmitSensorChangeSuccess(ZoneRunTimeResponse response)
        {
            _bus.Post(MessageConsts.SubmitSensorSuccess, this, response);
        }

        public AppNavigation(IMessageBus bus)
        {
            this._bus = bus;
        }
    }
}
