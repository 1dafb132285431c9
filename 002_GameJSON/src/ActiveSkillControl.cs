using UnityEngine;

/// <summary>
/// The scene component the active skills run their coroutines on (skills are plain objects and
/// cannot run coroutines themselves). The component of the running scene is the instance.
/// </summary>
public class ActiveSkillControl : MonoBehaviour
{
	public static ActiveSkillControl instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
