// Stand-in for Unity's built-in components and assets (Camera, renderers, Material, textures, colliders, Rigidbody, animation, particles, audio) (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	// Nothing is drawn; an orthographic projection over the screen maps screen points to the world and back.
	public class Camera : Behaviour
	{
		float? fixedAspect;

		public float orthographicSize = 5f;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;

		public float aspect
		{
			get { return fixedAspect ?? Screen.width / (float)Screen.height; }
			set { fixedAspect = value; }
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.FindAll(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera") return c;
				return null;
			}
		}

		public void Render() { }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			return t.position + t.right * ((p.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect)
				+ t.up * ((p.y / pixelHeight - 0.5f) * 2f * orthographicSize) + t.forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			return new Vector3((Vector3.Dot(d, t.right) / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth,
				(Vector3.Dot(d, t.up) / (2f * orthographicSize) + 0.5f) * pixelHeight, Vector3.Dot(d, t.forward));
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
		}
	}

	// Properties are kept by shader property name; `color` is "_Color", `mainTexture` is "_MainTex"; vectors and texture offsets are not read back.
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Renderer owner;

		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetVector(string name, Vector4 value) { }
		public void SetTextureOffset(string name, Vector2 value) { }

		// Read-back for tests and the tween stand-in; a colour never set reads white.
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public float GetFloat(string name) { float f; floats.TryGetValue(name, out f); return f; }
		public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }

		internal Material Copy()
		{
			Material m = new Material { name = name + " (Instance)", mainTextureScale = mainTextureScale };
			foreach (var kv in colors) m.colors[kv.Key] = kv.Value;
			foreach (var kv in floats) m.floats[kv.Key] = kv.Value;
			foreach (var kv in textures) m.textures[kv.Key] = kv.Value;
			return m;
		}
	}

	public class Texture : Object
	{
		internal int width { get; set; }
		internal int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public void Apply() { }

		// RGBA8 PNG, top row first (texture row 0 is the bottom one).
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[height * (1 + width * 4)];
			int i = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw[i++] = ToByte(c.r); raw[i++] = ToByte(c.g); raw[i++] = ToByte(c.b); raw[i++] = ToByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float v) { return (byte)Math.Round(Math.Min(1f, Math.Max(0f, v)) * 255f); }

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int k = 0; k < 4; k++) b[4 + k] = (byte)type[k];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int k = 4; k < 8 + data.Length; k++)
			{
				crc ^= b[k];
				for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, crc ^ 0xFFFFFFFFu);
			s.Write(b, 0, b.Length);
		}
	}

	public enum RenderTextureFormat { ARGB32 = 0 }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height;
		}

		public bool Create() { return true; }
		public void Release() { }
	}

	public class MovieTexture : Texture
	{
		public void Play() { }
	}

	public class Sprite : Object { }

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Behaviour
	{
		Material shared;

		public Bounds bounds { get; set; }
		public string sortingLayerName = "Default";

		public Material sharedMaterial { get { return shared; } set { shared = value; } }

		// This renderer's own copy, made on first access (Unity instantiates it the same way).
		public Material material
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					shared = shared != null ? shared.Copy() : new Material();
					shared.owner = this;
				}
				return shared;
			}
			set { shared = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();

		public float GetBlendShapeWeight(int index) { float w; weights.TryGetValue(index, out w); return w; }
		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	// Nothing is drawn: the positions are not kept, the start width is.
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		public float startWidth = 1f;

		public int numPositions { set { } }

		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { startWidth = start; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;

		public void Clear() { }
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;

		// The volume is the bounds of the object's renderer (world space, set by the scene): a ray from outside it hits
		// where it enters, within maxDistance; without a renderer nothing is hit.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Renderer r = GetComponent<Renderer>();
			if (r == null) return false;
			Vector3 min = r.bounds.center - r.bounds.size * 0.5f, max = r.bounds.center + r.bounds.size * 0.5f;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(a, b));
				exit = Math.Min(exit, Math.Max(a, b));
			}
			if (enter > exit || enter < 0f || enter > maxDistance) return false;
			hitInfo.point = ray.origin + ray.direction * enter;
			return true;
		}
	}

	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { }
	public class MeshCollider : Collider { }
	public class Collider2D : Behaviour { }

	// No physics simulation: forces are accepted and dropped.
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;

		public void AddForce(Vector3 force) { }
		public void AddTorque(Vector3 torque) { }
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) { }
	}

	public struct AnimatorStateInfo
	{
		readonly string state;

		internal AnimatorStateInfo(string state) { this.state = state; }

		public bool IsName(string name) { return state == name; }
	}

	// A state started with Play lasts its clip's length, then the entry state (unnamed) comes back; the bools and the last
	// trigger are kept, no transitions run.
	public class Animator : Behaviour
	{
		string state;
		float stateEnd;

		// Scene data: each state's clip length in seconds (a looping one: PositiveInfinity; a state without one ends at once).
		public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		// Read-back for tests: the last trigger set.
		public string lastTrigger;

		public void Play(string stateName) { Play(stateName, 0, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			float length;
			clipLengths.TryGetValue(stateName, out length);
			state = stateName;
			stateEnd = Time.time + length * (1f - normalizedTime);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(Time.time < stateEnd ? state : null); }

		public void SetTrigger(string name) { lastTrigger = name; }
		public void ResetTrigger(string name) { }
		public void SetBool(string name, bool value) { bools[name] = value; }

		// Read-back for tests.
		public bool GetBool(string name) { bool b; bools.TryGetValue(name, out b); return b; }
	}

	public class AnimationState
	{
		public float normalizedTime;
		public float speed = 1f;
	}

	// Nothing is played; each state's time and speed are kept.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		public void Play() { }
		public void Stop() { }
	}

	// The scripts build no curves (they come from the inspector): a curve without keys is linear, Evaluate(t) = t.
	public class AnimationCurve
	{
		public float Evaluate(float time) { return time; }
	}

	// No particles are simulated; the play state and emission settings are kept.
	public class ParticleSystem : Component
	{
		public bool isPlaying, isPaused;
		public float emissionRate = 10f;
		public bool enableEmission = true;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public void Play() { isPlaying = true; isPaused = false; }
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Pause() { isPlaying = false; isPaused = true; }
		public void Clear() { }

		// A handle that writes through to its ParticleSystem.
		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get { return system.enableEmission; } set { system.enableEmission = value; } }
		}
	}

	public class AudioClip : Object { }

	// Nothing is heard; the play state is kept.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, isPlaying;
		public AudioMixerGroup outputAudioMixerGroup;

		// Read-back for tests: how many times Play was called, and the clip of the last PlayOneShot.
		public int playCount;
		public AudioClip lastOneShot;

		public void Play() { isPlaying = true; playCount++; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
