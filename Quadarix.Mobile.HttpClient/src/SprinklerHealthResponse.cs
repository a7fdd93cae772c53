/*
 * Reads a zone's health reply and turns it into a SprinklerHealthEvent. Every key is optional, and
 * a missing one leaves its property at the default. Rev and Bat are copied as raw text.
 */
using System.Collections.Generic;
using Quadarix.Mobile.ViewModels;
using System;

namespace Quadarix.Mobile.HttpClient
{
    public class SprinklerHealthResponse : IGetResponse
    {
        public int Zone { get; set; }
        public SprinklerHealthError? Error { get; set; }
        public int ErrorCount { get; set; }
        public string Rev { get; set; }
        public string Battery { get; set; }

        void IGetResponse.Parse(Dictionary<string, string> dictionary)
        {
            if (dictionary.ContainsKey("Zone"))
            {
                Zone = dictionary.GetIntValueFromDictionary("Zone");
            }
            if (dictionary.ContainsKey("Error"))
            {
                Error = ParseError(dictionary.GetValueFromDictionaryLog("Error"));
            }
            if (dictionary.ContainsKey("ErrorCount"))
            {
                ErrorCount = dictionary.GetIntValueFromDictionary("ErrorCount");
            }
            if(dictionary.ContainsKey("Rev"))
            {
                Rev = dictionary["Rev"];
            }
            if (dictionary.ContainsKey("Bat"))
            {
                Battery = dictionary["Bat"];
            }
        }

        /// <summary>
        /// The caller supplies the server number, as Parse reads none; Rev and Battery are not
        /// carried into the event.
        /// </summary>
        public SprinklerHealthEvent GetHealthEvent(int server)
        {
            return new SprinklerHealthEvent
            {
                Error = Error,
                ErrorCount = ErrorCount,
                ZoneNumber = Zone,
                Server = server,
            };
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and accepts a member name or a numeric string; an
        /// unknown name throws ArgumentException.
        /// </summary>
        public static SprinklerHealthError ParseError(string status)
        {
            return (SprinklerHealthError)Enum.Parse(typeof(SprinklerHealthError), status);
        }

        public string GetToken()
        {
            return TokenConsts.GET_SPRINKLER_HEALTH;
        }
    }
}
