/*
 * Holds string ids for load and success events, plus the zone count. The ids run in sequence from
 * "100" to "121", one per event, and no value repeats. Most names parallel a callback in
 * IAppNavigation, such as LoadDashboardEvent and LoadDashboard. A new event needs a new id
 * distinct from all of these.
 */
namespace Quadarix.Mobile.Core
{
    public static class MessageConsts
    {
        public const string LoadDashboardEvent = "100";
        public const string LoadScheduleEvent = "101";
        public const string LoadManualEvent = "102";
        public const string LoadZoneEvent = "103";
        public const string LoadServersEvent = "104";
        public const string LoadCalibrationEvent = "105";
        public const string AddServerSuccessEvent = "106";
        public const string DeleteServerSuccessEvent = "107";
        public const string EditServerSuccessEvent = "108";
        public const string SubmitManualChangeSuccessEvent = "109";
        public const string LoadPositionSuccess = "110";
        public const string UpdatePointSuccess = "111";
        public const string AddEditPointSuccess = "112";
        public const string GoToPositionSuccess = "113";
        public const string DeletePositionSuccess = "114";
        public const string RecallZoneSuccess = "115";
        public const string EraseZoneSuccess = "116";
        public const string ExitProgrammingSuccess = "117";
        public const string ClearErrorSuccess = "118";
        public const string SetRevolutionsSuccess = "119";
        public const string StopPositioningSuccess = "120";
        public const string SubmitSensorSuccess = "121";

        /// <summary>
        /// Unlike the ids above, this is an integer count: twelve zones.
        /// </summary>
        public const int ZONES = 12;
    }
}
