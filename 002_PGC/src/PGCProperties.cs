/*
 * Declares callback delegate types and small enums. PGCElement is a flag set, so Graze and Health
 * together make 3.
 */
using System;

namespace PGC
{
	public delegate void NotifyCallback();
	
	public delegate void StatusCallback(string status);
	
	[Flags]
	public enum PGCElement
	{
		None		= 0,
		Graze		= 1,
		Health		= 2
	}
	
	public enum PGCDensity
	{
		Low			= 0,
		High		= 1
	}
	
	public enum PGCDirection
	{
		Horizontal	= 0,
		Vertical	= 1
	}
}
