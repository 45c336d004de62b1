// The handlers of IJumpProtocol (declarations only).

public delegate void OnEnterRoomDelegate();

public delegate void OnLeaveRoomDelegate();

public delegate void OnSpawnPlayerDelegate();

public delegate void OnRemovePlayerDelegate();

public delegate void OnRespawnPlayerDelegate();

public delegate void OnStartPlayDelegate();
