using UnityEngine;

/// <summary>
/// One more-game entry: its id and its link and video addresses.
/// </summary>
public class LobbyMoreGamePanel : MonoBehaviour
{
    public int vId;
    public string vLinkUrl;
    public string vVideoUrl;
}
