using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Stage scene, built in code: the Stage (its play code is not part of this project) with its inform
/// text, and the mission popup with its close button.
/// </summary>
public static class StageScene
{
	public static void Build()
	{
		Stage lStage = new GameObject("Stage").AddComponent<Stage>();
		GameObject lInform = new GameObject("StageInform");
		lInform.transform.SetParent(lStage.transform);
		lStage.vInformText = lInform.AddComponent<Text>();

		GameObject lPopup = new GameObject("Popup_Mission");
		MissionPopUp lMissionPopUp = lPopup.AddComponent<MissionPopUp>();
		GameObject lInfo = new GameObject("MissionInfo");
		lInfo.transform.SetParent(lPopup.transform);
		lMissionPopUp.vInfoText = lInfo.AddComponent<Text>();

		GameObject lClose = new GameObject("ButtonCloseMission");
		lClose.transform.SetParent(lPopup.transform);
		lClose.AddComponent<ButtonCloseMissionPopUp>().vMissionPopUp = lMissionPopUp;
	}
}
