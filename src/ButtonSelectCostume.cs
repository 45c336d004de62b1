/*
 * Moves the selected character one rank up or back, as set by myType, and plays the change effects
 * and sound. SetAction is public: ButtonClose calls it with Retrun to step back after closing the
 * no-character purchase popup.
 */
using UnityEngine;

public class ButtonSelectCostume : ButtonMain
{
    public ActionType myType;

    /// <summary>
    /// Passed to DurationCounter and added to effect 4's lifetime: 0.3 gives 0.8 seconds.
    /// </summary>
    public float activeduration = 0.3f;

    public enum ActionType
    {
        Upgrade,
        Retrun
    }

    protected override void ButtonAction()
    {
        SetAction(myType);
    }

    public void SetAction(ActionType myType)
    {
        switch(myType)
        {
            case ActionType.Upgrade:
                // With no higher rank the press does nothing. Retrun behaves the same way when
                // there is no lower rank.
                if (LobbyClassBridge.lobbyManager.lobbyControl.GetNextRankCharacter(LobbyClassBridge.lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyManager.lobbyControl.SelectNextRankCharacter();
                    PlayVfx();
                }
                break;
            case ActionType.Retrun:
                if (LobbyClassBridge.lobbyManager.lobbyControl.GetPrevRankCharacter(LobbyClassBridge.lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyManager.lobbyControl.SelectPrevRankCharacter();
                    PlayVfx();
                }
                break;
        }
    }

    void PlayVfx()
    {
        LobbyManager _vManager = LobbyClassBridge.lobbyManager;

        // Unlike the character change button, the button state is checked after the effects start.
        // There is no actor rotation reset and no info refresh.
        _vManager.DurationCounter(activeduration);
        _vManager.StartCoroutine(_vManager.VfxCaster(4, _vManager.gameObject,
                Vector3.zero, activeduration + 0.5f));
        _vManager.StartCoroutine(_vManager.VfxCaster(11, _vManager.gameObject,
                new Vector3(90, 0, 0), 0.5f));
        _vManager.ChkButtonState();
        _vManager.lobbySound.PlayOnChangeCharacterAudioClip();
    }
}
