/*
 * Reads a zone-position reply. Every key is optional, and a missing one leaves its property at the
 * default, 0 for the numbers. Non-numeric Position, Distance, Angle or Delay throws
 * ParserException.
 */
using System;
using System.Collections.Generic;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.HttpClient
{
    public class ZonePositionResponse : IGetResponse
    {
        public int Position { get; set; }
        public int Distance { get; set; }
        public int Angle { get; set; }
        public int Delay { get; set; }
        public ZonePositionStatus Status { get; set; }

        void IGetResponse.Parse(Dictionary<string, string> dictionary)
        {
            if(dictionary.ContainsKey("Position"))
            {
                Position = dictionary.GetIntValueFromDictionary("Position");
            }
            if(dictionary.ContainsKey("Distance"))
            {
                Distance = dictionary.GetIntValueFromDictionary("Distance");
            }
            if(dictionary.ContainsKey("Angle"))
            {
                Angle = dictionary.GetIntValueFromDictionary("Angle");
            }
            if(dictionary.ContainsKey("Status"))
            {
                Status = ParseZone(dictionary.GetValueFromDictionaryLog("Status"));
            }
            if(dictionary.ContainsKey("Delay"))
            {
                Delay = dictionary.GetIntValueFromDictionary("Delay");
            }
        }

        /// <summary>
        /// The true argument makes the match ignore letter case. A numeric string is also accepted,
        /// and an unknown name throws ArgumentException.
        /// </summary>
        static ZonePositionStatus ParseZone(string status)
        {
            return (ZonePositionStatus)Enum.Parse(typeof(ZonePositionStatus), status, true);
        }

        public string GetToken()
        {
            return TokenConsts.GET_ZONE_POSITION;
        }
    }
}
