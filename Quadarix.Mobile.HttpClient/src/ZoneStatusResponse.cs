/*
 * Reads a zone's status reply. Zone is required, so a missing one is logged and throws
 * KeyNotFoundException. MD, MA, Positions and Calibrated are optional and set MaxDistance,
 * MaxAngle, PositionCount and Calibrated.
 */
using System;
using System.Collections.Generic;

namespace Quadarix.Mobile.HttpClient
{
    public class ZoneStatusResponse : IGetResponse
    {
        public int Zone { get; set; }
        public int PositionCount { get; set; }
        public bool Calibrated { get; set; }
        public int MaxDistance { get; set; }
        public int MaxAngle { get; set; }
 
        void IGetResponse.Parse(Dictionary<string, string> dictionary)
        {
            Zone = dictionary.GetIntValueFromDictionary("Zone");
            if (dictionary.ContainsKey("MD")) {
                MaxDistance = dictionary.GetIntValueFromDictionary("MD");
            }
            if (dictionary.ContainsKey("MA"))
            {
                MaxAngle = dictionary.GetIntValueFromDictionary("MA");
            }
            if (dictionary.ContainsKey("Positions"))
            {
                PositionCount = dictionary.GetIntValueFromDictionary("Positions");
            }
            if (dictionary.ContainsKey("Calibrated")) {
                // "0" is false and any other integer true; a non-numeric value throws
                // FormatException.
                Calibrated = Convert.ToBoolean(Convert.ToInt16(dictionary.GetValueFromDictionaryLog("Calibrated")));
            }
        }

        public string GetToken()
        {
            return TokenConsts.GET_ZONE_STATUS;
        }
    }
}
