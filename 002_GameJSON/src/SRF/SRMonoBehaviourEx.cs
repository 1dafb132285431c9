using UnityEngine;

namespace SRF
{
	/// <summary>
	/// Base of the debugger panels: caches the component's transform and game object, and gives
	/// the Unity messages as overridable methods.
	/// </summary>
	public abstract class SRMonoBehaviourEx : MonoBehaviour
	{
		Transform _cachedTransform;
		GameObject _cachedGameObject;

		public Transform CachedTransform
		{
			get
			{
				if (_cachedTransform == null) _cachedTransform = transform;
				return _cachedTransform;
			}
		}

		public GameObject CachedGameObject
		{
			get
			{
				if (_cachedGameObject == null) _cachedGameObject = gameObject;
				return _cachedGameObject;
			}
		}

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
