// Stand-in for the Unity engine: rendering, physics, animation, sound and terrain components.
// They keep the values set on them and draw, simulate or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool useLightProbes;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		/// <summary>
		/// This returns the shared material itself, creating one if there is none, so a change
		/// reaches every renderer sharing it; Unity's material gives this renderer its own copy on
		/// first use.
		/// </summary>
		public Material material { get { if (sharedMaterial == null) sharedMaterial = new Material(null); return sharedMaterial; } set { sharedMaterial = value; } }
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public Mesh sharedMesh;
	}
	public class ParticleSystemRenderer : Renderer { public float lengthScale, velocityScale; }

	public class Camera : Behaviour
	{
		public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The enabled camera tagged "MainCamera".
		public static Camera main
		{
			get { foreach (Object o in Engine.FindObjects(typeof(Camera))) { Camera c = (Camera)o; if (c.enabled && c.gameObject.tag == "MainCamera") return c; } return null; }
		}
		float Aspect { get { return rect.width * Screen.width / Mathf.Max(1f, rect.height * Screen.height); } }
		Vector2 HalfSize(float dist) { float h = orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(h * Aspect, h); }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = HalfSize(v.z);
			return transform.TransformPoint(new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			Vector2 h = HalfSize(l.z);
			return new Vector3((h.x != 0f ? l.x / h.x : 0f) * 0.5f + 0.5f, (h.y != 0f ? l.y / h.y : 0f) * 0.5f + 0.5f, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewport(p)); }
		Vector3 ScreenToViewport(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 v = ScreenToViewport(p), near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(orthographic ? near : transform.position, orthographic ? transform.forward : near - transform.position);
		}
	}

	// Physics takes each collider as a sphere round its centre (Center, Radius: the stand-in's own).
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual float Radius { get { return 0.5f; } }
		static float Scale(Transform t) { Vector3 s = t.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		internal float Scaled(float r) { return r * Scale(transform); }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override float Radius { get { return Scaled(size.magnitude * 0.5f); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override float Radius { get { return Scaled(radius); } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override float Radius { get { return Scaled(Mathf.Max(radius, height * 0.5f)); } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		/// <summary>
		/// This sets the rotation at once; Unity's MoveRotation applies it during the next physics
		/// step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, length;
		public WrapMode wrapMode;
		public AnimationClip clip;
	}

	// Keeps which clip plays; a clip ends at once (there is no animation data) unless it loops. Each state has a blank clip.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState { name = name, wrapMode = wrapMode, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public bool IsPlaying(string name) { return m_Playing == name && this[name].wrapMode == WrapMode.Loop; }
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// This returns true for any name, even one with no clip; Unity's Play returns false when
		/// there is no clip to play.
		/// </summary>
		public bool Play(string name) { m_Playing = name; this[name].time = 0f; return true; }
		public void CrossFade(string name) { Play(name); }
		public void Stop() { m_Playing = null; }
	}

	public class ParticleSystem : Component
	{
		public float duration, playbackSpeed = 1f, startSize = 1f;
		public bool loop;
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		bool m_Playing;
		// Clips hold no sound, so only a looping source goes on playing.
		public bool isPlaying { get { return m_Playing && loop; } }
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	public class TerrainData : Object { public Vector3 size = new Vector3(2000f, 600f, 2000f); public float wavingGrassSpeed, wavingGrassStrength, wavingGrassAmount; }

	// Scene loads leave one blank flat terrain (see SceneManager).
	public class Terrain : Behaviour
	{
		public TerrainData terrainData = new TerrainData();
		public float basemapDistance, detailObjectDensity, detailObjectDistance, heightmapPixelError;
		public bool collectDetailPatches;
		public static Terrain activeTerrain { get { return (Terrain)Object.FindObjectOfType(typeof(Terrain)); } }
	}
}
