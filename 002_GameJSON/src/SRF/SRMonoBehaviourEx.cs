using UnityEngine;

namespace SRF
{
	/// <summary>
	/// Base of the debugger panels: caches the component's transform and game object, and gives
	/// the Unity messages as overridable methods.
	/// </summary>
	public abstract class SRMonoBehaviourEx : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}
	}
}
