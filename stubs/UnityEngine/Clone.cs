// Part of the plain stand-in for the Unity engine: Instantiate's copy of objects, hierarchies and component fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly object Keep = new object();

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceGo = original as GameObject;
			if ((object)sourceGo == null && original is Component)
			{
				sourceGo = ((Component)original).m_GameObject;
			}
			if ((object)sourceGo == null)
			{
				// Unlike Unity's Instantiate, which builds the copy from serialized data, a plain
				// asset here is copied with MemberwiseClone. Its reference fields therefore point
				// to the same objects as the original's.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_InstanceID = new Object().m_InstanceID;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			bool wasCreatingAsset = GameObject.creatingAsset;
			GameObject.creatingAsset = false;
			GameObject root;
			try
			{
				root = CopyTree(sourceGo, null, map, pairs);
			}
			finally
			{
				GameObject.creatingAsset = wasCreatingAsset;
			}
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			}
			root.name = sourceGo.name + "(Clone)";
			if ((object)parent != null)
			{
				root.m_Transform.SetParent(parent, worldPositionStays && !position.HasValue);
			}
			if (position.HasValue)
			{
				root.m_Transform.position = position.Value;
			}
			if (rotation.HasValue)
			{
				root.m_Transform.rotation = rotation.Value;
			}
			root.m_Active = sourceGo.m_Active;
			EngineLoop.RefreshHierarchy(root.m_Transform);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parentCopy, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = source.m_Transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			go.m_Active = (object)parentCopy == null ? false : source.m_Active;
			go.tag = source.tag;
			go.m_Placeholder = source.m_Placeholder;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			Transform t = go.m_Transform;
			if ((object)parentCopy != null)
			{
				t.m_Parent = parentCopy;
				parentCopy.m_Children.Add(t);
			}
			t.CopyFrom(source.m_Transform);
			map[source] = go;
			map[source.m_Transform] = t;
			foreach (Component c in source.m_Components.ToArray())
			{
				if (!Object.IsAlive(c) || c is Transform)
				{
					continue;
				}
				Component copy = go.CreateComponent(c.GetType());
				Behaviour b = copy as Behaviour;
				if ((object)b != null)
				{
					b.m_Enabled = ((Behaviour)c).m_Enabled;
				}
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Component copy in go.m_Components.ToArray())
			{
				EngineLoop.ComponentAdded(copy);
			}
			foreach (Transform child in source.m_Transform.m_Children.ToArray())
			{
				if (Object.IsAlive(child))
				{
					CopyTree(child.m_GameObject, t, map, pairs);
				}
			}
			return go;
		}

		static bool IsEngineCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
		}

		static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(object) && !IsEngineCore(t); t = t.BaseType)
			{
				// Every instance field of each script class above the engine base types is copied
				// here, private fields without SerializeField included. Unity's Instantiate copies
				// only serialized fields and leaves the others at their initial values.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && f.FieldType.IsValueType == false && !f.FieldType.IsArray)
					{
						continue;
					}
					object value = CopyValue(f.GetValue(source), map);
					if (value != Keep)
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Type)
			{
				return value;
			}
			Object uo = value as Object;
			if ((object)uo != null)
			{
				object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : value;
			}
			object done;
			if (map.TryGetValue(value, out done))
			{
				return done;
			}
			if (value is Delegate)
			{
				return Keep;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (!type.GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						object v = CopyValue(array.GetValue(i), map);
						copy.SetValue(v == Keep ? null : v, i);
					}
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object item in (IList)value)
				{
					object v = CopyValue(item, map);
					list.Add(v == Keep ? null : v);
				}
				return list;
			}
			if (type.Assembly == typeof(Object).Assembly || !type.IsSerializable || type.Assembly == typeof(object).Assembly)
			{
				return Keep;
			}
			object clone = RuntimeHelpers.GetUninitializedObject(type);
			map[value] = clone;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = CopyValue(f.GetValue(value), map);
					f.SetValue(clone, v == Keep ? f.GetValue(value) : v);
				}
			}
			return clone;
		}
	}
}
