using UnityEngine;

/// <summary>
/// SF.getRelativeVector called on the point itself: fingerPos.getRelativeVector().
/// </summary>
public static class SFExtensions {
	public static Vector2 getRelativeVector(this Vector2 vector, Camera camera = null, bool convertFromWorldToScreen = false) {
		return SF.getRelativeVector(vector, camera, convertFromWorldToScreen);
	}
}
