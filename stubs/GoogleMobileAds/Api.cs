// Stand-in for the Google Mobile Ads types that the lobby part's ad client interfaces name.
// Nothing in the project calls them, so they hold nothing. Not the SDK's own code.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdSize
    {
    }

    public enum AdPosition
    {
    }
}
