// Stands in for the Unity engine (namespace UnityEngine): placeholder until the engine stand-in grows.
namespace UnityEngine { }
