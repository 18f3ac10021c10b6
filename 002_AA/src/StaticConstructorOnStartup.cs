/*
 * Empty attribute class with no members, applicable to any target by default.
 */
using System;

public class StaticConstructorOnStartup : Attribute
{
	public StaticConstructorOnStartup()
	{
	}
}
