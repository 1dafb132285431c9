using UnityEngine;

/// <summary>
/// Places pictures and objects in the battle's 3D scene as they are to be seen through the battle camera: x and
/// y from the upper-left of the view, width and height as fractions of the view at the current depth (the
/// distance from the camera, changeDepth); *ByWidth and the one-size forms measure the height in view widths.
/// setCamera takes the camera and the depth to start from; the camera's pose and shape are read then and on
/// ResetCamera (after it moved back), and placement uses that pose. The last object made is left in JO.tmpT
/// and JO.tmpGO.
/// </summary>
public class GUI3DLib : JO {

	public static Camera theCamera;

	/// <summary>Width over height of the battle camera's view.</summary>
	public static float widthToHeight = 1.5f;

	static float defaultDepth = 5f;
	static float currentDepth = 5f;
	static Vector3 camPos = Vector3.zero;
	static Quaternion camRot = Quaternion.identity;
	static float halfTanH = 0.57735f;	// tan(60 / 2)
	static bool ortho;
	static float orthoHalfH = 5f;

	public static void setCamera(Camera camera, float depth) {
		theCamera = camera;
		defaultDepth = depth;
		ResetCamera();
	}

	/// <summary>Reads the camera's pose and shape again and goes back to the starting depth.</summary>
	public static void ResetCamera() {
		currentDepth = defaultDepth;
		if (theCamera == null) {
			return;
		}
		camPos = theCamera.transform.position;
		camRot = theCamera.transform.rotation;
		ortho = theCamera.orthographic;
		orthoHalfH = theCamera.orthographicSize;
		halfTanH = (float)System.Math.Tan(theCamera.fieldOfView * Mathf.Deg2Rad * 0.5f);
		widthToHeight = theCamera.aspect;
	}

	/// <summary>Later items go this far in front of the camera.</summary>
	public static void changeDepth(float depth) {
		currentDepth = depth;
	}

	static float ViewHeight() {
		return ortho ? orthoHalfH * 2f : halfTanH * 2f * currentDepth;
	}

	static float ViewWidth() {
		return ViewHeight() * widthToHeight;
	}

	/// <summary>The world point at (vx, vy) of the view (0..1 from the lower-left) at the current depth.</summary>
	static Vector3 ViewPoint(float vx, float vy) {
		Vector3 local = new Vector3((vx - 0.5f) * ViewWidth(), (vy - 0.5f) * ViewHeight(), currentDepth);
		return camPos + camRot * local;
	}

	static Transform Place(Transform t, float x, float y, float worldW, float worldH) {
		float vw = ViewWidth(), vh = ViewHeight();
		float cx = x + worldW / vw / 2f;
		float cy = 1f - (y + worldH / vh / 2f);
		t.position = ViewPoint(cx, cy);
		t.rotation = camRot;
		tmpT = t;
		tmpGO = t.gameObject;
		tmpR = t.GetComponent<Renderer>();
		return t;
	}

	static Transform PlaceScaled(float x, float y, float worldW, float worldH, Transform t) {
		t.localScale = new Vector3(worldW, worldH, Mathf.Min(worldW, worldH));
		return Place(t, x, y, worldW, worldH);
	}

	/// <summary>Fits an object to the rectangle (fractions of the view's width and height).</summary>
	public static Transform addGO(float x, float y, float w, float h, Transform t) {
		return PlaceScaled(x, y, w * ViewWidth(), h * ViewHeight(), t);
	}

	/// <summary>Fits an object evenly to a width (fraction of the view's width).</summary>
	public static Transform addGO(float x, float y, float w, Transform t) {
		float ww = w * ViewWidth();
		t.localScale = new Vector3(ww, ww, ww);
		return Place(t, x, y, ww, ww);
	}

	/// <summary>Puts an object at a point (fractions of the view) keeping its own scale.</summary>
	public static Transform addGO(float x, float y, Transform t) {
		return Place(t, x, y, 0f, 0f);
	}

	/// <summary>Fits an object to the rectangle, its height in view widths.</summary>
	public static Transform addGOByWidth(float x, float y, float w, float h, Transform t) {
		return PlaceScaled(x, y, w * ViewWidth(), h * ViewWidth(), t);
	}

	static GameObject Quad(float worldW, float worldH, object picture, Float4 uv) {
		Material mat = picture as Material;
		if (mat != null) {
			return CreateRect.Create(worldW / 2f, worldH / 2f, mat, uv);
		}
		return CreateRect.Create(worldW / 2f, worldH / 2f, picture as Texture, uv);
	}

	/// <summary>A picture (a Material or a Texture) over the rectangle (fractions of the view).</summary>
	public static Transform addPic(float x, float y, float w, float h, object picture, Float4 uv) {
		float ww = w * ViewWidth(), wh = h * ViewHeight();
		return Place(Quad(ww, wh, picture, uv).transform, x, y, ww, wh);
	}

	public static void addPic(float x, float y, float w, float h, Material mat, Vector2[] uv) {
		float ww = w * ViewWidth(), wh = h * ViewHeight();
		GameObject go = uv != null ? CreateRect.Create(ww / 2f, wh / 2f, mat, uv) : CreateRect.Create(ww / 2f, wh / 2f, mat, (Float4)null);
		Place(go.transform, x, y, ww, wh);
	}

	/// <summary>A square picture, its size in view widths.</summary>
	public static void addPic(float x, float y, float size, Material mat, Float4 uv) {
		float ww = size * ViewWidth();
		Place(Quad(ww, ww, mat, uv).transform, x, y, ww, ww);
	}
}
