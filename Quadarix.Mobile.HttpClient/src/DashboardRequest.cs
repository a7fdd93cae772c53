/*
 * Builds the dashboard POST body from the server number and the phone's current date and 24-hour
 * time (for example 18:05), in Parser's key:value| format.
 */
using System;
using System.Globalization;

namespace Quadarix.Mobile.HttpClient
{
    public class DashboardRequest : IPostRequest
    {
        public int Server { get; set; }

        public string PostBody()
        {
            // Date uses the invariant short-date format (MM/dd/yyyy), whatever the phone's locale.
            return Parser.GetPostDictionary(
                "Server", Server.ToString(), 
                "Date", DateTime.Now.ToString("d", CultureInfo.InvariantCulture),
                "Time", Parser.GetTimeFormatted(DateTime.Now));
        }

        /// <summary>
        /// DashboardWifiRequest and DashboardWifiPasswordRequest use this same token; only the body
        /// differs.
        /// </summary>
        public string GetToken()
        {
            return TokenConsts.POST_DASHBOARD;
        }
    }
}
