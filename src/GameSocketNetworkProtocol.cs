/// <summary>
/// 소켓 네트워크 프로토콜. Holds the handlers of IGameSocketNetworkProtocol (declarations only).
/// </summary>
public class GameSocketNetworkProtocol
{
	public delegate void OnConnectNetworkDelegate();

	public delegate void OnDisconnectNetworkDelegate();

	public delegate void OnNetworkErrorDelegate(string pError);

	public delegate void OnLoginDelegate(string pError, object pResult);
}
