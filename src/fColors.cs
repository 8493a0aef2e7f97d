/*
 * Five serializable colour names, from green to pink, numbered 0 to 4.
 */
using System;

[Serializable]  
public enum fColors{
	green,
	blue,
	black,
	red,
	pink
}
