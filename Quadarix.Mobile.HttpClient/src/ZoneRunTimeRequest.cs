/*
 * Builds a zone run-time POST. Zone is always sent, and Revolutions, ManualRun, Run and Sensors
 * are each left out when null. The two enums are sent as integers.
 */
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.HttpClient
{
    public class ZoneRunTimeRequest : IPostRequest
    {
        public int Zone { get; set; }
        public int? Revolutions { get; set; }
        public ManualRun? ManualRun { get; set; }
        public SensorOption? SensorOption { get; set; }
        public int? RunMins { get; set; }

        public string PostBody()
        {
            // RunMins is sent as hh:mm through FormatRuntimeMinutes, so 90 gives "01:30", the
            // shape ParseRunTimeMinutes reads back. Revolutions.ToString() on the nullable gives
            // the bare number.
            return Parser.GetPostDictionary(
                "Zone", Zone.ToString(),
                "Revolutions", Revolutions.HasValue ? Revolutions.ToString() : null,
                "ManualRun", ManualRun.HasValue ? ((int)ManualRun.Value).ToString() : null,
                "Run", RunMins.HasValue? Parser.FormatRuntimeMinutes(RunMins.Value) : null,
                "Sensors", SensorOption.HasValue ? ((int)SensorOption.Value).ToString() : null);
        }

        public string GetToken()
        {
            return TokenConsts.POST_ZONE_RUN_TIME;
        }
    }
}
