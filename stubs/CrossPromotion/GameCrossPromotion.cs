// Stand-in for the cross-promotion ad service component, not rebuilt: Init only says it is ready.
using UnityEngine;

public class GameCrossPromotion : MonoBehaviour
{
    public void Init()
    {
        Debug.Log("[CrossPromotion] ready");
    }
}
