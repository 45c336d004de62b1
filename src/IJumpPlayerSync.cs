/*
 * Records and reads a player's coordinate and queues action events, each with two int parameters.
 */
using UnityEngine;

public interface IJumpPlayerSync
{
	bool aIsNetworkUpdating { get; }

	void RecordCoord(CoordXY pCoord);
	CoordXY GetCoord();

	void RecordActionEvent(JumpPlayerActionEvent pActionEvent, int pEventParam1, int pEventParam2);
	/// <summary>
	/// Returns the event and hands its two parameters back through out values.
	/// </summary>
	JumpPlayerActionEvent PopActionEvent(out int oEventParam1, out int oEventParam2);
}
