/*
 * Builds a Wi-Fi POST for the dashboard token. Server, Action and SSID are each left out of the
 * body when null, so setting only SSID gives "SSID:Home|".
 */
using System;

namespace Quadarix.Mobile.HttpClient
{
    public class DashboardWifiRequest : IPostRequest
    {
        public int? Server { get; set; }

        public string SSID { get; set; }

        public int? Action { get; set; }

        public string GetToken()
        {
            return TokenConsts.POST_DASHBOARD;
        }

        public string PostBody()
        {
            return Parser.GetPostDictionary(
                "Server", this.Server.HasValue ? this.Server.ToString() : null,
                "Action", this.Action.HasValue ? this.Action.Value.ToString() : null,
                "SSID", this.SSID);
        }
    }
}
