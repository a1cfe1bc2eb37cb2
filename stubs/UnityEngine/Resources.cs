// Part of the plain stand-in for the Unity engine (not Unity itself): Resources.Load from files
// under <Application.dataPath>/Resources (JSON prefabs as templates outside the scene, materials,
// textures, text), the copying of serialized fields, and PlayerPrefs kept in a JSON file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly string[] extensions = { ".prefab", ".mat", ".png", ".jpg", ".txt" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>
		/// Only files named path plus ".prefab", ".mat", ".png", ".jpg" or ".txt" are found, tried
		/// in that order, with the first one of the asked type returned; Unity also loads other
		/// asset kinds and does not go by file extension.
		/// </summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		internal static Object Load(string path, Type systemTypeInstance)
		{
			string basePath = Path.Combine(Application.dataPath, "Resources", path);
			foreach (string ext in extensions)
			{
				string file = basePath + ext;
				if (!File.Exists(file)) continue;
				Object asset;
				if (!cache.TryGetValue(file, out asset))
				{
					asset = LoadFile(file, ext);
					asset.name = Path.GetFileName(path);
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		/// <summary>
		/// Empty body: nothing is unloaded and nothing is returned, unlike Unity, which returns an
		/// AsyncOperation for the unload.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		internal static void ClearCache() { cache.Clear(); }

		static Object LoadFile(string file, string ext)
		{
			switch (ext)
			{
				case ".prefab":
					return Prefab.Load(file, cache);
				case ".mat":
					Material m = new Material(Shader.Find("Diffuse"));
					cache[file] = m;
					string json = File.ReadAllText(file);
					if (json.Trim().Length > 0)
						using (JsonDocument doc = JsonDocument.Parse(json, Prefab.Options))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
								Serialization.SetMember(m, p.Name, p.Value, null);
					return m;
				case ".txt":
					return cache[file] = new TextAsset { text = File.ReadAllText(file) };
				default:
					return cache[file] = Texture2D.FromBytes(File.ReadAllBytes(file));
			}
		}
	}

	// A .prefab file: JSON with name, tag, layer, active, position, rotation (Euler), scale,
	// components (type name -> field values) and children. It gives a template: a GameObject
	// hierarchy outside the scene, with no lifecycle calls, that Instantiate copies into it.
	internal static class Prefab
	{
		internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static GameObject Load(string file, Dictionary<string, Object> cache)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Options))
			{
				List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, fields);
				cache[file] = root;
				foreach (KeyValuePair<Component, JsonElement> f in fields)
					foreach (JsonProperty p in f.Value.EnumerateObject())
						Serialization.SetMember(f.Key, p.Name, p.Value, root);
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
			Transform t = go.m_Transform;
			if (e.TryGetProperty("position", out v)) t.m_LocalPosition = (Vector3)Serialization.Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("rotation", out v)) t.m_LocalRotation = (Quaternion)Serialization.Convert(v, typeof(Quaternion), null);
			if (e.TryGetProperty("scale", out v)) t.m_LocalScale = (Vector3)Serialization.Convert(v, typeof(Vector3), null);
			if (!(parent is null)) { t.m_Parent = parent; parent.m_Children.Add(t); }
			if (e.TryGetProperty("components", out v))
				foreach (JsonProperty p in v.EnumerateObject())
				{
					Type type = FindType(p.Name);
					if (type == null) { Debug.LogWarning("The referenced script (" + p.Name + ") on this Behaviour is missing!"); continue; }
					Component c = type == typeof(Transform) ? t : go.GetComponent(type) is Component existing && existing.GetType() == type ? existing : go.AddComponent(type);
					if (!(c is null)) fields.Add(new KeyValuePair<Component, JsonElement>(c, p.Value.Clone()));
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray()) Build(child, t, fields);
			return go;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types; }
				foreach (Type t in all)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						return types[name] = t;
			}
			return null;
		}
	}

	// Field values as Unity serializes them: setting them from prefab JSON, and copying a
	// script's public and [SerializeField] fields into its clone with references into the
	// copied hierarchy pointed at the copies.
