// Tappable objects of the Lobby (tap NAME; drag CharacterView; type InputName TEXT):
//   lobby:     ButtonCharLeft, ButtonCharRight, ButtonUpgrade, ButtonReturn, ButtonSetup, ButtonNameChange,
//              ButtonShop, ButtonPurchaseGold, ButtonCharInfo, ButtonGrade, ButtonRankInfo, ButtonMission,
//              ButtonMoreGame, ButtonMoreGameSub, ButtonMoreGameBMovie, ButtonTrialCharacter, CoolingOffNotice (Korean)
//   popups:    Option: ButtonRestore, ButtonLogOut, ButtonGDPR; nameChange: InputName, ButtonSetName;
//              PopUp_Char_Purchase: ButtonDoPurchase, ButtonPurchaseCash; Popup_TrialCharacter: ButtonStartTrial;
//              Popup_Mission: ButtonClose_Popup_Mission, ButtonMissionStart;
//              every other popup P: ButtonClose_P (e.g. ButtonClose_Shop, ButtonClose_PopUp_PurchaseNoChar,
//              ButtonClose_Popup_NameChangeWanning, ButtonClose_AccountPopup, ButtonClose_PopUp_PopUpRestoreComp)
//   achievement popups: ButtonCloseAchieve, ButtonCloseAchieveOffline
// A popup's buttons are reached only while it is open; ButtonUpgrade/ButtonReturn only where that rank exists.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Lobby scene, built in code as the engine would load it: the lobby manager, control and sound, the
/// main lobby with its buttons and character view, one closed panel a LobbyManager.PanalType with its
/// buttons, the effect objects and the achievement popups, every inspector field set.
/// </summary>
public static class LobbyScene
{
	/// <summary>
	/// The manager, control and sound objects are created first because the buttons, panels and
	/// status line built afterwards all go through the LobbyManager fields set here.
	/// </summary>
	public static void Build()
	{
		LobbyManager lManager = new GameObject("LobbyManager").AddComponent<LobbyManager>();
		LobbyControl lControl = new GameObject("LobbyControl").AddComponent<LobbyControl>();
		LobbySound lSound = new GameObject("LobbySound").AddComponent<LobbySound>();
		lSound.vAudioSource = lSound.gameObject.AddComponent<AudioSource>();
		// Each clip is loaded from Resources under Sounds0; Resources.Load gives null when no
		// asset has that path.
		lSound.vChangeCharacterClip = Resources.Load<AudioClip>("Sounds0/LOBBY_CHANGE_CHARACTER");
		lSound.vMissionBtnClickClip = Resources.Load<AudioClip>("Sounds0/BTN_VS");
		lSound.vListLobbyBtnClickClip = Resources.Load<AudioClip>("Sounds0/BTN_CLICK");
		lSound.vPopupGoldSuccesClip = Resources.Load<AudioClip>("Sounds0/POPUP_GOLD_SUCCESS");
		lSound.vPopupGoldNoticsClip = Resources.Load<AudioClip>("Sounds0/POPUP_GOLD_NOTICE");
		lManager.lobbyControl = lControl;
		lManager.lobbySound = lSound;

		// The main lobby.
		GameObject lLobby = new GameObject("LobbyMain");
		// ChkDrag sits on CharacterView, the object the host's "drag CharacterView" command sends
		// its drag events to.
		GameObject lView = _Object("CharacterView", lLobby);
		lView.AddComponent<ChkDrag>();
		// Three actor objects under the view; index 2 alone gets Rotate and is the vfxTarget of
		// every character-change button below.
		lManager.actors = new GameObject[3];
		for (int lIdx = 0; lIdx < lManager.actors.Length; lIdx++)
			lManager.actors[lIdx] = _Object("Actor" + lIdx, lView);
		lManager.actors[2].AddComponent<Rotate>();
		lControl.vCharacterInfoText = _Object("CharacterInfo", lLobby).AddComponent<Text>();

		// One ButtonCharChange per ButtonType value, named "ButtonChar" plus the value's name,
		// e.g. a value Left gives ButtonCharLeft.
		foreach (ButtonCharChange.ButtonType lType in Enum.GetValues(typeof(ButtonCharChange.ButtonType)))
		{
			ButtonCharChange lChange = _Button<ButtonCharChange>("ButtonChar" + lType, lLobby);
			lChange.type = lType;
			lChange.vfxTarget = lManager.actors[2];
			lChange.meshAnim = lChange.gameObject.AddComponent<Animator>();
			lChange.img = lChange.gameObject.AddComponent<Image>();
			lChange.baseImg = new Sprite { name = "Arrow" + lType };
			lChange.pressImg = new Sprite { name = "Arrow" + lType + "Pressed" };
			// The image starts on baseImg; pressImg is the other sprite the button holds.
			lChange.img.sprite = lChange.baseImg;
		}
		// Upgrade and Return are the same class told apart only by myType; the manager keeps their
		// objects rather than the components.
		ButtonSelectCostume lUpgrade = _Button<ButtonSelectCostume>("ButtonUpgrade", lLobby);
		lUpgrade.myType = ButtonSelectCostume.ActionType.Upgrade;
		lManager.vButtonUpgrade = lUpgrade.gameObject;
		ButtonSelectCostume lReturn = _Button<ButtonSelectCostume>("ButtonReturn", lLobby);
		lReturn.myType = ButtonSelectCostume.ActionType.Retrun;
		lManager.buttonReturn = lReturn.gameObject;

		// ButtonSetup also gets ChkButtonPosByRatio with a move of 60 units down on y.
		_Button<ButtonSetup>("ButtonSetup", lLobby).gameObject.AddComponent<ChkButtonPosByRatio>().moveValue = new Vector3(0, -60, 0);
		_Button<ButtonNameChange>("ButtonNameChange", lLobby);
		_Button<ButtonShop>("ButtonShop", lLobby);
		_Button<ButtonPurchaseGold>("ButtonPurchaseGold", lLobby);
		ButtonCharInfo lCharInfo = _Button<ButtonCharInfo>("ButtonCharInfo", lLobby);
		lCharInfo.meshAnim = lCharInfo.gameObject.AddComponent<Animator>();
		ButtonGrade lGrade = _Button<ButtonGrade>("ButtonGrade", lLobby);
		lGrade.meshAnim = lGrade.gameObject.AddComponent<Animator>();
		ButtonRankInfo lRankInfo = _Button<ButtonRankInfo>("ButtonRankInfo", lLobby);
		lRankInfo.meshAnim = lRankInfo.gameObject.AddComponent<Animator>();
		// The mission button's image starts on the Up sprite, and its MissionNew child starts
		// active.
		ButtonMission lMission = _Button<ButtonMission>("ButtonMission", lLobby);
		lMission.buttonImg = lMission.gameObject.AddComponent<Image>();
		lMission.buttonImgSrcUp = new Sprite { name = "MissionUp" };
		lMission.buttonImgSrcDown = new Sprite { name = "MissionDown" };
		lMission.buttonImg.sprite = lMission.buttonImgSrcUp;
		lMission.vNewObj = _Object("MissionNew", lMission.gameObject);
		_Button<ButtonMoreGame>("ButtonMoreGame", lLobby);
		_Button<ButtonTricalCharacter>("ButtonTrialCharacter", lLobby);

		// The more-game entry shown in the lobby (nothing in the code opens moreGameViewB).
		LobbyMoreGamePanel lMoreGame = _Object("MoreGamePanel", lLobby).AddComponent<LobbyMoreGamePanel>();
		// The panel is given id 1 and its two links; the sub and movie buttons below hold the
		// panel itself rather than copies of these values.
		lMoreGame.vId = 1;
		lMoreGame.vLinkUrl = "https://example.com/moregame/1";
		lMoreGame.vVideoUrl = "https://example.com/moregame/1/video";
		_Button<ButtonMoreGameSub>("ButtonMoreGameSub", lMoreGame.gameObject).lobbyMoreGamePanel = lMoreGame;
		_Button<ButtonMoreGameBMovie>("ButtonMoreGameBMovie", lMoreGame.gameObject).lobbyMoreGamePanel = lMoreGame;
		GameObject lCoolingOff = _Object("CoolingOffNotice", lLobby);
		// CoolingOffNotice is a plain UI Button, not a ButtonMain, so a tap reaches
		// CheckCoolingOff through the Button's onClick and skips ButtonMain's drag check and lobby
		// click sound.
		lCoolingOff.AddComponent<Button>().onClick.AddListener(lCoolingOff.AddComponent<CheckCoolingOff>().OnClickCoolingOffButton);

		// Effects (VfxCaster shows them by index).
		GameObject lEffects = new GameObject("Effects");
		// Twelve effect objects, Vfx0 to Vfx11, all created inactive so none shows until VfxCaster
		// turns one on by index.
		lManager.vEffects = new GameObject[12];
		for (int lIdx = 0; lIdx < lManager.vEffects.Length; lIdx++)
			lManager.vEffects[lIdx] = _Object("Vfx" + lIdx, lEffects, false);

		// One closed panel a PanalType, each with its buttons.
		GameObject lPanels = new GameObject("Panels");
		// vPanels is indexed by (int)PanalType, which holds only while the enum's values run 0 to
		// count−1; a value outside that range would fail the assignment below.
		Array lTypes = Enum.GetValues(typeof(LobbyManager.PanalType));
		lManager.vPanels = new GameObject[lTypes.Length];
		foreach (LobbyManager.PanalType lType in lTypes)
		{
			// Each panel starts inactive; its buttons are created active but stay out of
			// GameObject.Find, and so out of the host's reach, until the panel itself is
			// activated.
			GameObject lPanel = _Object(lType.ToString(), lPanels, false);
			lManager.vPanels[(int)lType] = lPanel;
			// Popup_Mission gets no ButtonClose here; its two buttons are ButtonCloseMissionPopUp,
			// built further down.
			if (lType == LobbyManager.PanalType.Popup_Mission)
				continue;
			ButtonClose lClose = _Button<ButtonClose>("ButtonClose_" + lType, lPanel);
			lClose.target = lType;
			lClose.removeType = LobbyManager.RemoveType.DoNRemoveAll;
			// Closing returns to the state the popup was opened from: Popup_NameChangeWanning goes
			// back to nameChange, Popup_GDPR to Option, every other panel to Lobby.
			lClose.targetState = (lType == LobbyManager.PanalType.Popup_NameChangeWanning) ? LobbyManager.UiState.nameChange
				: (lType == LobbyManager.PanalType.Popup_GDPR) ? LobbyManager.UiState.Option : LobbyManager.UiState.Lobby;
		}
		GameObject lOption = lManager.vPanels[(int)LobbyManager.PanalType.Option];
		_Button<ButtonRestore>("ButtonRestore", lOption);
		_Button<ButtonLogOut>("ButtonLogOut", lOption);
		GameObject lGDPR = lManager.vPanels[(int)LobbyManager.PanalType.Popup_GDPR];
		// The GDPR popup component lives on its own panel, while the ButtonGDPR that holds it is
		// placed on the Option panel.
		GDPRAgreePopup lGDPRPopup = lGDPR.AddComponent<GDPRAgreePopup>();
		lGDPRPopup.vConsentText = _Object("GDPRConsent", lGDPR).AddComponent<Text>();
		_Button<ButtonGDPR>("ButtonGDPR", lOption).vGDPRAgreePopup = lGDPRPopup;

		GameObject lNameChange = lManager.vPanels[(int)LobbyManager.PanalType.nameChange];
		// The host's "type InputName TEXT" command writes straight into this field's text;
		// ButtonSetName on the same panel is the button that acts on it.
		lManager.vNameInputField = _Object("InputName", lNameChange).AddComponent<InputField>();
		_Button<ButtonSetName>("ButtonSetName", lNameChange);

		GameObject lPurchase = lManager.vPanels[(int)LobbyManager.PanalType.PopUp_Char_Purchase];
		_Button<ButtonDoPurchase>("ButtonDoPurchase", lPurchase);
		_Button<ButtonPurchaseCash>("ButtonPurchaseCash", lPurchase);
		// ButtonStartTrial is the same class as the lobby's ButtonTrialCharacter; vTrialStart true
		// is all that sets the two apart.
		_Button<ButtonTricalCharacter>("ButtonStartTrial", lManager.vPanels[(int)LobbyManager.PanalType.Popup_TrialCharacter]).vTrialStart = true;
		GameObject lAccount = lManager.vPanels[(int)LobbyManager.PanalType.AccountPopup];
		// The account info text belongs to LobbyControl but sits on the AccountPopup panel.
		lControl.vAccountInfoText = _Object("AccountInfo", lAccount).AddComponent<Text>();

		GameObject lMissionPanel = lManager.vPanels[(int)LobbyManager.PanalType.Popup_Mission];
		MissionPopUp lMissionPopUp = lMissionPanel.AddComponent<MissionPopUp>();
		lMissionPopUp.vInfoText = _Object("MissionInfo", lMissionPanel).AddComponent<Text>();
		// Both mission buttons close the mission panel back to Lobby with the same settings; only
		// ButtonMissionStart has vVSClickSound set.
		foreach (string lName in new[] { "ButtonClose_Popup_Mission", "ButtonMissionStart" })
		{
			ButtonCloseMissionPopUp lClose = _Button<ButtonCloseMissionPopUp>(lName, lMissionPanel);
			lClose.vMissionPopUp = lMissionPopUp;
			lClose.vVSClickSound = lName == "ButtonMissionStart";
			lClose.target = LobbyManager.PanalType.Popup_Mission;
			lClose.removeType = LobbyManager.RemoveType.DoNRemoveAll;
			lClose.targetState = LobbyManager.UiState.Lobby;
		}

		// The achievement popups, shown by LobbyManager.Start.
		lManager.achievementPopUP = new GameObject("AchievementPopup");
		lManager.achievementPopUPOffline = new GameObject("AchievementPopupOffline");
		_Object("ButtonCloseAchieve", lManager.achievementPopUP).AddComponent<ButtonCloseAchievePopup>();
		_Object("ButtonCloseAchieveOffline", lManager.achievementPopUPOffline).AddComponent<ButtonCloseAchievePopup>();
		lManager.achievementPopUP.SetActive(false);
		lManager.achievementPopUPOffline.SetActive(false);
	}

