/*
 * Builds the server POST body. Server is always sent, and Address, Zones, Flow, Schedule and
 * Action are each left out when null.
 */
using System;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.HttpClient
{
    public class ServerRequest : IPostRequest
    {
        public int Server { get; set; }
        public string Address { get; set; }
        public Zone[] Zones { get; set; }
        public ServerAction? Action { get; set; }
        public int? FlowMeter { get; set; }
        public int? ScheduleNumber { get; set; }

        public string PostBody()
        {
            // Zones go out as one digit string through PostZoneArray, and Action as its enum's
            // integer value. An empty Zones array still sends "Zones:|".
            return Parser.GetPostDictionary(
                "Server", Server.ToString(),
                "Address", this.Address,
                "Zones", Zones == null ? null : Parser.PostZoneArray(Zones),
                "Flow", FlowMeter.HasValue ? FlowMeter.Value.ToString() : null,
                "Schedule", ScheduleNumber.HasValue ? ScheduleNumber.Value.ToString() : null,
                "Action", this.Action.HasValue ? Parser.EnumToIntString(this.Action.Value) : null);
        }

        public string GetToken()
        {
            return TokenConsts.POST_SERVER;
        }
    }
}
