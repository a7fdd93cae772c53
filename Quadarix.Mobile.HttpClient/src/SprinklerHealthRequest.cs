/*
 * Builds a sprinkler-health POST for one zone. Action is sent as its enum's integer value and left
 * out when null, so the constructor's default gives just "Zone:n|".
 */
namespace Quadarix.Mobile.HttpClient
{
    public class SprinklerHealthRequest : IPostRequest
    {
        public int Zone { get; set; }
        public SprinklerHealthAction? Action { get; set; }

        public SprinklerHealthRequest(int zone, SprinklerHealthAction? action = null)
        {
            Zone = zone;
            Action = action;
        }

        public string PostBody()
        {
            return Parser.GetPostDictionary(
                "Zone", Zone.ToString(),
                "Action", Action.HasValue ? ((int)Action.Value).ToString() : null);
        }

        public string GetToken()
        {
            return TokenConsts.POST_SPRINKLER_HEALTH;
        }
    }
}
