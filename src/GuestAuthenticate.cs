using UnityEngine;
using Facebook.Unity;

/// <summary>
/// 게스트 인증: keyed by the device id, or by the Facebook user id while Facebook is logged in (then
/// not a guest). The key is read at each RequestAuthInfo, as Facebook may log in later.
/// </summary>
public class GuestAuthenticate : IAuthenticate
{
	public string aAuthKey { get; private set; }

	public string aPlatform { get { return "AOS"; } }

	public string aLanguange { get { return LocalizingTable.get.aLanguage.ToString(); } }

	public string aPublisher { get { return "FJVelrovo"; } }

	public bool aIsGuestLogin { get; private set; }

	public void RequestAuthInfo(GameAuthenticate.OnAuthenticated pOnAuthenticated)
	{
		aIsGuestLogin = (FB.IsLoggedIn == false);
		aAuthKey = aIsGuestLogin ? SystemInfo.deviceUniqueIdentifier : AccessToken.CurrentAccessToken.UserId;

		pOnAuthenticated(true);
	}
}
