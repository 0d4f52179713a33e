// Stand-in for the Unity engine: Application, Screen, SystemInfo, the render and quality settings, Input, Physics,
// LayerMask and the Android bridge. Settings keep their values; Input is the Host's taps and keys, Physics casts against
// the colliders' spheres (no bodies, no forces); there is no Java: the game runs as the Android player (not the editor),
// and its activity is the stand-in in stubs/GooglePlay.
// Application.dataPath is <root>/Assets, where <root> is $GAME_ROOT, else the nearest directory at or above the current
// one that holds an Assets folder (so tests run from their bin folder find the project), else the current directory.
// persistentDataPath is $GAME_PERSISTENT, else <local application data>/GameClient.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string s_DataPath, s_PersistentPath;
		public static int targetFrameRate = -1;
		public static string dataPath
		{
			get
			{
				if (s_DataPath != null) return s_DataPath;
				string root = Environment.GetEnvironmentVariable("GAME_ROOT");
				if (string.IsNullOrEmpty(root))
				{
					for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null && root == null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) root = d.FullName;
					if (root == null) root = Directory.GetCurrentDirectory();
				}
				return s_DataPath = Path.Combine(Path.GetFullPath(root), "Assets").Replace('\\', '/');
			}
		}
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentPath != null) return s_PersistentPath;
				string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameClient");
				Directory.CreateDirectory(p);
				return s_PersistentPath = p.Replace('\\', '/');
			}
		}
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string loadedLevelName { get { return SceneManagement.SceneManager.s_Loaded; } }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		// Tells every behaviour, saves the preferences and asks the host to stop (Engine.QuitRequested).
		public static void Quit()
		{
			foreach (MonoBehaviour b in Engine.s_Behaviours.ToArray()) Engine.Call(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout = -2;
	}

	public static class SystemInfo { public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } } }

	public static class QualitySettings
	{
		static int s_Level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
	}

	public enum FogMode { Linear = 1, ExponentialSquared = 3 }
	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity, fogStartDistance, fogEndDistance;
		public static FogMode fogMode = FogMode.ExponentialSquared;
	}

	public enum KeyCode { Escape = 27 }
	// One touch at a time, driven by the Host: Tap(collider) puts the touch on the collider's screen point, down in the
	// next frame and up in the frame after; Press(key) holds a key down for the next frame.
	public static class Input
	{
		static Vector3 s_Position;
		static int s_TapFrame = -10, s_KeyFrame = -10;
		static KeyCode s_Key;
		internal static Collider s_Tapped;
		public static Vector3 mousePosition { get { return s_Position; } }
		public static int touchCount { get { return Time.frameCount == s_TapFrame ? 1 : 0; } }
		public static bool GetKey(KeyCode key) { return Time.frameCount == s_KeyFrame && key == s_Key; }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == s_TapFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_TapFrame + 1; }

		public static void Tap(Collider c)
		{
			s_Tapped = c;
			s_Position = Camera.main != null ? Camera.main.WorldToScreenPoint(c.Center) : Vector3.zero;
			s_TapFrame = Time.frameCount + 1;
		}
		public static void Press(KeyCode key) { s_Key = key; s_KeyFrame = Time.frameCount + 1; }
		internal static void Reset() { s_Tapped = null; s_TapFrame = s_KeyFrame = -10; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider?.transform; } }
	}

	// Casts and overlaps against the active colliders of the masked layers, each taken as a sphere round its centre
	// (a box by its half diagonal). The collider tapped in this frame lies on every cast ray.
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return SphereCast(ray, 0f, out hit, maxDistance, layerMask); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default(RaycastHit);
			foreach (Collider c in Colliders(layerMask))
			{
				Vector3 to = c.Center - ray.origin;
				float along = Vector3.Dot(to, ray.direction);
				bool tapped = c == Input.s_Tapped && Input.GetMouseButtonDown(0);
				if (!tapped && (along < 0f || (to - ray.direction * along).magnitude > radius + c.Radius)) continue;
				float d = tapped ? to.magnitude : Mathf.Max(0f, along - radius - c.Radius);
				if (d > maxDistance || (hit.collider != null && d >= hit.distance)) continue;
				hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d, normal = -ray.direction };
			}
			return hit.collider != null;
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).FindAll(c => (c.Center - position).magnitude <= radius + c.Radius).ToArray();
		}
		static List<Collider> Colliders(int layerMask)
		{
			return Engine.FindObjects(typeof(Collider)).ConvertAll(o => (Collider)o).FindAll(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}
	}

	public struct LayerMask
	{
		public int value;
		// The project's layer table: the engine's built-in layers, then the project's own from 8.
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Terrain", "Monster", "Npc", "Bullet", "Minimap", "Hero", "Unit", "DropBox", "QuestPlace", "QuestNpcState" };
		public static int NameToLayer(string name) { return Array.IndexOf(s_Names, name); }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	// No Java runtime: calls do nothing and answer their type's default; UnityPlayer's currentActivity is the
	// activity stand-in (stubs/GooglePlay), which answers its plug-ins' calls.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public virtual void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return (fieldName == "currentActivity") ? (T)(object)new UnityPlayerActivity() : default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
