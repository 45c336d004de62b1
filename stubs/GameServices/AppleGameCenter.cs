// Stand-in for the Apple Game Center service component, not rebuilt: GameCenter only checks that it
// is set and always uses GoogleLeaderboard.
using UnityEngine;

public class AppleGameCenter : MonoBehaviour
{
}
