// Stand-in for the Facebook SDK's app invite result. It extends the SDK's IResult, which the
// lobby part holds, so that part compiles this file. Not the SDK's own code.
namespace Facebook.Unity
{
    public interface IAppInviteResult : IResult
    {
    }
}
