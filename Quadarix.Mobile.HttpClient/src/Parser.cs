/*
 * Converts between the device's text format and typed values. A reply holds one div whose text is
 * "key:value|key:value|", and Parse turns that text into a dictionary. The dictionary extensions
 * read keys from it, and the bool, zone and hh:mm helpers decode single values. Requests go the
 * other way through GetPostDictionary, which writes the same key:value| shape. No state is kept.
 */
using QuadaRix.Mobile.Logger;
using Quadarix.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quadarix.Mobile.HttpClient
{
    public static class Parser
    {
        /// <summary>
        /// Throws ParserException for null, empty, zero or several divs, or a non-blank piece
        /// without a colon. Otherwise keys and values are trimmed, e.g. "&lt;div&gt;Server:2| Flow
        /// : 5|&lt;/div&gt;" gives Server=2 and Flow=5.
        /// </summary>
        public static Dictionary<string, string> Parse(string response)
        {
            string tagName = "div";
            // The lazy .+? stops at the first closing div, and without Singleline the dot does not
            // cross newlines, so the div's text must be on one line.
            Regex regex = new Regex($"<{tagName}[^>]*>(?<tegData>.+?)</{tagName}>", RegexOptions.ExplicitCapture);
            if (response == null)
            {
                throw new ParserException(null, "Response was null");
            }
            if (response.Length == 0)
            {
                throw new ParserException(response, "Response was empty");
            }

            try
            {
                MatchCollection matches = regex.Matches(response);
                if (matches.Count != 1)
                {
                    throw new ParserException(response, "Match count is not 1");
                }

                // Only the text between the div tags is split, whatever attributes the div carries.
                string[] keyValuePairs = matches[0].Groups["tegData"].Value.Split('|');
                Dictionary<string, string> dictonary = new Dictionary<string, string>();
                for (int i = 0; i < keyValuePairs.Length; i++)
                {
                    // Blank pieces are skipped, which absorbs the trailing pipe and doubled pipes.
                    if (!string.IsNullOrWhiteSpace(keyValuePairs[i]))
                    {
                        // Splits only at the first colon, so "Start:06:30" gives key Start and
                        // value "06:30". "Key:" gives an empty value.
                        string[] keyValue = keyValuePairs[i].Split(new[] { ':' }, 2);
                        if(keyValue.Length != 2)
                        {
                            throw new ParserException(response, $"keyValue length was not two for keyValue: {keyValuePairs[i]}");
                        }
                        // A repeated key makes Add throw, and the catch below turns that into a
                        // ParserException.
                        dictonary.Add(keyValue[0].Trim(), keyValue[1].Trim());
                    }
                }
                return dictonary;
            }
            catch (Exception ex)
            {
                // Every failure in the try, including the ParserExceptions thrown above, is
                // rewrapped here, so callers see one ParserException carrying the inner text.
                throw new ParserException(response, "Something went wrong parsing: " + ex.ToString());
            }
        }

        /// <summary>
        /// Each character must be a digit: "0" is false and any other digit true, so "1010" gives
        /// true,false,true,false. A non-digit throws FormatException.
        /// </summary>
        public static bool[] ParseBoolArray(string value)
        {
            bool[] boolArray = new bool[value.Length];
            for (int i = 0; i < boolArray.Length; i++)
            {
                boolArray[i] = Convert.ToBoolean(int.Parse(value[i].ToString()));
            }
            return boolArray;
        }

        /// <summary>
        /// One zone per character, each digit cast to Zone, so "0120" gives four zones. The cast
        /// does not check that the value is a defined member.
        /// </summary>
        public static Zone[] ParseZones(string value)
        {
            Zone[] zoneArray = new Zone[value.Length];
            for (int i = 0; i < zoneArray.Length; i++)
            {
                zoneArray[i] = (Zone)int.Parse(value[i].ToString());
            }
            return zoneArray;
        }

        /// <summary>
        /// Returns the indexes of the true entries, so false,true,true gives 1,2.
        /// </summary>
        public static List<int> ParseBoolArrayToInt(bool[] array)
        {
            List<int> result = new List<int>();
            for(int i = 0; i < array.Length; i++)
            {
                if (array[i])
                {
                    result.Add(i);
                }
            }
            return result;
        }

        /// <summary>
        /// Index i is true when the array holds i, and values at or above length are ignored.
        /// Length 3 with 1,5 gives false,true,false.
        /// </summary>
        public static bool[] ParseBoolArrayFromIntArray(int length, int[] array)
        {
            bool[] ret = new bool[length];
            for(int i = 0; i < length; i++)
            {
                ret[i] = array.Contains(i);
            }
            return ret;
        }

        /// <summary>
        /// Writes "1" or "0" per entry, so true,false,true gives "101". Null gives null, which
        /// GetPostDictionary then drops from the body.
        /// </summary>
        public static string ParseBoolArray(bool[] array)
        {
            if (array == null)
            {
                return null;
            }
            return string.Join("", array.Select(x => ParseBoolToInt(x)));
        }

        /// <summary>
        /// Writes each zone's integer value with no separator. Null gives null, so the key is
        /// dropped, but an empty array gives "" and the key is still sent.
        /// </summary>
        public static string PostZoneArray(Zone[] array)
        {
            if(array == null)
            {
                return null;
            }
            
            return string.Join("", array.Select(x => (int)x));
        }

        public static string ParseBoolToInt(bool value)
        {
            return value ? "1" : "0";
        }

        /// <summary>
        /// An odd count throws ArgumentException, and pairs with a null value are skipped:
        /// "Server","2","Action",null gives "Server:2|". A repeated key throws ArgumentException
        /// from Add.
        /// </summary>
        public static string GetPostDictionary(params string[] keyValues)
        {
            if (keyValues.Length % 2 != 0)
            {
                throw new ArgumentException("keyValues must be even number. Key-Value,Key-Value");
            }
            Dictionary<string, string> keyValPair = new Dictionary<string, string>();
            for (int i = 0; i < keyValues.Length - 1; i += 2)
            {
                if (keyValues[i + 1] != null)
                {
                    keyValPair.Add(keyValues[i], keyValues[i + 1]);
                }
            }
            return GetPostBody(keyValPair);
        }

        /// <summary>
        /// Uses 24-hour time whatever the locale, so 6:05 pm gives "18:05".
        /// </summary>
        public static string GetTimeFormatted(DateTime value)
        {
            return value.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the TimeSpan hours component is shown, so 90 gives "01:30" and 1500 minutes (one
        /// day and one hour) gives "01:00".
        /// </summary>
        public static string FormatRuntimeMinutes(int minutes)
        {
            return TimeSpan.FromMinutes(minutes).ToString("hh\\:mm");
        }

        /// <summary>
        /// Each pair is written as key:value plus a pipe, so the body ends with a pipe; an empty
        /// dictionary gives "".
        /// </summary>
        private static string GetPostBody(Dictionary<string, string> dictionary)
        {
            string result = "";
            foreach (var key in dictionary.Keys)
            {
                result += $"{key}:{dictionary[key]}|";
            }
            return result;
        }

        /// <summary>
        /// The object must box an int or an enum with an int underlying type; anything else throws
        /// InvalidCastException on unboxing.
        /// </summary>
        public static string EnumToIntString(object value)
        {
            return ((int)value).ToString();
        }

        public static string GetValueFromDictionaryLog(this Dictionary<string, string> dict, string key)
        {
            // A missing key is only logged with the dictionary's text; the indexer below then
            // still throws KeyNotFoundException.
            if (!dict.ContainsKey(key))
            {
                Logger.Debug($"Cannot find key: {key} in response: {dict.GetDictionaryString()}");
            }

            return dict[key];
        }

        /// <summary>
        /// A value that is not an int, such as "" or "5.0", throws ParserException.
        /// </summary>
        public static int GetIntValueFromDictionary(this Dictionary<string, string> dict, string key)
        {
            string value = dict.GetValueFromDictionaryLog(key);
            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }
            throw new ParserException(dict.GetDictionaryString(), $"key: {key} was not a number to parse: {value}");
        }

        /// <summary>
        /// Writes "key,value" per entry with nothing between entries, so A=1 and B=2 give "A,1B,2".
        /// </summary>
        public static string GetDictionaryString(this Dictionary<string, string> dict)
        {
            string ret = string.Empty;
            foreach(var key in dict.Keys)
            {
                ret += key + "," + dict[key];
            }
            return ret;
        }

        /// <summary>
        /// Reads "hh:mm" into total minutes, so "01:30" gives 90. Null or empty gives 0.
        /// </summary>
        public static int ParseRunTimeMinutes(string runtime)
        {
            if(runtime == null || runtime.Length == 0)
            {
                return 0;
            }
            string sanitized = "";
            for(int i = 0; i < runtime.Length; i++)
            {
                // Index 2 is kept as the separator, and every other non-digit becomes '9'. So
                // "--:--" becomes "99:99" and yields 99*60+99 = 6039.
                if(i != 2 && !char.IsDigit(runtime[i]))
                {
                    sanitized += "9";
                }
                else
                {
                    sanitized += runtime[i];
                }
            }

            // If index 2 is not a colon, the split gives one part and timeArray[1] throws
            // IndexOutOfRangeException. For example, "1:30" becomes "1930".
            string[] timeArray = sanitized.Split(new string[] { ":" }, StringSplitOptions.None);
            int hours = int.Parse(timeArray[0]);
            return int.Parse(timeArray[1]) + (hours * 60);
        }
    }
}
