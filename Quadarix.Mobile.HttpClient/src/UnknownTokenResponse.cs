/*
 * Exception naming the URL of a request whose reply came back with an unknown token.
 */
using System;

namespace Quadarix.Mobile.HttpClient
{
    public class UnknownTokenResponse : Exception
    {
        public UnknownTokenResponse(string url)
            : base("Tried to execute request: " + url + " got unknown token")
        {

        }
    }
}
