/*
 * Access-point login values, and MAX_ZONES, which ServerResponse.GetServer sets as each server's
 * zone limit.
 */
namespace Quadarix.Mobile.HttpClient
{
    public static class APConstants
    {
        public const string AP_USERNAME = "admin";
        public const string AP_PASSWORD = "admin";
        public const int MAX_ZONES = 8;
    }
}
