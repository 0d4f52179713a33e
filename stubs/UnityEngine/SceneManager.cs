// Stand-in for the Unity engine: scene loading (UnityEngine.SceneManagement), and the UnityEngine.UI and
// UnityEngine.EventSystems namespaces that the scripts import. Scenes are not written: loading one destroys
// what DontDestroyOnLoad did not keep and leaves an empty scene holding one blank flat Terrain, and the root objects of
// the scene's file (<name>.unity in prefab format, its children being the roots) where a scene bundle opened holds one,
// or else where the player's own scenes (Assets/Scenes) hold one.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static string s_Loaded = "";
		internal static System.Collections.Generic.Dictionary<string, string> s_Files = new System.Collections.Generic.Dictionary<string, string>();

		public static void LoadScene(string name)
		{
			foreach (GameObject go in Engine.s_Objects.ToArray())
				if (go.transform.parent == null && !go.m_KeepOnLoad) Engine.DestroyNow(go);
			s_Loaded = name;
			new GameObject("Terrain", typeof(Terrain));
			string file;
			if (s_Files.TryGetValue(name, out file) || System.IO.File.Exists(file = Application.dataPath + "/Scenes/" + name + ".unity"))
				foreach (Transform t in Prefab.Load(file).transform) Object.Instantiate(t.gameObject).name = t.name;
			foreach (MonoBehaviour b in Engine.s_Behaviours.ToArray()) if (!b.m_Destroyed) Engine.Call(b, "OnLevelWasLoaded", 0);
		}
		// Loads in the next frame.
		public static AsyncOperation LoadSceneAsync(string name) { return new AsyncOperation(() => LoadScene(name)); }
	}
}

namespace UnityEngine.UI { static class Namespace { } }
namespace UnityEngine.EventSystems { static class Namespace { } }
