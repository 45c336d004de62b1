/// <summary>
/// 프레임 작업 (declaration only).
/// </summary>
public class FrameTask
{
}
