/*
 * Converts between screen, viewport and safe-area coordinates and picks scene objects under a
 * screen point with physics raycasts from a camera. The pick helpers return null rather than an
 * empty result when the ray hits nothing. getRelativeVector maps a screen point to a
 * top-left-origin position clamped to the safe area, then scales it to fixed layout units.
 * getAbsoluteVector maps a top-left-origin safe-area position back to screen pixels through the
 * main camera.
 */
using UnityEngine;


using System.Linq;

public class SF
{
    /// <summary>
    /// Inclusive integer range; count is the number of values from min to max, e.g. min 3 and max 7
    /// give 5.
    /// </summary>
    public class MinMax
    {
        public int min;
        public int max;
        public int count;
        public MinMax(int min, int max)
        {
            this.min = min;
            this.max = max;
            count = this.max - this.min + 1;
        }
    }
    /// <summary>
    /// Returns the object of the first collider the ray hits, at any distance and on the layers
    /// Physics.Raycast uses by default.
    /// </summary>
    public static GameObject PickObject(Camera camera, Vector2 screenPos)
    {
        Ray ray = camera.ScreenPointToRay(screenPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    public static GameObject PickObject(Camera camera, Vector2 screenPos, LayerMask mask)
    {
        Ray ray = camera.ScreenPointToRay(screenPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask.value))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Collects every collider along the ray and orders the objects by world z position, not by hit
    /// distance.
    /// </summary>
    public static GameObject[] PickObjects(Camera camera, Vector2 screenPos)
    {
        Ray ray = camera.ScreenPointToRay(screenPos);
        var hits = Physics.RaycastAll(ray, Mathf.Infinity);
        if (hits.Length > 0)
        {
            var _gos = new GameObject[hits.Length];
            int i = 0;
            foreach (var hit in hits)
            {
                _gos[i] = hit.collider.gameObject;
                i++;
            }
            var _gosSorted = from go in _gos
                             orderby go.transform.position.z
                             select go;

            return _gosSorted.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Unlike the unmasked overload, the result keeps RaycastAll's order and is not sorted by z.
    /// </summary>
    public static GameObject[] PickObjects(Camera camera, Vector2 screenPos, LayerMask mask)
    {
        Ray ray = camera.ScreenPointToRay(screenPos);
        var hits = Physics.RaycastAll(ray, Mathf.Infinity, mask.value);
        if (hits.Length > 0)
        {
            var _gos = new GameObject[hits.Length];
            int i = 0;
            foreach (var hit in hits)
            {
                _gos[i] = hit.collider.gameObject;
                i++;
            }
            return _gos;
        }
        return null;
    }

    public static GameObject PickObject(Vector2 screenPos)
    {
        return PickObject(Camera.main, screenPos);
    }
    /// <summary>
    /// Without a camera, Camera.main is used both for the optional world-to-screen step and for the
    /// viewport step.
    /// </summary>
    public static Vector2 getRelativeVector(Vector2 vector, Camera camera = null , bool convertFromWorldToScreen = false)
    {
        // 若有 camera 轉換從 camera 要轉換的世界座標至 screen 座標
        if (convertFromWorldToScreen)
        {
            if (camera == null)
            {
                vector = Camera.main.WorldToScreenPoint(vector);
            }
            else
            {
                vector = camera.WorldToScreenPoint(vector);
            }
        }

        if (camera == null)
        {
            camera = Camera.main;
        }
        if (camera == null)
        {
            return new Vector2(0, 0);
        }
        float _ratio = Common.SCREEN_SAFE_AREA_HEIGHT / Common.SCREEN_SAFE_AREA_WIDTH;
        // Viewport fractions are scaled to safe-area size and y is flipped so 0 is the top, e.g.
        // viewport (0.25, 0.25) gives (0.25·width, 0.75·height).
        vector.x = camera.ScreenToViewportPoint(vector).x * Common.SCREEN_SAFE_AREA_WIDTH;
        vector.y = Common.SCREEN_SAFE_AREA_HEIGHT - camera.ScreenToViewportPoint(vector).y * Common.SCREEN_SAFE_AREA_HEIGHT;
        if (vector.x < 0)
            vector.x = 0;
        if (vector.x > Common.SCREEN_SAFE_AREA_WIDTH)
            vector.x = Common.SCREEN_SAFE_AREA_WIDTH;
        if (vector.y < 0)
            vector.y = 0;
        if (vector.y > Common.SCREEN_SAFE_AREA_HEIGHT)
            vector.y = Common.SCREEN_SAFE_AREA_HEIGHT;

        // The scale depends on the safe area's height-to-width ratio: below 1.5 both axes are
        // scaled by height into an 855 by 960 range, otherwise both axes are scaled by width so
        // full width maps to 640.
        if (_ratio < 1.5f)
        {
            vector.x = vector.x / Common.SCREEN_SAFE_AREA_HEIGHT * 855f;
            vector.y = vector.y / Common.SCREEN_SAFE_AREA_HEIGHT * 960f;
        }
        else
        {
            vector.x = vector.x / Common.SCREEN_SAFE_AREA_WIDTH * 640f;
            vector.y = vector.y / Common.SCREEN_SAFE_AREA_WIDTH * 640f;
        }
        return vector;
    }
    public static Vector2 getAbsoluteVector(Vector2 vector)
    {
        if (Camera.main == null)
        {
            return new Vector2(0, 0);
        }
        Vector3 ret = Vector3.zero;
        // The input y counts from the top, so it is flipped against the safe-area height before
        // being turned into a viewport fraction.
        vector.y = Screen.safeArea.height - vector.y;
        vector.y = vector.y / Common.SCREEN_SAFE_AREA_HEIGHT;
        vector.x = vector.x / Common.SCREEN_SAFE_AREA_WIDTH;
        ret.y = vector.y;
        ret.x = vector.x;
        ret = Camera.main.ViewportToScreenPoint(ret);
        return new Vector2(ret.x, ret.y);
    }

    public static bool CheckInside(Rect rect, Vector2 vector)
    {
        if (rect.Contains(vector))
            return true;
        return false;
    }
}
