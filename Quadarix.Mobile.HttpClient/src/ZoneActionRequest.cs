/*
 * Builds a zone-action POST: Zone is always sent, and Action is sent as its enum's integer value
 * or left out when null.
 */
namespace Quadarix.Mobile.HttpClient
{
    public class ZoneActionRequest : IPostRequest
    {
        public int Zone { get; set; }
        public ZoneAction? Action { get; set; }

        public string PostBody()
        {
            // The nullable is passed as is. Once HasValue is true it boxes as the plain enum
            // value, so EnumToIntString can unbox it.
            return Parser.GetPostDictionary(
                "Zone", Zone.ToString(),
                "Action", Action.HasValue ? Parser.EnumToIntString(Action) : null);
        }

        public string GetToken()
        {
            return TokenConsts.POST_ZONE_ACTION;
        }
    }
}
