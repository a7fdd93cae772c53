/*
 * Declares the contracts the mobile app's HTTP layer is built on, plus the small enums those
 * contracts use. IQuadarixHttpClient is the main surface: nearly all of its members are
 * asynchronous and return view models or response objects for servers, zones, schedules, manual
 * runs and zone positioning. IPostRequest adds a body to the unshown ICommunication contract, and
 * IProgress covers the progress UI calls: indeterminate indicators, toasts and a progress dialog.
 */
using Quadarix.Mobile.ViewModels;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Quadarix.Mobile.HttpClient
{
    /// <summary>
    /// Implementers must still meet everything ICommunication requires; this adds only the text
    /// sent as the POST body.
    /// </summary>
    public interface IPostRequest : ICommunication
    {
        string PostBody();
    }

    public interface IQuadarixHttpClient
    {
        void SetHostAddress(string host);
        Task<DashboardViewModel> LoadDashboard(bool firstTime, int serverId, int[] otherServers, int zoneId, string loadingText);
        Task ClearZoneError(int server, int currentServer, int zone, int currentZone);
        Task<ManualViewModel> LoadManual(int serverId, int zoneId);
        Task<ManualViewModel> CheckManualStatus(int serverId, int zoneId);
        Task<ScheduleViewModel> LoadSchedule(int serverId, Zone[] zones, int currentZone);
        Task<ScheduleViewModel> SetScheduleNumber(int serverId, Zone[] zones, int currentZone, int scheduleNumber);
        /// <summary>
        /// Takes the same arguments as SetScheduleNumber but returns a ManualViewModel rather than
        /// a ScheduleViewModel.
        /// </summary>
        Task<ManualViewModel> SetScheduleNumberManual(int serverId, Zone[] zones, int currentZone, int scheduleNumber);
        Task<ZoneViewModel> LoadZone(int serverId, int zoneId);
        Task<ServersViewModel> LoadServers(int currentId);
        Task<Server> AddServer(int currentServer, int flow, string address, Zone[] zones, SensorOption option);
        Task<Server> ReadServer();
        Task<Server> EditServer(int currentServer, int serverToEdit, int flow, string address, Zone[] zones, SensorOption option);
        Task DeleteServer(int toDelete);
        Task<ZonePositionResponse> CalibrateZone(int zoneId);
        Task<ZonePositionResponse> SubmitManualChange(ManualViewModel model, ManualRun run);
        Task<ZonePositionResponse> GetZoneStatus();
        Task<ZonePositionResponse> StartPositioning(int zone);
        Task<ZonePositionResponse> GetZonePosition(int position);
        Task<ZoneStatusResponse> LoadPositionStatus(int position);
        Task<ZonePositionResponse> StopPositioning(int zone);
        Task SetPointDistance(int position, int inches);
        Task StartRotating(int zone);
        Task StartAdvancing(int zone);
        Task<ZonePositionResponse> StopRotating(int zone);
        Task<ZonePositionResponse> Save(int zone);
        Task<ZonePositionResponse> ExitProgramming(int zone);
        Task<ZonePositionResponse> GoToPosition(int position, int angle);
        Task<ZonePositionResponse> DeletePoint(int zone, ZonePoint point);
        Task<ZonePositionResponse> RecallZone(int zone);
        Task<ZonePositionResponse> EraseZone(int zone);
        Task<ZoneRunTimeResponse> SetSensorChange(int zone, SensorOption option);
        Task<SprinklerHealthResponse> GetSprinklerHealth(int zone);
        /// <summary>
        /// SetRevolutions and SetDuration share parameters and result type and differ only in
        /// passing revolutions versus minutes.
        /// </summary>
        Task<SetRevolutionsResult> SetRevolutions(int server, int zone, int revs, int currentZone);
        Task<SetRevolutionsResult> SetDuration(int server, int zone, int mins, int currentZone);
        /// <summary>
        /// This variant returns a bare Task, while the zone and server variants below return a
        /// status response.
        /// </summary>
        Task ExitZoneIfNeccesary(bool showWait);
        Task<ZoneStatusResponse> ChangeZoneIfNeccesary(int zoneAboutToProgram);
        Task<ServerResponse> ChangeServerIfNeccesary(int serverId);
        Task<ZonePositionResponse> ClearErrorAndExit(int server, int zone);
        Task Test();
        /// <summary>
        /// Along with SetHostAddress, one of only two members not returning a Task;
        /// RefreshFirmwareInformation returns the same type asynchronously.
        /// </summary>
        SprinklerHealthResponse GetFirmwareInformation();
        Task<SprinklerHealthResponse> RefreshFirmwareInformation();
        Task<ScheduleViewModel> SetCurrentSchedule(int currentServer, ScheduleItem item, bool enabled, Zone[] zones, int currentZone);
        Task<bool> RolloverToPrivateNetwork(int server, string name, string password);
        Task<bool> RolloverToAccessPointMode(int server);
        Task<string> GetFirmwareVersion();
    }

    public interface IProgress
    {
        void ShowIndeterminant(int seconds);
        void DismissIndeterminant();
        void ShowToast(int seconds);
        /// <summary>
        /// Callers that omit cancelable pass false.
        /// </summary>
        void ShowProgressDialog(string message, bool cancelable = false);
    }

    /// <summary>
    /// Values number from zero in declaration order: Delete is 0 and Add is 1.
    /// </summary>
    public enum ServerAction
    {
        Delete, Add
    }
    /// <summary>
    /// Ten members numbered from zero in order, so Delete is 0, Calibrate 2 and Exit 9.
    /// </summary>
    public enum ZoneAction { Delete, Insert, Calibrate, Remove, Recall, Rotate, Advance, Stop, Start, Exit } 
    public enum SprinklerHealthAction
    {
        /// <summary>
        /// Clear is set to 1, so the default value 0 matches no named member.
        /// </summary>
        Clear = 1
    }

    public enum ManualRun
    {
        /// <summary>
        /// Off is 0 and so is the default value; On is 1 and OpenValve 2.
        /// </summary>
        Off, On, OpenValve
    }
}
