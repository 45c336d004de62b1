/// <summary>
/// 설치된 앱 버전 정보.
/// </summary>
public class GameVersionInfo
{
	public string vAppVersionLabel;
}