#pragma warning disable SYSLIB0050 // Unity's serialization rules read [NonSerialized] and [Serializable]
	internal static class Serialization
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void SetMember(object target, string name, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All);
				if (f != null && !f.IsLiteral) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
			}
			Debug.LogWarning("No field " + name + " on " + target.GetType().Name);
		}

		internal static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString(), true);
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
			if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Rect))
			{
				float[] n = new float[4];
				int count = 0;
				foreach (JsonElement x in v.EnumerateArray()) if (count < 4) n[count++] = (float)x.GetDouble();
				if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
				if (t == typeof(Color)) return new Color(n[0], n[1], n[2], count > 3 ? n[3] : 1f);
				return count > 3 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n[2]);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				List<object> items = new List<object>();
				foreach (JsonElement x in v.EnumerateArray()) items.Add(Convert(x, et, root));
				IList list = t.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < items.Count; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, root);
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(t, true);
				foreach (JsonProperty p in v.EnumerateObject()) SetMember(o, p.Name, p.Value, root);
				return o;
			}
			throw new ArgumentException("Cannot read " + v.GetRawText() + " as " + t.Name);
		}

		// "@path" is another resource; anything else a path of child names from the prefab root.
		// Meshes and audio clips have no files: any name gives a blank one.
		static object Reference(string s, Type t, GameObject root)
		{
			if (t == typeof(Mesh)) return new Mesh { name = s.TrimStart('@') };
			if (t == typeof(AudioClip)) return new AudioClip { name = s.TrimStart('@') };
			if (t == typeof(Shader)) return Shader.Find(s);
			GameObject go;
			bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
			if (!sceneType) return Resources.Load(s.TrimStart('@'), t);
			if (s.StartsWith("@"))
			{
				go = Resources.Load(s.Substring(1), typeof(GameObject)) as GameObject;
				if (go is null) return null;
			}
			else
			{
				Transform tr = s.Length == 0 ? root.m_Transform : root.m_Transform.Find(s);
				if (tr is null) { Debug.LogWarning("No child " + s + " under " + root.name); return null; }
				go = tr.m_GameObject;
			}
			if (t == typeof(GameObject) || t == typeof(Object)) return go;
			return go.GetComponent(t);
		}

		// ---- copying for Instantiate ----

		static readonly Assembly engine = typeof(Object).Assembly, core = typeof(object).Assembly;
		static readonly object Skip = new object();

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && t.Assembly != engine && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (!Serialized(f)) continue;
					object v = Copy(f.GetValue(src), f.FieldType, map, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
		}

		static bool IsSerializableClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != core && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (t == typeof(string)) return v ?? "";
			if (t.IsPrimitive || t.IsEnum) return v;
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object o = v as Object, mapped;
				return !(o is null) && map.TryGetValue(o, out mapped) ? mapped : v;
			}
			if (t.IsValueType) return t.Assembly == engine || IsSerializableClass(t) ? v : Skip;
			if (depth > 7) return Skip;
			bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
			if ((t.IsArray && t.GetArrayRank() == 1) || isList)
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				if (et.IsArray || (et.IsGenericType && et.GetGenericTypeDefinition() == typeof(List<>))) return Skip;
				IList src = v as IList;
				int n = src == null ? 0 : src.Count;
				IList dst = t.IsArray ? (IList)Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < n; i++)
				{
					object e = Copy(src[i], et, map, depth + 1);
					if (e == Skip) return Skip;
					if (t.IsArray) dst[i] = e; else dst.Add(e);
				}
				return dst;
			}
			if (IsSerializableClass(t))
			{
				object o = Activator.CreateInstance(t, true);
				if (v != null) CopyFields(v, o, map, depth + 1);
				return o;
			}
			return Skip;
		}
	}

#pragma warning restore SYSLIB0050

	/// <summary>
	/// Values are kept in PlayerPrefs.json under Application.persistentDataPath, not in the
	/// platform store Unity uses, and there is no SetFloat, GetFloat or DeleteAll as Unity has.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store S
		{
			get
			{
				if (store == null)
				{
					store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		internal static void Reload() { store = null; }

		static void Remove(string key) { S.ints.Remove(key); S.strings.Remove(key); }

		// Every change is written at once.
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		/// <summary>
		/// Writes the whole store every time, and each Set or DeleteKey calls it, whereas Unity
		/// writes only on Save or when the application quits.
		/// </summary>
		public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(S)); }
	}
}
