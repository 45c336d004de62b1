/// <summary>
/// 플랫폼 인증: who signs in to the game server (the auth key sent to Request_MemberInfo).
/// </summary>
public interface IAuthenticate
{
	string aAuthKey { get; }
	string aPlatform { get; }
	string aLanguange { get; }
	string aPublisher { get; }
	bool aIsGuestLogin { get; }

	void RequestAuthInfo(GameAuthenticate.OnAuthenticated pOnAuthenticated);
}
