/*
 * Exception carrying the raw response text and a message; a null response leaves that part empty.
 */
using System;

namespace Quadarix.Mobile.HttpClient
{
    public class ParserException : Exception
    {
        public ParserException(string response, string message) 
            : base("Response: " + response + " , message: " + message)
        {

        }
    }
}
