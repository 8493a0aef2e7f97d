/*
 * Two serializable function kinds: scaleX is 0 and scaleY is 1.
 */
using System;

[Serializable]
public enum functionType{
	scaleX,
	scaleY
}
