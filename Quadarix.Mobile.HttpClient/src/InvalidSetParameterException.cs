/*
 * Exception whose message reports a value that was sent and the different value that came back.
 */
using System;

namespace Quadarix.Mobile.HttpClient
{
    public class InvalidSetParameterException : Exception
    {
        public InvalidSetParameterException(int sent, int received)
            : base(" tried to set: " + sent + " - Got back: " + received)
        {

        }
    }
}
