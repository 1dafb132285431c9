// Stands in for the engine (UnityEngine): members the SDK stand-ins (iTween) need that the engine stand-in lacks.
namespace UnityEngine
{
	public partial struct Vector3
	{
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}
}
