/*
 * Exception whose message names a missing dictionary key alongside the dictionary's text.
 */
using System;

namespace Quadarix.Mobile.HttpClient
{
    public class DictionaryKeyException : Exception
    {
        public DictionaryKeyException(string dictKey, string dictStr)
            : base("Cannot find key: " + dictKey + " in dictionary: " + dictStr)
        {

        }
    }
}
