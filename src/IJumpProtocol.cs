/*
 * Room-based match contract: join with a player id and character spec, send charge and jump
 * inputs, and receive room, spawn and play events through delegates.
 */
using UnityEngine;

public interface IJumpProtocol
{
	bool aIsReady { get; }

    void CreateOrJoinRoom(string pPlayerId, JumpCharacterSpec pCharacterSpec);
	OnEnterRoomDelegate aOnEnterRoomDelegate { get; set; }

	void Disconnect();
	OnLeaveRoomDelegate aOnLeaveRoomDelegate { get; set; }

    void Input_Charge();
	void Input_Jump();

    void StartContinue();

    /// <summary>
    /// These four delegate properties are set-only, so callers can register callbacks but cannot
    /// read them back.
    /// </summary>
    OnSpawnPlayerDelegate aOnSpawnPlayerDelegate { set; }
    OnRemovePlayerDelegate aOnRemovePlayerDelegate { set; }
    OnRespawnPlayerDelegate aOnRespawnPlayerDelegate { set; }
    OnStartPlayDelegate aOnStartPlayDelegate { set; }
}
