using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	/// <summary>
	/// What Unity does with a scene file: when the game moves to a scene, its objects are made (the game's own scene
	/// classes at its top, and what their serialized fields reference), each with what Data/ says it holds or blank;
	/// every object exists before any wakes, then they wake together and the next frame starts them. Prefabs are
	/// assets: made once, kept asleep, copied by the game's Instantiate.
	/// </summary>
	public static class Scenes
	{
		/// <summary>The game's scene classes at the top of each scene, in the order they wake.</summary>
		static readonly Dictionary<string, Type[]> s_content = new Dictionary<string, Type[]>
		{
			[GameHandler.game_scene] = new[] { typeof(CaseHandler) },
			[GameHandler.transition_scene] = new[] { typeof(TransitionScene.TransitionSceneHandler) },
			[GameHandler.level_editor_scene] = new[] { typeof(LevelEditor.LESetUpMenu) },
			// the map's own menu stands first: the map's polaroids refer to it, not to the main menu
			[GameHandler.main_menu_scene] = new[] { typeof(MenuBase), typeof(MainMenu.MainMenu), typeof(MainMenu.AlternativeModesMenu), typeof(MapManager), typeof(StatsMenu) },
			[GameHandler.intro_cutscene] = new[] { typeof(IntroCutsceneManager) },
			[GameHandler.lead_selection_scene] = new[] { typeof(LeadSelection.LeadSelectionManager) },
			[GameHandler.events_scene] = new[] { typeof(LeadEventManager) },
			[GameHandler.lead_stasis_scene] = new[] { typeof(LeadStasisManager) },
			[GameHandler.summary_scene] = new[] { typeof(Summary.SummarySceneManager) },
			[GameHandler.lineup_scene] = new[] { typeof(Lineup.LineupController) },
			[GameHandler.credits_scene] = new[] { typeof(Credits.CreditsManager) },
		};

		/// <summary>How deep an object's own parts are made; past that they stay empty.</summary>
		const int MAX_DEPTH = 8;

		static GameObject s_prefabs;
		static readonly Dictionary<Type, Component> s_prefab_assets = new Dictionary<Type, Component>();

		/// <summary>A scene or a prefab being made: the objects that its references may point at, and where its scene classes stand.</summary>
		sealed class Making
		{
			public readonly List<Component> scope = new List<Component>();
			/// <summary>The prefab's root, or null for a scene (its scene classes stand at the top, asleep until it wakes).</summary>
			public readonly Transform top;
			public readonly List<GameObject> asleep = new List<GameObject>();
			public Making(Transform _top) { top = _top; }

			/// <summary>A new object with the component: a part under its owner, or a scene class at the top.</summary>
			public Component place(Type _type, Transform _owner)
			{
				var go = new GameObject(_type.Name, typeof(RectTransform));
				if (_owner != null || top != null) go.transform.SetParent(_owner ?? top, false);
				else { go.SetActive(false); asleep.Add(go); }
				var component = add(go, _type, this);
				scope.Add(component);
				return component;
			}
		}

		/// <summary>From now on a scene that the game loads holds its objects.</summary>
		public static void hook() => SceneManager.sceneContent = _scene =>
		{
			if (s_content.TryGetValue(_scene, out var roots)) make(roots);
		};

		/// <summary>Objects at the top of a scene, made asleep with all they reference, then woken in order.</summary>
		public static List<Component> make(params Type[] _types)
		{
			var making = new Making(null);
			var roots = _types.Select(_t => making.place(_t, null)).ToList();
			foreach (var root in roots) fill(root, making, 0);
			foreach (var go in making.asleep) go.SetActive(true);
			return roots;
		}

		/// <summary>
		/// Frames for as long as the game's animations and loads take, up to some seconds of game time (a scene's
		/// looping animations never end, so the frames stop there).
		/// </summary>
		public static void settle(float _seconds = 5f) => Engine.runUntilIdle((int)(_seconds * 60));

		/// <summary>The object of a type that the scene holds (the first, if several); null if none.</summary>
		public static T find<T>() where T : Component => (T)find(typeof(T));
		public static Component find(Type _type) => UnityEngine.Object.FindObjectsOfType<Component>(true).FirstOrDefault(_c => _type.IsInstanceOfType(_c) && !isPrefab(_c));

		static bool isPrefab(Component _component) => s_prefabs != null && _component.transform.IsChildOf(s_prefabs.transform);

		/// <summary>The prefab asset of a component type: made once, with its own parts, and kept asleep.</summary>
		public static Component prefab(Type _type)
		{
			if (s_prefab_assets.TryGetValue(_type, out var asset)) return asset;
			if (s_prefabs == null)
			{
				s_prefabs = new GameObject("Prefabs");
				s_prefabs.SetActive(false);
				UnityEngine.Object.DontDestroyOnLoad(s_prefabs);
			}
			var go = new GameObject(_type.Name, typeof(RectTransform));
			go.transform.SetParent(s_prefabs.transform, false);
			var making = new Making(go.transform);
			asset = add(go, _type, making);
			making.scope.Add(asset);
			s_prefab_assets[_type] = asset;
			fill(asset, making, 0);
			return asset;
		}

		/// <summary>
		/// A component's serialized fields as the scene holds them: what Data/ says, else the scene's object that the field
		/// stands for (one scene class that several refer to, made at the scene's top if it isn't there yet), else a part of
		/// its own made as a blank child; a prefab field holds the prefab asset; a ScriptableObject, the asset of Data/ or a
		/// blank one; art that the game draws on, a blank placeholder.
		/// </summary>
		static void fill(Component _component, Making _making, int _depth)
		{
			var named = Boot.data.applyTo(_component);
			DataLoader.createSerializedDefaults(_component);
			for (var t = _component.GetType(); t != null; t = t.BaseType)
			{
				// of a stand-in's own fields, only a reference to an object of the scene (a canvas's camera)
				var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(_f => (_f.IsPublic || _f.IsDefined(typeof(SerializeField))) && !_f.IsNotSerialized && (t.Assembly != typeof(Component).Assembly || shared(_f.FieldType)))
					.OrderBy(_f => _f.MetadataToken).ToList();
				bool prefab_header = false;
				foreach (var f in fields)
				{
					var header = f.GetCustomAttribute<HeaderAttribute>();
					if (header != null) prefab_header = header.header.Contains("Prefab");
					// a list of parts that Data/ gives as so many blanks ([null, null]) or objects of their fields, or the parts
					// that a dictionary holds ({"keys": [..], "values": [null, ..]}): each a child
					foreach (var parts in partLists(f.GetValue(_component)))
						for (int i = 0; i < parts.Count; i++)
							if (parts[i] == null && (parts[i] = part(Boot.data.kindOfPart(_component, f.Name, i) ?? kindOf(parts.GetType().GetGenericArguments()[0]), _component, _making, _depth)) != null)
								Boot.data.applyToPart(_component, f.Name, i, (Component)parts[i]);
					// the parts that the serialized values of such lists hold in their own fields (a tab's button and its text): each a child
					foreach (var held in lists(f.GetValue(_component)).Where(_l => _l.GetType().GetGenericArguments()[0] is var t && t.IsClass && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)).SelectMany(_l => _l.Cast<object>()))
						foreach (var hf in held?.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? new FieldInfo[0])
							if (typeof(Component).IsAssignableFrom(hf.FieldType) && hf.GetValue(held) == null && kindOf(hf.FieldType) is Type held_kind)
								hf.SetValue(held, part(held_kind, _component, _making, _depth));
					// set by Data/, or left empty by it (null: a reference that the scene doesn't wire)
					if (f.GetValue(_component) as UnityEngine.Object != null || named.Contains(f.Name) && f.GetValue(_component) == null) continue;
					if (placeholder(f.FieldType) is UnityEngine.Object art)
						f.SetValue(_component, art);
					else if (f.FieldType == typeof(GameObject))
						f.SetValue(_component, child(_component, f.Name).gameObject);
					else if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType))
					{
						var asset = Boot.data.find(f.FieldType) ?? ScriptableObject.CreateInstance(f.FieldType);
						DataLoader.createSerializedDefaults(asset);
						f.SetValue(_component, asset);
					}
					else if (typeof(Component).IsAssignableFrom(f.FieldType) && kindOf(f.FieldType) is Type kind)
					{
						// under a Prefabs header the game's own classes are prefabs (a canvas group there is a part of the scene)
						if (f.Name.Contains("prefab") || prefab_header && kind.Assembly == typeof(CaseHandler).Assembly) f.SetValue(_component, prefab(kind));
						// two fields of one type are two parts of its own (two text boxes), not one object of the scene; a field of
						// a class that has kinds (a menu) is the scene's object of that very class, not another kind's
						else if (shared(kind) && fields.Count(_f => _f.FieldType == f.FieldType) == 1)
							f.SetValue(_component, _making.scope.FirstOrDefault(_c => (f.FieldType.IsAbstract ? kind.IsInstanceOfType(_c) : _c.GetType() == kind) && _c != _component)
								?? made(_making.place(kind, null), _making, _depth));
						else if (part(kind, _component, _making, _depth) is Component own)
						{
							f.SetValue(_component, own);
							// a part that Data/ writes as an object ("master_volume": {..}): its own fields
							Boot.data.applyToPart(_component, f.Name, -1, own);
						}
					}
				}
			}
		}

		/// <summary>A field's lists: the field's own, or those of the serialized value it holds (a dictionary's keys and values).</summary>
		static IEnumerable<IList> lists(object _value) =>
			(_value is IList || _value == null || _value is UnityEngine.Object || _value is string || !_value.GetType().IsClass ? new[] { _value }
				: _value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(_f => _f.GetValue(_value)))
			.OfType<IList>().Where(_l => _l.GetType().IsGenericType);

		/// <summary>A field's lists of components (a dictionary's values, if it holds one).</summary>
		static IEnumerable<IList> partLists(object _value) => lists(_value).Where(_l => typeof(Component).IsAssignableFrom(_l.GetType().GetGenericArguments()[0]));

		static Component part(Type _kind, Component _owner, Making _making, int _depth) =>
			_depth < MAX_DEPTH ? made(_making.place(_kind, _owner.transform), _making, _depth) : null;

		static Component made(Component _component, Making _making, int _depth)
		{
			fill(_component, _making, _depth + 1);
			return _component;
		}

		/// <summary>A component and those that its object holds beside it (Data/'s "components"), their fields filled.</summary>
		static Component add(GameObject _go, Type _type, Making _making)
		{
			foreach (var companion in Boot.data.companionsOf(_type))
				if (_go.GetComponent(companion) == null) fill(_go.AddComponent(companion), _making, MAX_DEPTH - 1);
			return _go.AddComponent(_type);
		}

		static Transform child(Component _parent, string _name)
		{
			var go = new GameObject(_name, typeof(RectTransform));
			go.transform.SetParent(_parent.transform, false);
			return go.transform;
		}

		/// <summary>Missing art that the game draws on or reads back: a blank placeholder.</summary>
		static UnityEngine.Object placeholder(Type _type) =>
			_type == typeof(RenderTexture) ? new RenderTexture(1, 1, 0) : _type == typeof(Material) ? new Material((Shader)null) : (UnityEngine.Object)null;

		/// <summary>The kind of component a field of that type holds: the type itself, or for an abstract one its first kind.</summary>
		static Type kindOf(Type _type) => !_type.IsAbstract ? _type
			: _type.Assembly.GetTypes().Concat(Assembly.Load("Game").GetTypes()).FirstOrDefault(_k => !_k.IsAbstract && _type.IsAssignableFrom(_k));

		/// <summary>A scene class (the game's own, not a UI part nor one that Data/ marks a part) or the scene's input, canvas or camera: one object that several refer to.</summary>
		static bool shared(Type _type) =>
			_type.Assembly == typeof(CaseHandler).Assembly && !typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(_type) && !Boot.data.isPart(_type)
			|| _type == typeof(UnityEngine.InputSystem.PlayerInput) || _type == typeof(Canvas) || _type == typeof(Camera);
	}
}
