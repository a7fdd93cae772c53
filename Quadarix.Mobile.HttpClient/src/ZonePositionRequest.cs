/*
 * Builds a zone-position POST. Position is always sent, and DistanceInches goes under the key
 * "Distance". Distance and Angle are left out when null, so Position 2 alone gives "Position:2|".
 */
namespace Quadarix.Mobile.HttpClient
{
    public class ZonePositionRequest : IPostRequest
    {
        public int Position { get; set; }
        public int? DistanceInches { get; set; }
        public int? Angle { get; set; }

        public string PostBody()
        {
            return Parser.GetPostDictionary(
                "Position", Position.ToString(),
                "Distance", DistanceInches.HasValue ? DistanceInches.Value.ToString() : null,
                "Angle", Angle.HasValue ? Angle.Value.ToString() : null);
        }

        public string GetToken()
        {
            return TokenConsts.POST_ZONE_POSITION;
        }
    }
}
