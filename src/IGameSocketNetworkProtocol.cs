/// <summary>
/// Socket counterpart: connect and disconnect take no arguments, and results arrive through
/// settable delegate properties for connect, disconnect, error and login instead of per-call
/// callbacks.
/// </summary>
public interface IGameSocketNetworkProtocol
{
	// Communicate //
	void InitNetwork();
	void ConnectNetwork();
	void DisconnectNetwork();

	GameSocketNetworkProtocol.OnConnectNetworkDelegate aOnConnectNetworkDelegate { get; set; }
	GameSocketNetworkProtocol.OnDisconnectNetworkDelegate aOnDisconnectNetworkDelegate { get; set; }
	GameSocketNetworkProtocol.OnNetworkErrorDelegate aOnNetworkErrorDelegate { get; set; }

	void Request_Login(string pLoginId);
	GameSocketNetworkProtocol.OnLoginDelegate aOnLoginDelegate { get; set; }
}
