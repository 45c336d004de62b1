/*
 * Enumerations shared by the jump game: player action events, map items, platform and trap kinds,
 * environment effects, skill and buff kinds, and match end codes. Each declares int as its
 * underlying type, so members convert directly to int. Members without an initializer take the
 * previous value plus one, counting from zero.
 */
using UnityEngine;

public enum JumpPlayerActionEvent : int
{
	/// <summary>
	/// None = 0 makes a default-initialized value of this enum mean no event.
	/// </summary>
	None = 0,
	GameOver,
	OnJumping,
	OnTakingOff,
	OnFalling,
	OnPreLanding,
	OnLanding,
	OnSkillCasting,
	OnSkillActivation,
	OnItemCapture,
	OnBuffAdd,
	OnBuffAlarm,
	OnBuffRemove,
    OnSetWarpPoint,

    /// <summary>
    /// After OnSetWarpPoint at 13, OnPlayEventFx is 14.
    /// </summary>
    OnPlayEventFx,
}

public enum JumpMapItemType : int
{
    Spring,
    Slow,
    ComboUp,
    ComboBoost,
    Barrier,
    JumpBoost,
}

public enum JumpMapPlatformTrapType : int
{
    Block,
    Hole,
    Spring,
    /// <summary>
    /// None is the last member, so its value is 3, not 0, and a zero-initialized field reads as
    /// Block.
    /// </summary>
    None,
}

public enum JumpMapPlatformType : int
{
    Normal,
    Spring,
    Mud,
    ConveyerLeft,
    ConveyerRight,

    /// <summary>
    /// TrapBlock, TrapHole and TrapSpring are 5 to 7, in the same order as Block, Hole and Spring
    /// (0 to 2) in JumpMapPlatformTrapType.
    /// </summary>
    TrapBlock,
    TrapHole,
    TrapSpring,

    Ground,
}

public enum JumpMapPlatformTrapEvent : int
{
    None = 0,
    Fall,
    SuperJump,
    Reaction,
}

public enum JumpMapEnvironmentEvent : int
{
    Snow,
    Rain,
    Waterfall,
}

public enum JumpSkillEffectFunction : int
{
	None = 0,
	SkillJump,
	JumpSpeedAdd,
}

public enum JumpSkillMovementType : int
{
	Accelerated = 0,
	AcceleratedLanding,
	Constant,
	ConstantLanding,
}

public enum JumpBuffEffectFunction : int
{
	None = 0,
	Spring,
	SpeedScale,
	SpeedAdd,
	ComboAdd,
}

public enum JumpBuffTarget : int
{
	Player = 0,
}

public enum JumpBuffType : int
{
	Spring = 0,
	Slow,
	JumpBoost,
	ComboBoost,
	Barrier,
}

public enum JumpSkillActivationType : int
{
	Passive = 0,
	Combo,
}

public enum JumpPlayEndCode : int
{
	None = 0,
	Win,
	Lose,
	Draw,
	Disconnected,
}
