/*
 * Reads the dashboard reply into typed fields and appends them to a DashboardViewModel. Parse
 * needs all five keys: a missing one is logged and then throws KeyNotFoundException. A non-numeric
 * Server, Gallons or Servers throws ParserException.
 */
using System.Collections.Generic;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.HttpClient
{
    public class DashboardResponse : IGetResponse
    {
        public int Server { get; set;}
        public string LastWateringDay { get; set; }
        public int GallonsUsed { get; set; }
        public int RunTimeMinutes { get; set; }
        public int ServerCount { get; set; }

        void IGetResponse.Parse(Dictionary<string, string> dictionary)
        {
            Server = dictionary.GetIntValueFromDictionary("Server");
            LastWateringDay = dictionary.GetValueFromDictionaryLog("Day");
            GallonsUsed = dictionary.GetIntValueFromDictionary("Gallons");
            // Run arrives as hh:mm and becomes minutes, e.g. "01:30" gives 90.
            RunTimeMinutes = Parser.ParseRunTimeMinutes(dictionary.GetValueFromDictionaryLog("Run"));
            ServerCount = dictionary.GetIntValueFromDictionary("Servers");
        }

        /// <summary>
        /// Sets the server id and count, then appends a new watering entry without clearing the
        /// list, so each call adds one more entry.
        /// </summary>
        public void Fill(DashboardViewModel model)
        {
            model.ServerId = Server;
            model.ServerCount = ServerCount;
            model.ServerWateringInfos.Add(new ServerWateringInfo
            {
                LastWateringDay = LastWateringDay,
                GallonsUsed = GallonsUsed,
                RunTimeMinutes = RunTimeMinutes,
            });
        }

        public string GetToken()
        {
            return TokenConsts.GET_DASHBOARD;
        }
    }
}
