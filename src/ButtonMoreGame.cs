/*
 * Opens the more-game URL from GameConfig with Application.OpenURL.
 */
using UnityEngine;

public class ButtonMoreGame : ButtonMain
{
    /**
     *  More game 버튼이 눌렸을때 link를 여는 스크립트
     */
    private int aIOSCheckVersion = 11;

    public LobbyControl.MoreGameButton currentMoreBtn;
    protected override void ButtonAction()
    {
		// Nothing happens when the configured URL is null or empty.
		if (!string.IsNullOrEmpty(GameConfig.get.aVelrovoAndroidMoreGameUrl))
		{
			Application.OpenURL(GameConfig.get.aVelrovoAndroidMoreGameUrl);
		}
    }
}
