// Stands in for the Unity engine: UnityEngine.Camera (orthographic and perspective projection from its transform
// and the screen) and UnityEngine.Screen. Nothing is rendered.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's enum also has Depth (3) and Nothing (4), which this stub lacks.
	/// </summary>
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2
	}

	public sealed partial class Screen
	{
		// The screen of the device the game was made for (640 x 960, portrait).
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		/// <summary>
		/// In this stub the safe area is always the whole fixed screen. Unity reports the device's
		/// own safe area, which is smaller on screens with notches or rounded corners.
		/// </summary>
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
		public static int sleepTimeout { get; set; } = -2;
	}

	public sealed partial class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in EngineRuntime.FindObjects(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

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

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			Vector3 local = orthographic
				? new Vector3(nx * halfW, ny * halfH, position.z)
				: new Vector3(nx * halfW * position.z, ny * halfH * position.z, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (orthographic) { nx = local.x / halfW; ny = local.y / halfH; }
			else
			{
				float z = local.z != 0f ? local.z : 1e-6f;
				nx = local.x / (z * halfW);
				ny = local.y / (z * halfH);
			}
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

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

		public void CopyFrom(Camera other)
		{
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			rect = other.rect;
			depth = other.depth;
			cullingMask = other.cullingMask;
			backgroundColor = other.backgroundColor;
			clearFlags = other.clearFlags;
			targetTexture = other.targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}
	}

	public partial class Component
	{
		/// <summary>
		/// In this stub the property still works, returning GetComponent&lt;Camera&gt;() with only
		/// a compiler warning. In Unity it is an obsolete error, and its getter throws
		/// NotSupportedException.
		/// </summary>
		[Obsolete("Property camera has been deprecated. Use GetComponent<Camera>() instead.")]
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public partial class RenderTexture : Texture
	{
		/// <summary>
		/// This stub ignores the depth argument. Unity keeps it as the texture's depth-buffer bit
		/// count.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}
	}
}
