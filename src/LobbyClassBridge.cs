/// <summary>
/// The lobby's objects for the buttons; set in LobbyManager.Awake and cleared in its OnDestroy.
/// </summary>
public static class LobbyClassBridge
{
    public static LobbyManager lobbyManager;
    public static LobbyControl lobbyControl;
    public static LobbySound lobbySound;
}
