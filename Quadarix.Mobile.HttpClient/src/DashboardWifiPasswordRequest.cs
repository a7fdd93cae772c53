/*
 * Builds a POST body with an empty key, ":password|", written directly rather than through
 * Parser.GetPostDictionary; a null password gives ":|".
 */
namespace Quadarix.Mobile.HttpClient
{
    public class DashboardWifiPasswordRequest : IPostRequest
    {
        public string Password { get; set; }

        public string GetToken()
        {
            return TokenConsts.POST_DASHBOARD;
        }

        public string PostBody()
        {
            return $":{Password}|";
        }
    }
}
