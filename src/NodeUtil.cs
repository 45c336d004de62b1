/*
 * Exposes DateTime.MinValue under a shared read-only name that no caller can reassign.
 */
using System;

public static class NodeUtil
{
	public static readonly DateTime cDateTimeMinTime = DateTime.MinValue;
}
