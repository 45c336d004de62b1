/// <summary>
/// 플랫폼 인증 생성.
/// </summary>
public static class AuthFactory
{
	public static IAuthenticate NewInstance()
	{
		return new GuestAuthenticate();
	}
}
