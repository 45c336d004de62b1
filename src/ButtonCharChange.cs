/*
 * Steps the lobby's selected character to the next or previous character of the same type, in the
 * direction set by type. It then plays the change effects and sound and refreshes the shown
 * character info. The selection itself is held by LobbyClassBridge.lobbyControl. This component
 * only checks that a neighbour exists, asks for the switch and starts LobbyManager's effect
 * coroutines. Pointer down fires an animator trigger chosen by direction and shows the pressed
 * sprite, and pointer up puts the base sprite back.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCharChange : ButtonMain
{
    public Animator meshAnim;
    public ButtonType type;
    public GameObject vfxTarget;
    public bool infoButton;
    public Sprite baseImg;
    public Sprite pressImg;
    public Image img;

    /// <summary>
    /// Passed to DurationCounter and added to the lifetime of effect 4: with 0.3, that effect lasts
    /// 0.3 + 0.5 = 0.8 seconds.
    /// </summary>
    public float activeduration = 0.3f;

    public enum ButtonType
    {
        Right,
        Left
    }

    void Start()
    { 
    }

    protected override void ButtonAction()
    { 
        ChangeAction(type);
    }

    public void ChangeAction(ButtonType type)
    {
        switch(type)
        {
            case ButtonType.Right:
                // When there is no next character, the press does nothing: no switch, no effects
                // and no sound.
                if (LobbyClassBridge.lobbyControl.GetNextTypeCharacter(LobbyClassBridge.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyControl.SelectNextTypeCharacter();
                    
                    PlayVfx();                    
                    // Info is refreshed after the switch and the effects, so it shows the newly
                    // selected character.
                    LobbyClassBridge.lobbyControl.SetSelectedCharacterInfo();
                }
                break;
            case ButtonType.Left:
                if (LobbyClassBridge.lobbyControl.GetPrevTypeCharacter(LobbyClassBridge.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyControl.SelectPrevTypeCharacter();
                    
                    PlayVfx();
                    LobbyClassBridge.lobbyControl.SetSelectedCharacterInfo();
                }
                break;
        }
    }


    void CostumeSwitch()
    { 

    }
    void PlayVfx()
    {
        LobbyManager _vManager = LobbyClassBridge.lobbyManager;

        _vManager.ChkButtonState();

        // Info buttons skip the duration counter, the effect on vfxTarget and the actor rotation
        // reset. The two manager-wide effects and the sound play in both cases.
        if (!infoButton)
        {
            _vManager.DurationCounter(activeduration);
            _vManager.StartCoroutine(LobbyClassBridge.lobbyManager.VfxCaster(0, vfxTarget, new Vector3(0, 180, 0), 0.3f));
            // Sets the third actor's rotation back to identity, so actors must hold at least three
            // entries.
            _vManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);
            
        }
        _vManager.StartCoroutine(_vManager.VfxCaster(4,_vManager.gameObject,
                Vector3.zero, activeduration + 0.5f));

        _vManager.StartCoroutine(_vManager.VfxCaster(11,_vManager.gameObject,
                new Vector3(90,0,0), 0.5f));

        _vManager.lobbySound.PlayOnChangeCharacterAudioClip();
    }


    #region buttonAction Deligate Functions
    protected override void PointerDownAction()
    { 
        if (meshAnim != null)
        {
            switch(type)
            {
                case ButtonType.Right:
                    meshAnim.SetTrigger("ActionA");
                    break;
                case ButtonType.Left:
                    meshAnim.SetTrigger("ActionB");
                    break;
            }
        }
        
        // The sprite swap depends on pressImg, so img must be assigned whenever pressImg is set.
        if (pressImg != null)
        { 
            img.sprite = pressImg;
        }
    }
    protected override void PointerUpAction()
    {
        // Checks pressImg rather than baseImg, so the release undoes exactly the swap made on
        // press.
        if (pressImg != null)
        {
            img.sprite = baseImg;
                
        }
    }    
    #endregion
}
