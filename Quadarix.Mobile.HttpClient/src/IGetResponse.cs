/*
 * Response contract: Parse fills the object's properties from a key/value dictionary such as
 * Parser.Parse returns.
 */
using System.Collections.Generic;

namespace Quadarix.Mobile.HttpClient
{
    public interface IGetResponse : ICommunication
    {
        void Parse(Dictionary<string, string> dictionary);
    }
}
