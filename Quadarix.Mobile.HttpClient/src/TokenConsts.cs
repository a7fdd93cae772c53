/*
 * String constants returned from GetToken. Each GET_ value is a page path with a query string, and
 * each POST_ value is a bare name with no page. In the shown classes, requests return POST_ values
 * and responses return GET_ values. Three request types share POST_DASHBOARD.
 */
namespace Quadarix.Mobile.HttpClient
{
    public class TokenConsts
    {
        public const string GET_DASHBOARD = "dashboard.html?__SL_G_UDB";
        public const string GET_SERVER = "server.html?__SL_G_USR";
        public const string GET_SPRINKLER_HEALTH = "health.html?__SL_G_USH";
        public const string GET_ZONE_STATUS = "zonestatus.html?__SL_G_UZS";
        public const string GET_ZONE_POSITION = "position.html?__SL_G_UZP";
        public const string GET_WATERING_SCHEDULE = "schedule.html?__SL_G_UWS";
        public const string GET_ZONE_RUN_TIME = "runtime.html?__SL_G_UZR";

        public const string POST_DASHBOARD = "__SL_P_UDB";
        public const string POST_SPRINKLER_HEALTH = "__SL_P_USH";
        public const string POST_SERVER = "__SL_P_USR";
        public const string POST_ZONE_POSITION = "__SL_P_UZP";
        public const string POST_ZONE_ACTION = "__SL_P_UZA";
        public const string POST_WATERING_SCHEDULE = "__SL_P_UWS";
        public const string POST_ZONE_RUN_TIME = "__SL_P_UZR";
    }
}
