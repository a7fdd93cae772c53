using System;

namespace Quadarix.Mobile.HttpClient
{
    public class DashboardRequest : IPostRequest
    {
        public int Server { get; set; }

        public string PostBody()
        {
            // Date uses the phone's current culture short-date format, so its text depends on
            // locale settings.
            return Parser.GetPostDictionary(
                "Server", Server.ToString(), 
                "Date", DateTime.Now.ToString("d"),
                "Time", Parser.GetTimeFormatted(DateTime.Now));
        }

        public string GetToken()
        {
            return TokenConsts.POST_DASHBOARD;
        }
    }
}
