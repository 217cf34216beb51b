using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Specialized result type that is returned from calls to log in or refresh the access token.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the access token as a result of a login.
        /// </summary>
        AccessToken AccessToken { get; }
    }
}
