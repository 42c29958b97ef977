using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The boot scene: its persistent objects, created as Unity loads a scene. Every object exists and holds what
	/// its serialized fields hold (from Data/) before any Awake runs; then they wake in the scene's order, and
	/// the first frame runs their Start.
	/// </summary>
	public static class Boot
	{
		public static DataLoader data { get; internal set; }
		static bool s_started;

		static readonly Type[] s_scene_order =
		{
			typeof(SettingsHandler), typeof(Save.SaveHandler), typeof(GameHandler), typeof(TransitionHandler),
			typeof(Audio.AudioHandler), typeof(Localisation.LocalisationHandler),
		};

		public static void start()
		{
			if (s_started) return;
			s_started = true;
			DataLoader.load();
			Scenes.hook();
			Scenes.make(s_scene_order);
			Engine.frame();
		}

		/// <summary>
		/// What a scene wires by hand: a reference to another object of the scene, or to a part of the object's own
		/// hierarchy (a text, an image, a canvas group), which is made here as a blank child.
		/// </summary>
		public static void fillReferences(object _target, List<Component> _in_scene)
		{
			var go = (_target as Component)?.gameObject;
			for (var t = _target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(_target) != null) continue;
					if (typeof(Component).IsAssignableFrom(f.FieldType))
					{
						var found = _in_scene.FirstOrDefault(c => f.FieldType.IsInstanceOfType(c));
						if (found == null && go != null)
						{
							var child = new GameObject(f.Name);
							child.transform.SetParent(go.transform, false);
							// a field of an abstract type (TMP_Text) holds one of its kinds in the scene (TextMeshProUGUI)
							var kind = f.FieldType.IsAbstract ? f.FieldType.Assembly.GetTypes().First(k => !k.IsAbstract && f.FieldType.IsAssignableFrom(k)) : f.FieldType;
							found = child.AddComponent(kind);
						}
						f.SetValue(_target, found);
					}
					else if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType))
						{
						var asset = data.find(f.FieldType) ?? ScriptableObject.CreateInstance(f.FieldType);
						DataLoader.createSerializedDefaults(asset);
						f.SetValue(_target, asset);
					}
				}
		}
	}
}
