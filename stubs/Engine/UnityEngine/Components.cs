// Stand-in for the engine's other components and assets: Camera, Collider/BoxCollider, Physics/RaycastHit,
// Renderer/MeshRenderer/SkinnedMeshRenderer, Material, Shader, Texture/Texture2D, Sprite, AudioSource/AudioClip,
// Light, Rigidbody, CanvasGroup and NavMeshAgent (pre-5.5 location). No renderer, no physics engine:
// - Camera: a plain top-down view. ScreenPointToRay(p) is a ray straight down from the camera's height at the world
//   point (camera.x + (p.x - pixelWidth/2) * unitsPerPixel, camera.z + (p.y - pixelHeight/2) * unitsPerPixel);
//   WorldToScreenPoint is its inverse (tests use it to tap an object). Camera.main is the first active camera tagged
//   "MainCamera", else the first active camera.
// - Physics.Raycast hits the nearest enabled Collider of an active object whose bounds (BoxCollider: center/size,
//   scaled; other colliders: a unit box) the ray passes within maxDistance.
// - Rigidbody moves its object by velocity each frame (no gravity, no collisions).
// - NavMeshAgent moves its object straight toward the destination at speed each frame until within
//   stoppingDistance; the path is never pending.
// - AudioSource.isPlaying is true from Play to Stop (or until the clip's length passes, for a clip with a length
//   and no loop); playCount counts Play calls for tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>World units per screen pixel of the top-down view.</summary>
		public static float unitsPerPixel = 0.05f;

		public float fieldOfView { get; set; } = 60;
		public int cullingMask { get; set; } = -1;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public int pixelWidth { get; set; } = 1280;
		public int pixelHeight { get; set; } = 720;
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public static Camera main
		{
			get
			{
				var cams = EngineLoop.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>())
					.Where(c => !c.destroyed && c.enabled).ToList();
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (position.x - pixelWidth / 2f) * unitsPerPixel, p.y, p.z + (position.y - pixelHeight / 2f) * unitsPerPixel), Vector3.down);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			return ScreenPointToRay(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) / unitsPerPixel + pixelWidth / 2f, (position.z - p.z) / unitsPerPixel + pixelHeight / 2f, p.y - position.y);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2 * transform.lossyScale.x); } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject g in EngineLoop.LiveObjects())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Collider c in g.components.OfType<Collider>())
				{
					float d;
					if (c.destroyed || !c.enabled || !c.bounds.IntersectRay(ray, out d) || d > maxDistance || d >= best) continue;
					best = d;
					hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		[NonSerialized] Material[] instances;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instances = null; }
		}

		/// <summary>As the engine: the renderer's own copies of its materials, named "name (Instance)"; a new array each call.</summary>
		public Material[] materials
		{
			get
			{
				if (instances == null)
					instances = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
				return (Material[])instances.Clone();
			}
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instances = (Material[])shared.Clone(); }
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0) materials = new[] { new Material((Shader)null) { name = "Default-Material" } };
				return materials[0];
			}
			set { materials = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>A shader object per name.</summary>
		public static Shader Find(string name)
		{
			lock (found)
			{
				Shader s;
				if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
				return s;
			}
		}
	}

	public class Material : Object
	{
		internal Material() { name = ""; }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		internal Texture2D() : this(4, 4) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			base.width = width;
			base.height = height;
			this.format = format;
			pixels = new Color[width * height];
			name = "";
		}

		public TextureFormat format { get; private set; }
		public override int width { get { return base.width; } set { } }
		public override int height { get { return base.height; } set { } }

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be width * height");
			pixels = (Color[])colors.Clone();
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		/// <summary>A blank placeholder sprite (4x4 clear texture).</summary>
		internal Sprite() : this(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)) { }

		Sprite(Texture2D texture, Rect rect, Vector2 pivot)
		{
			this.texture = texture;
			this.rect = rect;
			this.pivot = pivot;
			name = "";
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(texture, rect, pivot); }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int playCount { get; private set; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0 && Time.time - startedAt >= clip.length) playing = false;
				return playing && isActiveAndEnabled;
			}
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
			playCount++;
		}

		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { playCount++; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		internal override void EngineUpdate()
		{
			if (!isKinematic && velocity.sqrMagnitude > 0) transform.position += velocity * Time.deltaTime;
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class NavMeshAgent : Behaviour
	{
		[NonSerialized] bool path;
		[NonSerialized] Vector3 target;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120;
		public float acceleration { get; set; } = 8;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; set; }
		public Vector3 velocity { get; private set; }

		public Vector3 destination { get { return path ? target : transform.position; } set { SetDestination(value); } }
		public bool hasPath { get { return path; } }
		public bool pathPending { get { return false; } }
		/// <summary>Distance to the destination; an agent that stopped at stoppingDistance reports exactly that.</summary>
		public float remainingDistance
		{
			get
			{
				if (!path) return 0;
				float d = Vector3.Distance(transform.position, target);
				return d - stoppingDistance < 1e-4f ? Math.Min(d, stoppingDistance) : d;
			}
		}
		public bool isOnNavMesh { get { return true; } }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			path = true;
			return true;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			path = false;
			return true;
		}

		public void ResetPath() { path = false; velocity = Vector3.zero; }
		public void CompleteOffMeshLink() { }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }

		internal override void EngineUpdate()
		{
			velocity = Vector3.zero;
			if (!path || isStopped) return;
			Vector3 pos = transform.position;
			Vector3 to = target - pos;
			float left = to.magnitude - stoppingDistance;
			if (left < 1e-4f) return;
			Vector3 next = Vector3.MoveTowards(pos, target, Math.Min(speed * Time.deltaTime, left));
			velocity = Time.deltaTime > 0 ? (next - pos) / Time.deltaTime : Vector3.zero;
			transform.position = next;
			Vector3 flat = new Vector3(to.x, 0, to.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
