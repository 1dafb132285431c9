/*
 * Three texture wrap modes, valued 0 to 2 in declaration order.
 */
namespace Spine {
	public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }
}
