/// <summary>
/// The dialog that offers credits for watching a rewarded ad.
/// </summary>
public class WatchToEarnDialog : Dialog
{
    public string Source { get; private set; }

    public bool FromLobby { get; private set; }

    public void Init(string source, bool fromLobby)
    {
        Source = source;
        FromLobby = fromLobby;
    }
}
