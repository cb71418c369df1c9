using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

// Unity's part: builds the objects that the game's code looks up by name, delivers mouse messages and plays frames.
public static class Game
{
	static Dictionary<string, Type> types;

	static Type TypeNamed(string name)
	{
		if (types == null)
		{
			types = new Dictionary<string, Type>();
			foreach (var t in typeof(R).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()))
				if (t.IsPublic && typeof(Component).IsAssignableFrom(t)) types[t.Name] = t;
		}
		return types[name];
	}

	/// <summary>Builds nodes under root: one "path: Type Type" a line; missing parents are made on the way.</summary>
	public static Transform Build(Transform root, string spec)
	{
		foreach (var raw in spec.Split('\n'))
		{
			var line = raw.Trim();
			if (line.Length == 0) continue;
			var parts = line.Split(':');
			var node = Node(root, parts[0].Trim());
			if (parts.Length > 1)
				foreach (var type in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var c = node.gameObject.AddComponent(TypeNamed(type));
					var audio = c as AudioSource;
					if (audio != null) audio.clip = new AudioClip();
					var renderer = c as Renderer;
					if (renderer != null) renderer.sharedMaterial = new Material();
				}
		}
		return root;
	}

	public static Transform Node(Transform root, string path)
	{
		var t = root;
		foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			var next = t.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t;
	}

	public static GameObject Root(string name, string spec = "")
	{
		var parts = name.Split(':');
		var go = new GameObject(parts[0].Trim());
		Build(go.transform, spec);
		if (parts.Length > 1)
			foreach (var type in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				Wire(go.AddComponent(TypeNamed(type)));
		return go;
	}

	/// <summary>As the inspector would: each public field naming a child (a Transform, component or GameObject) gets it;
	/// an array or list of components gets the children of the child named like it.</summary>
	public static void Wire(Component c)
	{
		foreach (var f in c.GetType().GetFields())
		{
			var t = Descendant(c.transform, f.Name);
			if (t == null) continue;
			var element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : null;
			if (element != null && typeof(Component).IsAssignableFrom(element) && f.GetValue(c) == null)
			{
				var items = t.Cast<Transform>().Select(child => (object)child.GetComponent(element)).ToArray();
				var array = Array.CreateInstance(element, items.Length);
				Array.Copy(items, array, items.Length);
				f.SetValue(c, f.FieldType.IsArray ? array : Activator.CreateInstance(f.FieldType, array));
			}
			else if (f.GetValue(c) as UnityEngine.Object == null && (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject)))
				f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)t.gameObject : f.FieldType == typeof(Transform) ? t : t.GetComponent(f.FieldType));
		}
	}

	static Transform Descendant(Transform t, string name)
	{
		foreach (Transform c in t)
		{
			if (c.name == name) return c;
			var d = Descendant(c, name);
			if (d != null) return d;
		}
		return null;
	}

	/// <summary>A click as the player makes it: mouse down, a frame, mouse up. As in Unity, the messages reach the object's
	/// components only while it is active in the hierarchy with an enabled collider, 3D or 2D (up as a button only if it still is).</summary>
	public static void Click(Component c)
	{
		bool down = Hit(c);
		if (down) c.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		Engine.Frame();
		if (down) c.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		if (down && Hit(c)) c.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		Engine.Frame();
	}

	static bool Hit(Component c)
	{
		Behaviour collider = c.GetComponent<Collider>();
		if (collider == null) collider = c.GetComponent<Collider2D>();
		return c.gameObject.activeInHierarchy && collider != null && collider.enabled;
	}

	/// <summary>Plays frames for the given game time.</summary>
	public static void Run(float seconds, float dt = 1f / 60f)
	{
		for (float t = 0f; t < seconds - 1e-4f; t += dt) Engine.Frame(dt);
	}
}
