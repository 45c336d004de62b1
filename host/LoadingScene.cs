/*
 * Builds the Loading scene's objects in code: a GamePatcher object, then a GameManager object
 * whose services each sit on a child object of their own. Each reference between them is set
 * before Build returns. Where a service calls back into the manager, its vManager is pointed at
 * the manager, and the manager's own fields point at each service, so later code reaches them as
 * GameManager fields.
 */
using UnityEngine;

/// <summary>
/// The Loading scene, built in code as the engine would load it: the patcher (the program's start) and the
/// GameManager object with a child object for each service it references, every inspector reference set.
/// </summary>
public static class LoadingScene
{
	public static void Build()
	{
		new GameObject("GamePatcher").AddComponent<GamePatcher>();

		GameObject lManagerObject = new GameObject("GameManager");
		GameManager lManager = lManagerObject.AddComponent<GameManager>();

		GameAnalytics lAnalytics = _Child<GameAnalytics>(lManagerObject, "Analytics");
		lAnalytics.vManager = lManager;
		// The analytics tracker is a second component on the Analytics object itself, not on a
		// child of its own.
		lAnalytics.vGoogleAnalyticsV3 = lAnalytics.gameObject.AddComponent<GoogleAnalyticsV3>();
		lManager.vAnalytics = lAnalytics;

		lManager.vUserData = _Child<GameUserData>(lManagerObject, "UserData");
		lManager.vUserData.vManager = lManager;
		lManager.vRankingSimulator = _Child<GameRankingSimulator>(lManagerObject, "RankingSimulator");

		lManager.vHttpNetwork = _Child<GameHttpNetwork>(lManagerObject, "HttpNetwork");
		// The indicator is a child of the HttpNetwork object and starts inactive;
		// GameHttpNetwork.SetIndicator and ResetIndicator switch it on and off.
		lManager.vHttpNetwork.vIndicator = new GameObject("NetworkIndicator");
		lManager.vHttpNetwork.vIndicator.transform.SetParent(lManager.vHttpNetwork.transform);
		lManager.vHttpNetwork.vIndicator.SetActive(false);

		lManager.vLogger = _Child<GameLogger>(lManagerObject, "Logger");
		lManager.vMoreGame = _Child<GameMoreGame>(lManagerObject, "MoreGame");

		GameCenter lGameCenter = _Child<GameCenter>(lManagerObject, "GameCenter");
		lGameCenter.vManager = lManager;
		// Both leaderboard components sit on the GameCenter object beside it.
		lGameCenter.vGoogleLeaderboard = lGameCenter.gameObject.AddComponent<GoogleLeaderboard>();
		lGameCenter.vAppleGameCenter = lGameCenter.gameObject.AddComponent<AppleGameCenter>();
		lManager.vGameCenter = lGameCenter;

		lManager.vGameFaceBook = _Child<GameFaceBook>(lManagerObject, "FaceBook");
		lManager.vGameFaceBook.vManager = lManager;
		lManager.vGameAuthenticate = _Child<GameAuthenticate>(lManagerObject, "Authenticate");
		lManager.vGameAuthenticate.vManager = lManager;
		lManager.vLocalNotificationMgr = _Child<LocalNotificationMgr>(lManagerObject, "LocalNotification");
		lManager.vCrossPromotion = _Child<GameCrossPromotion>(lManagerObject, "CrossPromotion");
		lManager.vAdmobMgr = _Child<GameAdMobMgr>(lManagerObject, "AdMob");
		lManager.vAdmobMgr.vManager = lManager;
		lManager.vGameUnityIAP = _Child<GameUnityIAP>(lManagerObject, "UnityIAP");

		lManager.vDefaultFont = new Font { name = "DefaultFont" };
		lManager.vRecommendedFont = new Font { name = "RecommendedFont" };
		lManager.vThaiFont = new Font { name = "ThaiFont" };
	}

	/// <summary>
	/// Creates a child named pName under pParent and returns the T added to it, so each service's
	/// gameObject is that child and its name is the one the object is found by.
	/// </summary>
	private static T _Child<T>(GameObject pParent, string pName) where T : MonoBehaviour, new()
	{
		GameObject lObject = new GameObject(pName);
		lObject.transform.SetParent(pParent.transform);
		return lObject.AddComponent<T>();
	}
}
