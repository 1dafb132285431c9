using UnityEngine;

/// <summary>
/// Small maths helpers: texture rectangles as four corner UVs and back (a Float4 rect is x, y of the lower-left
/// corner, then width and height, the corner order that CreateRect uses: lower-left, upper-left, upper-right,
/// lower-right), rectangles inside rectangles, tk2d corner order, piecewise-linear values, GCD.
/// </summary>
public static class MathLib {

	/// <summary>The four corners of rect, in CreateRect's order.</summary>
	public static Vector2[] FindUV(Float4 rect) {
		return new Vector2[] {
			new Vector2(rect.x, rect.y),
			new Vector2(rect.x, rect.y + rect.w),
			new Vector2(rect.x + rect.z, rect.y + rect.w),
			new Vector2(rect.x + rect.z, rect.y)
		};
	}

	/// <summary>The rect (x, y, width, height) that spans the given corners.</summary>
	public static Float4 TransformUV(Vector2[] uv) {
		if (uv == null || uv.Length == 0) {
			return new Float4(0, 0, 1, 1);
		}
		float minX = uv[0].x, maxX = uv[0].x, minY = uv[0].y, maxY = uv[0].y;
		for (int i = 1; i < uv.Length; i++) {
			minX = Mathf.Min(minX, uv[i].x); maxX = Mathf.Max(maxX, uv[i].x);
			minY = Mathf.Min(minY, uv[i].y); maxY = Mathf.Max(maxY, uv[i].y);
		}
		return new Float4(minX, minY, maxX - minX, maxY - minY);
	}

	/// <summary>uv given in 0..1 of the rect `within`, mapped into the texture's own coordinates.</summary>
	public static Vector2[] FindUVInsideUV(Vector2[] uv, Float4 within) {
		if (uv == null) {
			return null;
		}
		if (within == null) {
			return (Vector2[])uv.Clone();
		}
		Vector2[] r = new Vector2[uv.Length];
		for (int i = 0; i < uv.Length; i++) {
			r[i] = new Vector2(within.x + uv[i].x * within.z, within.y + uv[i].y * within.w);
		}
		return r;
	}

	public static Vector2[] FindUVInsideUV(Vector2[] uv, Vector2[] within) {
		return FindUVInsideUV(uv, within == null ? null : TransformUV(within));
	}

	/// <summary>
	/// Corners in CreateRect's order (lower-left, upper-left, upper-right, lower-right) reordered the way a tk2d
	/// quad lists them (lower-left, lower-right, upper-left, upper-right).
	/// </summary>
	public static Vector2[] ToTKUV(Vector2[] uv) {
		if (uv == null || uv.Length != 4) {
			return uv;
		}
		return new Vector2[] { uv[0], uv[3], uv[1], uv[2] };
	}

	/// <summary>Component-wise product.</summary>
	public static Vector3 Mul(Vector3 a, Vector3 b) {
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	/// <summary>
	/// The straight line through (x0, y0) and (x1, y1), read at x and clamped to the segment: x0 gives y0, x1
	/// gives y1, halfway gives the mean.
	/// </summary>
	public static float GetValue(float x0, float x1, float y0, float y1, float x) {
		if (Mathf.Approximately(x0, x1)) {
			return y1;
		}
		float t = Mathf.Clamp01((x - x0) / (x1 - x0));
		return y0 + (y1 - y0) * t;
	}

	/// <summary>Greatest common divisor (of the absolute values; GCD(n, 0) is n).</summary>
	public static int GCD(int a, int b) {
		a = System.Math.Abs(a);
		b = System.Math.Abs(b);
		while (b != 0) {
			int t = a % b;
			a = b;
			b = t;
		}
		return a;
	}

	/// <summary>The texture matrix that scales by scale and then moves by offset.</summary>
	public static Matrix4x4 GetSTMatrix(Vector3 scale, Vector3 offset) {
		return Matrix4x4.Translate(offset) * Matrix4x4.Scale(scale);
	}
}
