// A plain stand-in for the Unity engine: renderers, meshes, materials, lights, audio, particles and
// other components, as data holders that show on the screen dump.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Named shader values: what is set is read back.</summary>
	public class Material : Object
	{
		internal Dictionary<string, object> values = new Dictionary<string, object>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			values = new Dictionary<string, object>(source.values);
		}

		/// <summary>
		/// In this stub, only properties already set on this material count, while Unity answers
		/// from the properties its shader declares.
		/// </summary>
		public bool HasProperty(string property) { return values.ContainsKey(property); }
		public void SetFloat(string property, float value) { values[property] = value; }
		public void SetColor(string property, Color value) { values[property] = value; }
		public void SetTexture(string property, Texture value) { values[property] = value; }
		public Texture GetTexture(string property) { return values.TryGetValue(property, out object v) ? v as Texture : null; }

		public override string ToString()
		{
			return name + "{" + string.Join(", ", values.OrderBy(v => v.Key).Select(v => v.Key + "=" + v.Value)) + "}";
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void MarkDynamic() { }
	}

	public class MeshFilter : Component, IDescribed
	{
		public Mesh mesh;

		string IDescribed.Describe() { return mesh == null ? null : "mesh:" + mesh.vertices.Length + " vertices"; }
	}

	public class Renderer : Component, IDescribed
	{
		public bool enabled = true;
		internal Material[] sharedMaterials = new Material[0];
		[System.NonSerialized] bool ownMaterials;

		/// <summary>The renderer's own copies of its materials, made on first use, as the engine does.</summary>
		public Material[] materials
		{
			get
			{
				if (!ownMaterials)
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
					ownMaterials = true;
				}
				return sharedMaterials;
			}
		}

		public Material material
		{
			get
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() };
				return materials[0];
			}
		}

		string IDescribed.Describe() { return Describe(); }

		internal virtual string Describe()
		{
			string d = enabled ? "" : "renderer off";
			if (ownMaterials) d += " materials:" + string.Join(" ", sharedMaterials.Select(m => m == null ? "null" : m.ToString()));
			return d.Trim();
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] points = new Vector3[2];

		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }

		internal override string Describe() { return (base.Describe() + " line:" + string.Join(" ", points.Select(p => p.ToString()))).Trim(); }
	}

	public class TrailRenderer : Renderer
	{
		public float time;
	}

	public class Light : Behaviour, IDescribed
	{
		public float intensity = 1;

		string IDescribed.Describe() { return "light:" + intensity.ToString("F2"); }
	}

	public class LensFlare : Behaviour, IDescribed
	{
		public float brightness = 1;

		string IDescribed.Describe() { return "flare:" + brightness.ToString("F2"); }
	}

	public class AudioSource : Behaviour, IDescribed
	{
		public float volume = 1, pitch = 1;
		internal bool isPlaying;

		/// <summary>
		/// In this stub, this only raises the flag and plays no sound, and isPlaying stays true
		/// until Stop, while Unity clears it once a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		string IDescribed.Describe() { return "audio:" + volume.ToString("F2") + (isPlaying ? " playing" : "") + (enabled ? "" : " off"); }
	}

	public class AudioListener : Behaviour, IDescribed
	{
		string IDescribed.Describe() { return "listener:" + volume.ToString("F2"); }

		/// <summary>The master volume.</summary>
		public static float volume = 1;
	}

	/// <summary>Emitted particles live a fixed time.</summary>
	public class ParticleSystem : Component, IDescribed
	{
		/// <summary>
		/// In this stub, every particle lives exactly one second, while Unity gives each particle a
		/// lifetime from the system's start-lifetime setting.
		/// </summary>
		const float lifetime = 1;
		readonly List<float> births = new List<float>();
		public bool enableEmission = true;

		public int particleCount
		{
			get
			{
				births.RemoveAll(b => b + lifetime < Time.time);
				return births.Count;
			}
		}

		public void Emit(int count) { for (int i = 0; i < count; i++) births.Add(Time.time); }
		public void Stop() { enableEmission = false; }

		string IDescribed.Describe() { return "particles:" + particleCount + (enableEmission ? "" : " emission off"); }
	}

	public class ParticleEmitter : Component
	{
		public bool useWorldSpace;
	}

	public class GUITexture : Behaviour, IDescribed
	{
		string IDescribed.Describe() { return enabled ? "guitexture alpha:" + color.a.ToString("F2") : "guitexture off"; }

		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class TextMesh : Component, IDescribed
	{
		public string text = "";

		string IDescribed.Describe() { return "text:\"" + text + "\""; }
	}
}
