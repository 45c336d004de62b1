/// <summary>
/// 네트워크 동기화 좌표 (declaration only).
/// </summary>
public class CoordXY
{
}
