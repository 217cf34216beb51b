/// <summary>
/// The machines a lobby page shows, in order.
/// </summary>
public class LobbyLayoutConfig
{
    public class Machine
    {
        public string Name { get; set; }
    }

    public Machine[] MachineName { get; set; }
}
