// Engine stand-in: Instantiate as Unity's serializer does it: new components (field initialisers run), serialized fields copied
// deep, references into the copied hierarchy remapped to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly Engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation) {
			var clone = Clone(original);
			var t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}

		internal static Object Clone(Object original) {
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null) {
				var copy = (Object)Create(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			var newRoot = Shell(root, null, map, pairs);
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			newRoot.name = root.name + "(Clone)";
			var rt = newRoot.transform;
			rt.localPosition = root.transform.position;
			rt.localRotation = root.transform.rotation;
			rt.localScale = root.transform.localScale;
			foreach (var (_, to) in pairs) {
				if (to is Transform) continue;
				World.components.Add(to);
			}
			if (newRoot.activeInHierarchy) World.Activate(newRoot);
			return map[original];
		}

		static GameObject Shell(GameObject from, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			var go = new GameObject(from.name, true) { layer = from.layer, tag = from.tag };
			go.m_Active = from.m_Active;
			map[from] = go;
			if (from.transform is RectTransform) go.m_Transform.ReplaceWith(new RectTransform());
			foreach (var c in from.components) {
				if (c.destroyed) continue;
				Component copy;
				if (c is Transform) copy = go.m_Transform;
				else { copy = (Component)Create(c.GetType()); copy.m_GameObject = go; go.components.Add(copy); }
				map[c] = copy;
				pairs.Add((c, copy));
			}
			if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
			foreach (var child in from.transform.m_Children) Shell(child.m_GameObject, go.m_Transform, map, pairs);
			return go;
		}

		static object Create(Type type) {
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
		}

		// Engine types copy every field but [NonSerialized] ones; game types copy public or [SerializeField] fields of serializable types.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0) {
			for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == Engine;
				foreach (var f in t.GetFields(Fields)) {
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!engine && !Serializable(f.FieldType)) continue;
					f.SetValue(to, Copy(f.GetValue(from), map, depth));
				}
			}
		}

		// Scene data never holds null where the serializer writes a value: [Serializable] objects, arrays and lists get empty ones.
		internal static void FillSerialized(object target, int depth = 0) {
			for (var t = target.GetType(); t != null && t.Assembly != Engine; t = t.BaseType) {
				foreach (var f in t.GetFields(Fields)) {
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || f.GetValue(target) != null) continue;
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)) continue;
					var ft = f.FieldType;
					if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType) f.SetValue(target, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && depth < 7) {
						var value = Create(ft);
						FillSerialized(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		/// <summary>
		/// Unity does not serialize an array or List whose elements are themselves arrays or Lists,
		/// so on Instantiate such a field keeps the clone's own initial value; this check recurses,
		/// so jagged arrays and nested Lists pass here and get copied.
		/// </summary>
		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == Engine && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>
		/// The copy is built from the value's runtime type, so a derived instance in a
		/// [Serializable] field keeps its type and extra fields; Unity's serializer, without
		/// [SerializeReference], stores such a field by its declared type, so its clone holds a
		/// base-type instance.
		/// </summary>
		static object Copy(object value, Dictionary<Object, Object> map, int depth) {
			if (value == null) return null;
			var type = value.GetType();
			if (value is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 10 || type.IsValueType && type.Assembly == Engine) return value;
			if (value is Array a) {
				var copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(Copy(item, map, depth + 1));
				return list;
			}
			if (type.Assembly != Engine && !type.IsDefined(typeof(SerializableAttribute), false)) return type.IsValueType ? value : null;
			var result = type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : Create(type);
			CopyFields(value, result, map, depth + 1);
			return result;
		}
	}
}
