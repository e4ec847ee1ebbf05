// Stand-in for the engine's Material, Shader, Texture, Sprite and renderers: state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Always returns a new shader here, unlike Unity, which gives null for an unknown shader
		/// name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	// A copy-able bag of named colors, textures and ints.
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Material source;

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) {
			this.source = source;
			name = source.name;
			shader = source.shader;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.ints) ints[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : default(Color); }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetInt(string name, int value) { ints[name] = value; }
		public int GetInt(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }

		// True for a property set on this material or on the one it was copied from.
		public bool HasProperty(string name) {
			// Only values set on this material or its source count here, while Unity asks the
			// material's shader.
			return colors.ContainsKey(name) || textures.ContainsKey(name) || ints.ContainsKey(name)
				|| ((object)source != null && source.HasProperty(name));
		}
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object {
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
	}

	public class MeshRenderer : Renderer { }
}
