/*
 * Four share dialog modes, AUTOMATIC, NATIVE, WEB and FEED, valued 0 through 3.
 */
namespace Facebook.Unity
{
    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED,
    }

}
