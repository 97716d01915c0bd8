// Stand-in for UnityEngine's rendering types: materials, shaders, textures, sprites, renderers, cameras, canvases, particles. Nothing is drawn; they keep what they are given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new Shader of that name; Unity returns null when no shader of that name
		/// exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }
		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Bounds bounds;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;

		public Material sharedMaterial { get { return shared; } set { shared = value; } }

		// The first get makes this renderer its own copy of the shared material (a clone's renderer makes another).
		public Material material
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					Material m = shared != null ? new Material(shared) : new Material { name = "Default-Material" };
					m.name += " (Instance)";
					m.owner = this;
					shared = m;
				}
				return shared;
			}
			set { shared = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		/// <summary>
		/// Only indices 0 and 1 exist here and others throw; in Unity the count follows
		/// positionCount and an out-of-range index logs an error.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	// A plain perspective camera looking along its transform's forward.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>
		/// A fixed ratio here; Unity's camera takes its aspect from the screen or target texture
		/// unless it is set.
		/// </summary>
		public float aspect = 16f / 9f;

		// x, y: 0..1 across the view; z: distance in front of the camera
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			return new Vector3(0.5f + p.x / (2f * halfH * aspect), 0.5f + p.y / (2f * halfH), p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * halfH * aspect, (position.y - 0.5f) * 2f * halfH, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class ParticleSystem : Component
	{
		public float startRotation;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
	}
}
