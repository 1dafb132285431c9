// Stands in for the Flurry analytics plug-in's entry point (one component, Flurry.Instance, on an object kept
// across scenes): a session is started with the keys and nothing is sent.
using UnityEngine;

namespace Analytics
{
	public sealed class Flurry : MonoBehaviour
	{
		static Flurry _instance;

		public static Flurry Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("Flurry");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<Flurry>();
				}
				return _instance;
			}
		}

		public void StartSession(string apiKeyIOS, string apiKeyAndroid) { }
	}
}