	/// <summary>e.g. "state=Lobby panels=[Shop] selected=CatCharacter gold=200".</summary>
	public static string Status()
	{
		// The bridge's manager is null outside the Lobby scene, and aOpenPanels may still be null
		// before the manager is ready; either case answers "lobby=none".
		LobbyManager lManager = LobbyClassBridge.lobbyManager;
		if (lManager == null || lManager.aOpenPanels == null)
			return "lobby=none";
		// With no selected spec the line shows "-" in its place; the gold is read from the user
		// data on GameManager.main.
		JumpCharacterSpec lSelected = lManager.lobbyControl.aSelectedCharacterSpec;
		return "state=" + lManager.aUiState + " panels=[" + string.Join(",", lManager.aOpenPanels) + "] selected="
			+ (lSelected == null ? "-" : lSelected.aSpecName) + " gold=" + GameManager.main.vUserData.aGold;
	}

	/// <summary>
	/// Creates a named child of pParent, active unless pActive is false; GameObject.Find skips
	/// inactive objects, so a false here hides the object from the host's commands.
	/// </summary>
	private static GameObject _Object(string pName, GameObject pParent, bool pActive = true)
	{
		GameObject lObject = new GameObject(pName);
		lObject.transform.SetParent(pParent.transform);
		lObject.SetActive(pActive);
		return lObject;
	}

	/// <summary>
	/// Every lobby button is a ButtonMain subclass added to a new active child, so the host's tap
	/// command reaches its pointer handlers by the child's name.
	/// </summary>
	private static T _Button<T>(string pName, GameObject pParent) where T : ButtonMain, new()
	{
		return _Object(pName, pParent).AddComponent<T>();
	}
}
