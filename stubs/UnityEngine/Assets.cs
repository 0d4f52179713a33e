// Stand-in for the Unity engine: the asset types (materials, textures, meshes, clips, text) and animation curves.
// Art assets keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// This gives a shader for any name; Unity's Shader.Find returns null when no shader of
		/// that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		public Material(Shader shader) { this.shader = shader; }
		internal Material() { }
		/// <summary>
		/// The colour is only stored by name, so SetColor("_Color", c) leaves color as it was; in
		/// Unity, color is the "_Color" property.
		/// </summary>
		public void SetColor(string propertyName, Color c) { m_Colors[propertyName] = c; }
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	// No glyph data: no character is known.
	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters, int size) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { info = default(CharacterInfo); return false; }
	}
	public struct CharacterInfo { public int advance; }
	public class Mesh : Object { }
	public class AudioClip : Object { public float length; }
	public class ScriptableObject : Object { }

	// A text or binary file of the project's assets.
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Resources.Text(m_Bytes); } }
		public override string ToString() { return text; }
	}

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { m_Events.Add(e); }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events = new List<AnimationEvent>(value); } }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length { get { return keys.Length; } }
		// Hermite interpolation between the keys, clamped at the ends.
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
