/*
 * Three spacing modes, valued 0 to 2 in declaration order.
 */
namespace Spine {
	public enum SpacingMode { Length, Fixed, Percent }
}
