/*
 * Common contract for requests and responses; GetToken returns the TokenConsts string the message
 * is tied to.
 */
namespace Quadarix.Mobile.HttpClient
{
    public interface ICommunication
    {
        string GetToken();
    }
}
