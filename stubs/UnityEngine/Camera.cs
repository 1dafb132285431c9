// Stands in for the Unity engine: UnityEngine.Camera (orthographic and perspective projection from its transform
// and the screen) and UnityEngine.Screen. Nothing is rendered.
using System;

namespace UnityEngine
{

	public sealed partial class Screen
	{
		// The screen of the device the game was made for (640 x 960, portrait).
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public sealed partial class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				float x0 = Mathf.Clamp01(r.xMin), y0 = Mathf.Clamp01(r.yMin), x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		// Half sizes of the view at distance 1 (perspective) or of the view box (orthographic).
		void HalfExtents(out float halfW, out float halfH)
		{
			if (orthographic) halfH = orthographicSize;
			else halfH = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			halfW = halfH * aspect;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			Quaternion rot = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + rot * new Vector3(nx * halfW, ny * halfH, nearClipPlane), rot * Vector3.forward);
			Vector3 dir = rot * new Vector3(nx * halfW, ny * halfH, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

	}

	public partial class Component
	{
		[Obsolete("Property camera has been deprecated. Use GetComponent<Camera>() instead.")]
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}
	}
}
