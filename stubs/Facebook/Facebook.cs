// Stand-in for the Facebook SDK types that the lobby part's SDK interfaces name. Nothing in the
// project calls them, so they hold nothing. Not the SDK's own code.
namespace Facebook.Unity
{
    public interface IFacebook
    {
    }

    public interface IFacebookCallbackHandler
    {
    }

    public class AccessToken
    {
    }
}
