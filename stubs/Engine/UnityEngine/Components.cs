// Stand-in for the engine's other components and assets: Camera, Collider/BoxCollider, Physics/RaycastHit,
// Renderer/MeshRenderer/SkinnedMeshRenderer, Material, Shader, Texture/Texture2D, Sprite, AudioSource, Light,
// Rigidbody, CanvasGroup and NavMeshAgent (pre-5.5 location). No renderer, no physics engine:
// - Camera: a plain top-down view. ScreenPointToRay(p) is a ray straight down from the camera's height at the world
//   point (camera.x + (p.x - pixelWidth/2) * unitsPerPixel, camera.z + (p.y - pixelHeight/2) * unitsPerPixel);
//   WorldToScreenPoint is its inverse (tests use it to tap an object). Camera.main is the first active camera tagged
//   "MainCamera", else the first active camera.
// - Physics.Raycast hits the nearest enabled BoxCollider (size, scaled, around the object's position) of an active
//   object that the ray passes within maxDistance.
// - Rigidbody moves its object by velocity each frame (no gravity, no collisions).
// - NavMeshAgent moves its object straight toward the destination at speed each frame until within
//   stoppingDistance; the path is never pending.
// - AudioSource.isPlaying is true from Play to Stop; playCount counts Play calls for tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>World units per screen pixel of the top-down view.</summary>
		const float unitsPerPixel = 0.05f;
		const int pixelWidth = 1280;
		const int pixelHeight = 720;

		public float fieldOfView { get; set; } = 60;
		public int cullingMask { get; set; } = -1;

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

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public struct RaycastHit
	{
		internal Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>Objects on the "Ignore Raycast" layer (2) are not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject g in EngineLoop.LiveObjects())
			{
				if (!g.activeInHierarchy || g.layer == 2) continue;
				foreach (Collider c in g.components.OfType<Collider>())
				{
					float d;
					if (c.destroyed || !c.enabled || !c.bounds.IntersectRay(ray, out d) || d > maxDistance || d >= best) continue;
					best = d;
					hitInfo = new RaycastHit { collider = c };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public abstract class Renderer : Component
	{
		Material[] shared = new Material[0];
		[NonSerialized] Material[] instances;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			set { shared = (Material[])value.Clone(); instances = null; }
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
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0) shared = instances = new[] { new Material((Shader)null) { name = "Default-Material" } };
				return materials[0];
			}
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
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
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

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;

		internal Texture2D() : this(4, 4) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
			name = "";
		}

		public TextureFormat format { get; private set; }
		public int width { get; private set; }
		public int height { get; private set; }

		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, width - 1);
			y = Math.Clamp(y, 0, height - 1);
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
		internal Sprite() : this(new Texture2D(4, 4), new Rect(0, 0, 4, 4)) { }

		Sprite(Texture2D texture, Rect rect)
		{
			this.texture = texture;
			this.rect = rect;
			name = "";
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(texture, rect); }
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;

		public bool loop { get; set; }
		public int playCount { get; private set; }

		public bool isPlaying { get { return playing && isActiveAndEnabled; } }

		public void Play()
		{
			playing = true;
			playCount++;
		}

		public void Stop() { playing = false; }
	}

	public class Light : Behaviour { }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }

		internal override void EngineUpdate()
		{
			if (velocity.sqrMagnitude > 0) transform.position += velocity * Time.deltaTime;
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
	}

	public class NavMeshAgent : Behaviour
	{
		[NonSerialized] bool path;
		[NonSerialized] Vector3 target;

		const float speed = 3.5f;

		public float stoppingDistance { get; set; }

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

		public void ResetPath() { path = false; }
		public void CompleteOffMeshLink() { }

		internal override void EngineUpdate()
		{
			if (!path) return;
			Vector3 pos = transform.position;
			Vector3 to = target - pos;
			float left = to.magnitude - stoppingDistance;
			if (left < 1e-4f) return;
			transform.position = Vector3.MoveTowards(pos, target, Math.Min(speed * Time.deltaTime, left));
			Vector3 flat = new Vector3(to.x, 0, to.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
