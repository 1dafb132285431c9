/*
 * Choices of transform parts to serialize, from position only up to all.
 */
using UnityEngine;

public enum OnSerializeTransform
{
	OnlyPosition,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
}
