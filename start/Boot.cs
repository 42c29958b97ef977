using System;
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
	}
}
