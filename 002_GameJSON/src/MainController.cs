using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component on the root object that keeps the managers (IManager) for the whole run: they are
/// added once, updated each frame when their flag asks for it, and saved or loaded with the
/// application's pause and quit.
/// </summary>
public class MainController : MonoBehaviour
{
	public enum Flag
	{
		kFlag_None = 0,
		kFlag_UpdateLoop,
	}

	static MainController _instance = null;

	List<IManager> _managers = new List<IManager>();

	/// <summary>
	/// Creates the root object on the first call; it is kept across scene loads, since the managers
	/// added to it live for the whole run.
	/// </summary>
	public static MainController GetInstance()
	{
		if (_instance != null) {
			return _instance;
		}

		GameObject root = new GameObject("MainController");
		DontDestroyOnLoad(root);
		_instance = root.AddComponent<MainController>();
		return _instance;
	}

	public GameObject GetRoot()
	{
		return gameObject;
	}

	/// <summary>
	/// A manager already kept is not added or initialised again.
	/// </summary>
	public void AddLogic(IManager manager)
	{
		if (_managers.Contains(manager)) {
			return;
		}
		_managers.Add(manager);
		manager.Init();
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < _managers.Count; i++) {
			if (_managers[i].GetFlag() == Flag.kFlag_UpdateLoop) {
				_managers[i].MUpdate(deltaTime);
			}
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			SaveAllToDisk();
		} else {
			LoadAllFromDisk();
		}
	}

	void OnApplicationQuit()
	{
		SaveAllToDisk();
	}

	void SaveAllToDisk()
	{
		foreach (IManager manager in _managers) {
			manager.SaveAllToDisk();
		}
	}

	void LoadAllFromDisk()
	{
		foreach (IManager manager in _managers) {
			manager.LoadAllFromDisk();
		}
	}
}
