using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: registers the scene builders, loads the first scene, runs the frames and turns typed
/// commands into the input events a player makes.
/// </summary>
public static class GameHost
{
	private const float cCommandSeconds = 0.5f;
	private const int cStartFrameLimit = 600;

	private static readonly string sDefaultServerAddress = GameConfig.get.aServerAddress;

	public static void Configure(string pServerAddress, string pPrefsFile, string pAppVersion, int pWidth, int pHeight, string pDeviceId)
	{
		GameConfig.get.aServerAddress = pServerAddress ?? sDefaultServerAddress;
		EngineHost.SetPrefsFile(pPrefsFile);
		EngineHost.SetApplicationVersion(pAppVersion);
		EngineHost.SetScreen(pWidth, pHeight);
		EngineHost.SetDeviceId(pDeviceId);
	}

	/// <summary>Starts the application at the Loading scene and runs it until it has left Loading.</summary>
	public static void Start()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("Loading", LoadingScene.Build);
		EngineHost.RegisterScene("Lobby", LobbyScene.Build);
		EngineHost.RegisterScene("Stage", StageScene.Build);
		EngineHost.LoadScene("Loading");
		for (int i = 0; i < cStartFrameLimit && SceneManager.GetActiveScene().name == "Loading"; i++)
			EngineHost.Frame();
		_RunFor(cCommandSeconds);
	}

	/// <summary>Runs one typed command, then half a second of frames, and answers the status line.</summary>
	public static string Run(string pCommand)
	{
		string[] lParts = pCommand.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string lVerb = lParts.Length > 0 ? lParts[0] : string.Empty;
		string lName = lParts.Length > 1 ? lParts[1] : null;
		switch (lVerb)
		{
			case "tap":
				_Send<IPointerDownHandler>(lName, h => h.OnPointerDown(new PointerEventData()));
				_Send<IPointerUpHandler>(lName, h => h.OnPointerUp(new PointerEventData()));
				_Send<IPointerClickHandler>(lName, h => h.OnPointerClick(new PointerEventData()));
				break;
			case "drag":
				_Send<IBeginDragHandler>(lName, h => h.OnBeginDrag(new PointerEventData()));
				_Send<IDragHandler>(lName, h => h.OnDrag(new PointerEventData()));
				_Send<IEndDragHandler>(lName, h => h.OnEndDrag(new PointerEventData()));
				break;
			case "type":
				_Send<InputField>(lName, f => f.text = lParts.Length > 2 ? lParts[2] : string.Empty);
				break;
			case "wait":
				_RunFor(float.Parse(lName ?? "1", CultureInfo.InvariantCulture));
				break;
			case "pause":
				EngineHost.Pause(true);
				break;
			case "resume":
				EngineHost.Pause(false);
				break;
			case "quit":
				EngineHost.Quit();
				return Status();
			default:
				Console.WriteLine("commands: tap NAME | drag NAME | type NAME TEXT | wait SECONDS | pause | resume | quit");
				return Status();
		}
		_RunFor(cCommandSeconds);
		return Status();
	}

	public static string Status()
	{
		string lScene = SceneManager.GetActiveScene().name;
		return "scene=" + lScene + (lScene == "Lobby" ? " " + LobbyScene.Status() : string.Empty);
	}

	/// <summary>A player reaches only what is shown: the active object of that name.</summary>
	private static void _Send<T>(string pName, Action<T> pEvent) where T : class
	{
		GameObject lObject = pName == null ? null : GameObject.Find(pName);
		if (lObject == null)
		{
			Console.WriteLine("no active object named " + pName);
			return;
		}
		foreach (T lHandler in lObject.GetComponents<T>())
			pEvent(lHandler);
	}

	private static void _RunFor(float pSeconds)
	{
		EngineHost.Frames((int)Math.Round(pSeconds / Time.deltaTime));
	}
}
