/*
 * Reads a server's settings from the reply and copies them into a dashboard or servers view model.
 * Parse needs Server, Address, Flow and Zones, and reads Schedule only when it is present.
 * SensorOption is never parsed: Fill(ServersViewModel) sets it, and GetServer then reads it.
 */
using System.Collections.Generic;
using Quadarix.Mobile.ViewModels;
using System.Linq;

namespace Quadarix.Mobile.HttpClient
{
	public class ServerResponse : IGetResponse
	{
		public int Server { get; set; }
		public string Address { get; set; }
		public Zone[] ZonesEnabled { get; set; }
		public int FlowMeter { get; set; }
        public int? CurrentSchedule { get; set; }
        public SensorOption SensorOption { get; set; }

        void IGetResponse.Parse(Dictionary<string, string> dictionary)
		{
            Server = dictionary.GetIntValueFromDictionary("Server");
            Address = dictionary.GetValueFromDictionaryLog("Address");
            FlowMeter = dictionary.GetIntValueFromDictionary("Flow");
			// Zones holds one digit per zone, so "0120" gives four entries.
			ZonesEnabled = Parser.ParseZones(dictionary.GetValueFromDictionaryLog("Zones"));
            if (dictionary.ContainsKey("Schedule"))
            {
                CurrentSchedule = dictionary.GetIntValueFromDictionary("Schedule");
            }
        }

        public void Fill(DashboardViewModel model)
        {
            model.ZonesEnabled = ZonesEnabled;
            model.FlowMeter = FlowMeter;
            model.ServerAddress = Address;
        }

        /// <summary>
        /// Replaces any server with the same id instead of adding a second one. SingleOrDefault
        /// throws InvalidOperationException if the list already holds two servers with that id.
        /// </summary>
        public void Fill(ServersViewModel model, SensorOption option)
        {
            var viewModelServer = model.Servers.SingleOrDefault(x => x.ServerId == Server);
            if(viewModelServer != null)
            {
                model.Servers.Remove(viewModelServer);
            }
            // Must be set before GetServer, which copies it into the new Server.
            SensorOption = option;
            model.Servers.Add(GetServer());
        }

        /// <summary>
        /// Name is left null and MaxZones is always APConstants.MAX_ZONES, as Parse reads neither.
        /// </summary>
        public Server GetServer()
        {
            return new Server
            {
                ServerId = Server,
                Zones = ZonesEnabled,
                Address = Address,
                Name = null,
                MaxZones = APConstants.MAX_ZONES,
                Flow = FlowMeter,
                SensorOption = SensorOption,
            };
        }

        public string GetToken()
        {
            return TokenConsts.GET_SERVER;
        }
    }
}
