using UnityEngine;
using System.Collections;

/// <summary>
/// Loading scene's start: keeps the installed version, activates GameManager, and after one frame
/// starts the login.
/// </summary>
public class GamePatcher : MonoBehaviour
{
	private static GamePatcher sMain = null;

	public static GamePatcher main
	{
		get { return sMain; }
	}

	public GameVersionInfo aInstalledVersionInfo;

	void Awake()
	{
		sMain = this;

		// Read by GameManager.Awake (analytics session), so it is set before GameManager wakes.
		aInstalledVersionInfo = new GameVersionInfo();
		aInstalledVersionInfo.vAppVersionLabel = GameManager.ParseAppVersionLabel(Application.version);
	}

	void Start()
	{
		GameManager.main.gameObject.SetActive(true);

		StartCoroutine(_StartLogin());
	}

	private IEnumerator _StartLogin()
	{
		// GameManager.Start (network init) runs in the frame after its activation.
		yield return null;

		GameManager.main.StartLogin();
	}
}
