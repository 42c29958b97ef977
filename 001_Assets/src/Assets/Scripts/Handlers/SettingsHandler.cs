/*
 * Persistent singleton that keeps integer settings in a cache backed by player prefs, with typed
 * static properties over them. Reads go through getSetting, which loads the stored value or a
 * default on first access. Writes go through setSetting, which updates the cache and saves. Some
 * setters also push the value to the screen, frame rate, global volume, text or save systems.
 * Fractional values are stored as whole percentages, so 0.5 becomes 50. Every static property goes
 * through instance, so the handler must have run Awake first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GaldeRex.Save;
using Localisation;
using Save;

using Visual;

public class SettingsHandler : MonoBehaviour
{
	public static SettingsHandler instance { get; private set; }
	/// <summary>
	/// Keeps the first instance across scene loads and destroys later duplicates. Only the kept
	/// instance applies the stored display settings at start.
	/// </summary>
	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			instance = this;

			applicationStartSetup();
		}
	}

	#region Properties

	public static Vector2Int screen_resolution
	{
		// The resolution is stored as two separate ints and rebuilt here on each read.
		get { return new Vector2Int(instance.getSetting(Settings.SCREEN_RESOLUTION_X), instance.getSetting(Settings.SCREEN_RESOLUTION_Y)); }
		set
		{
			// An unchanged value returns early, which skips both the save and the resolution
			// change.
			if (value == screen_resolution) { return; }
			
			instance.setSetting(Settings.SCREEN_RESOLUTION_X, value.x);
			instance.setSetting(Settings.SCREEN_RESOLUTION_Y, value.y);
			
			instance.setScreenResolution(value);
		}
	}
	public static int screen_mode
	{
		get { return instance.getSetting(Settings.SCREEN_MODE); }
		set
		{
			if (value == screen_mode) { return; }
			
			instance.setScreenMode(value);
			instance.setSetting(Settings.SCREEN_MODE, value);
		}
	}
	/// <summary>
	/// These bounds are for callers; fps_target itself does not clamp to them.
	/// </summary>
	public static int min_fps { get { return 30; } }
	public static int max_fps { get { return 240; } }
	public static int fps_target
	{
		// A value of -1 selects vsync instead of a fixed target; see setFPSTarget.
		get { return instance.getSetting(Settings.FPS_TARGET); }
		set
		{
			if (value == fps_target) { return; }

			instance.setSetting(Settings.FPS_TARGET, value);
			instance.setFPSTarget(value);
		}
	}
	/// <returns> Returns the film grain strength as a value between 0 and 1. </returns>
	public static float film_grain
	{
		get { return instance.getSettingAsPercentage(Settings.FILM_GRAIN); }
		set
		{
			// This compares against the stored, rounded value, so 0.801 differs from 0.80. It
			// still reapplies the effect and then stores 80 again.
			if (value == film_grain) { return; }

			GlobalVolumeHandler.instance.setFilmGrain(value);
			instance.setSettingAsPercentage(Settings.FILM_GRAIN, value);
		}
	}
	/// <returns> Returns the Chromatic Aberation as a value between 0 and 1. </returns>
	public static float chromatic_aberation
	{
		get { return instance.getSettingAsPercentage(Settings.CHROMATIC_ABERATION); }
		set
		{
			if (value == chromatic_aberation) { return; }

			GlobalVolumeHandler.instance.setChromaticAberation(value);
			instance.setSettingAsPercentage(Settings.CHROMATIC_ABERATION, value);
		}
	}
	public static int font_size
	{
		get { return instance.getSetting(Settings.FONT_SIZE); }
		set
		{
			// There is no equality check, so every assignment reapplies the font size and saves
			// it.
			TextSettingsHandler.instance.setFontSize(value);
			instance.setSetting(Settings.FONT_SIZE, value);
		}
	}

	/// <returns> Value between 0 and 1 </returns>
	public static float master_volume
	{
		// Stored as a whole percent, so 70 reads as 0.7.
		get { return instance.getSetting(Settings.MASTER_VOLUME) / 100f; }
		set
		{
			// FloorToInt truncates, unlike the rounding in setSettingAsPercentage, so 0.699 stores
			// 69. Volume setters only store the value.
			instance.setSetting(Settings.MASTER_VOLUME, Mathf.FloorToInt(value * 100));
		}
	}
	/// <returns> Value between 0 and 1 </returns>
	public static float music_volume
	{
		get { return instance.getSetting(Settings.MUSIC_VOLUME) / 100f; }
		set
		{
			instance.setSetting(Settings.MUSIC_VOLUME, Mathf.FloorToInt(value * 100));
		}
	}
	/// <returns> Value between 0 and 1 </returns>
	public static float atmo_volume
	{
		get { return instance.getSetting(Settings.ATMO_VOLUME) / 100f; }
		set
		{
			instance.setSetting(Settings.ATMO_VOLUME, Mathf.FloorToInt(value * 100));
		}
	}
	/// <returns> Value between 0 and 1 </returns>
	public static float sfx_volume
	{
		get { return instance.getSetting(Settings.SFX_VOLUME) / 100f; }
		set
		{
			instance.setSetting(Settings.SFX_VOLUME, Mathf.FloorToInt(value * 100));
		}
	}
	public static LocalisationHelper.LanguageSettings language
	{
		// Stored as the enum's int value; the default is -1.
		get { return (LocalisationHelper.LanguageSettings)instance.getSetting(Settings.LANGUAGE); }
		set
		{
			instance.setSetting(Settings.LANGUAGE, (int)value);
		}
	}

	public static bool display_tooltips
	{
		// Booleans are stored as 1 or 0, and any stored value other than 1 reads as false.
		get { return instance.getSetting(Settings.SHOW_TOOLTIPS) == 1; }
		set
		{
			instance.setSetting(Settings.SHOW_TOOLTIPS, value ? 1 : 0);
		}
	}
	public static bool reveal_all_clears_drawings
	{
		get { return instance.getSetting(Settings.CLEAR_DRAWINGS_ON_REVEAL_ALL) == 1; }
		set
		{
			instance.setSetting(Settings.CLEAR_DRAWINGS_ON_REVEAL_ALL, value ? 1 : 0);
		}
	}

	public static bool show_truth_symbols
	{
		get { return instance.getSetting(Settings.SHOW_TRUTH_SYMBOLS) == 1; }
		set
		{
			instance.setSetting(Settings.SHOW_TRUTH_SYMBOLS, value ? 1 : 0);
		}
	}
	public static bool show_pin_symbols
	{
		get { return instance.getSetting(Settings.SHOW_PIN_SYMBOLS) == 1; }
		set
		{
			instance.setSetting(Settings.SHOW_PIN_SYMBOLS, value ? 1 : 0);
		}
	}

	public static CasinoBulb.Settings casino_lights
	{
		get { return (CasinoBulb.Settings)instance.getSetting(Settings.CASINO_LIGHTS); }
		set
		{
			if (value == casino_lights) { return; }

			instance.setSetting(Settings.CASINO_LIGHTS, (int)value);
		}
	}

	public static int docks_boat_lever
	{
		get { return instance.getSetting(Settings.DOCKS_BOAT_LEVER); }
		set
		{
			if (value == docks_boat_lever) { return; }

			instance.setSetting(Settings.DOCKS_BOAT_LEVER, value);
		}
	}

	public static bool allow_test_roles
	{
		get { return instance.getSetting(Settings.TEST_ROLES) == 1; }
		set { instance.setSetting(Settings.TEST_ROLES, value ? 1 : 0); }
	}
	public static bool allow_test_quirks
	{
		get { return instance.getSetting(Settings.TEST_QUIRKS) == 1; }
		set { instance.setSetting(Settings.TEST_QUIRKS, value ? 1 : 0); }
	}


	public static int save_number
	{
		get { return instance.getSetting(Settings.SAVE_NUMBER); }
		set
		{
			if(value == save_number) { return; }

			// The setting is only updated to the requested number if the save handler accepts the
			// switch. Otherwise it is set to the handler's current file number, so the two stay in
			// step.
			if (SaveHandler.instance.trySwitchSaveFileNumber(value))
			{
				instance.setSetting(Settings.SAVE_NUMBER, value);
			}
			else
			{
				instance.setSetting(Settings.SAVE_NUMBER, SaveHandler.instance.save_file_number);
			}
		}
	}

	#endregion Properties

	/// <summary>
	/// Mode must come first, because setScreenResolution passes the current Screen.fullScreenMode
	/// and the fullscreen modes reset the size to the monitor's. The stored resolution then
	/// overrides that.
	/// </summary>
	public void applicationStartSetup()
	{
		setScreenMode(screen_mode);
		setScreenResolution(screen_resolution);
		setFPSTarget(fps_target);
	}



	#region Setting and Loading

	/// <summary>
	/// The numbers group settings by hundreds and serve as cache keys. Persistence uses the strings
	/// from getPlayerPrefName, not these numbers.
	/// </summary>
	public enum Settings
	{
		SCREEN_RESOLUTION_X = 1,
		SCREEN_RESOLUTION_Y = 2,
		SCREEN_MODE			= 3,

		FILM_GRAIN			= 4,
		CHROMATIC_ABERATION = 5,
		FONT_SIZE			= 6,

		FPS_TARGET = 7,



		MASTER_VOLUME	= 101,
		MUSIC_VOLUME	= 102,
		ATMO_VOLUME		= 103,
		SFX_VOLUME		= 104,

		SHOW_TOOLTIPS					= 201,
		CLEAR_DRAWINGS_ON_REVEAL_ALL	= 202,
		SHOW_PIN_SYMBOLS				= 203,
		SHOW_TRUTH_SYMBOLS				= 204,
		CASINO_LIGHTS					= 205,
		DOCKS_BOAT_LEVER				= 206,

		TEST_ROLES					= 299,
		TEST_QUIRKS					= 298,

		LANGUAGE					= 301,

		SAVE_NUMBER					= 901
	}

	/// <summary>
	/// Filled lazily: each setting is loaded from prefs, or defaulted, the first time getSetting or
	/// setSetting touches it.
	/// </summary>
	private Dictionary<Settings, int> settings = new Dictionary<Settings, int>();
	/// <summary>
	/// With _save false only the cache changes, and the stored pref keeps its earlier value for the
	/// next launch.
	/// </summary>
	public void setSetting(Settings _setting, int _value, bool _save = true)
	{
		settings[_setting] = _value;

		if (_save)
		{
			PlayerPrefsHandler.savePlayerPref(getPlayerPrefName(_setting), _value, _save);
		}
	}
	public int getSetting(Settings _setting)
	{
		if (!settings.ContainsKey(_setting))
		{
			// The loaded or default value is cached without being saved, so defaults reach prefs
			// only after an explicit set.
			settings[_setting] = loadOrGetDefault(_setting);
		}

		return settings[_setting];
	}

	public void setSettingAsPercentage(Settings _setting, float _value, bool _save = true)
	{
		// Rounds to the nearest whole percent, so 0.456 stores 46.
		setSetting(_setting, Mathf.RoundToInt(_value * 100), _save);
	}
	public float getSettingAsPercentage(Settings _setting)
	{
		return (float)getSetting(_setting) * 0.01f;
	}


	private void setScreenMode(int _screen_mode)
	{
		// Mode numbers are this switch's own: 0 is exclusive, 1 borderless and 2 windowed. The
		// default, (int)FullScreenMode.ExclusiveFullScreen, is 0 and lands on case 0.
		switch (_screen_mode)
		{
			case 0: //Exclusive Fullscreen
				Screen.fullScreen = true;
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
				Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;

				// Only exclusive fullscreen turns runInBackground off, so the game stops updating
				// when it loses focus.
				Application.runInBackground = false;
				break;

			case 1: //Borderless Window
				Screen.fullScreen = true;
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
				Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

				Application.runInBackground = true;
				break;

			case 2: //Windowed
				Screen.fullScreen = false;
				Screen.fullScreenMode = FullScreenMode.Windowed;

				Application.runInBackground = true;
				break;

			// An unknown mode leaves the screen untouched; the screen_mode setter still stores it
			// afterwards.
			default:
				Debug.LogError($"Could not find screen mode {_screen_mode} in SettingsHandler.setScreenMode()");
				break;
		}
	}
	private void setScreenResolution(Vector2Int _res)
	{
		Screen.SetResolution(_res.x, _res.y, Screen.fullScreenMode);
	}
	private void setFPSTarget(int _fps)
	{
		// -1 syncs to every refresh and leaves targetFrameRate as it was. Other values turn vsync
		// off, because Unity ignores targetFrameRate while vSyncCount is above zero.
		if (_fps == -1)
		{
			QualitySettings.vSyncCount = 1;
		}
		else
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = _fps;
		}
	}


	public List<Vector2Int> getPossibleScreenRes()
	{
		List<Vector2Int> res = new List<Vector2Int>();

		foreach (var item in Screen.resolutions)
		{
			res.Add(new Vector2Int(item.width, item.height));
		}

		// Screen.resolutions can list one size at several refresh rates; Distinct drops the
		// repeats and keeps first-seen order.
		return res.ToList().Distinct().ToList();
	}



	/// <returns> Returns the specified setting as its player pref, either as a stored value, or as the default if it has no stored value. </returns>
	private static int loadOrGetDefault(Settings _setting)
	{
		return PlayerPrefsHandler.getPlayerPrefsInt(getPlayerPrefName(_setting), getDefault(_setting));
	}

    private static string getPlayerPrefName(Settings _setting)
	{
		// Stored prefs are found by these exact strings, so renaming one loses saved values. Every
		// enum member has a case, and a new member without one throws on its first load or save.
		switch (_setting)
		{
			case Settings.SCREEN_MODE:					return "Gr_Mode";
			case Settings.SCREEN_RESOLUTION_X:			return "Gr_Res_x";
			case Settings.SCREEN_RESOLUTION_Y:			return "Gr_Res_y";
			case Settings.FILM_GRAIN:					return "Gr_FilmGrain";
			case Settings.CHROMATIC_ABERATION:			return "Gr_ChromaticAberation";
			case Settings.FONT_SIZE:					return "Gr_FontSize";
			case Settings.FPS_TARGET:					return "Gr_FPS";
			case Settings.MASTER_VOLUME:				return "A_Master";
			case Settings.MUSIC_VOLUME:					return "A_Music";
			case Settings.ATMO_VOLUME:					return "A_Atmo";
			case Settings.SFX_VOLUME:					return "A_Sfx";
			case Settings.SHOW_TOOLTIPS:				return "GD_ShowTooltips";
			case Settings.CLEAR_DRAWINGS_ON_REVEAL_ALL: return "GD_ClearRevealAll";
			case Settings.SHOW_TRUTH_SYMBOLS:			return "GD_ShowTruthSymbols";
			case Settings.SHOW_PIN_SYMBOLS:				return "GD_ShowPinSymbols";
			case Settings.CASINO_LIGHTS:				return "GD_CasinoLights";
			case Settings.DOCKS_BOAT_LEVER:				return "GD_DocksLever";
			case Settings.TEST_ROLES:					return "GD_TestRoles";
			case Settings.TEST_QUIRKS:					return "GD_TestQuirks";
			case Settings.LANGUAGE:						return "GD_Language";
			case Settings.SAVE_NUMBER:					return "SAVE_nb";
			default:
				throw new ArgumentException($"No name set for settings {_setting}! in SettingHandler.getPlayerPrefName()");
		}
    }
	/// <returns> Returns the default value of the setting. </returns>
	public static int getDefault(Settings _setting)
    {
		switch (_setting)
		{
			case Settings.SCREEN_MODE:					return (int)FullScreenMode.ExclusiveFullScreen;
			// Resolution defaults read the monitor at call time, so they follow the current
			// display until a value is saved.
			case Settings.SCREEN_RESOLUTION_X:			return Screen.currentResolution.width;
			case Settings.SCREEN_RESOLUTION_Y:			return Screen.currentResolution.height;
			case Settings.FILM_GRAIN:					return 0;
			// Stored as a percent, so this reads as 0.8 through getSettingAsPercentage.
			case Settings.CHROMATIC_ABERATION:			return 80;
			case Settings.FONT_SIZE:					return TextSettingsHandler.default_size_setting;
			case Settings.FPS_TARGET:					return -1;
			case Settings.MASTER_VOLUME:				return 70;
			case Settings.MUSIC_VOLUME:					return 90;
			case Settings.ATMO_VOLUME:					return 90;
			case Settings.SFX_VOLUME:					return 90;
			case Settings.SHOW_TOOLTIPS:				return 1;
			case Settings.CLEAR_DRAWINGS_ON_REVEAL_ALL:	return 0;
			case Settings.SHOW_PIN_SYMBOLS:				return 0;
			case Settings.SHOW_TRUTH_SYMBOLS:			return 1;
			case Settings.CASINO_LIGHTS:				return 0;
			case Settings.DOCKS_BOAT_LEVER:				return 0;
			case Settings.TEST_ROLES:					return 0;
			case Settings.TEST_QUIRKS:					return 0;
			case Settings.LANGUAGE:						return -1;
			case Settings.SAVE_NUMBER:					return 0;
			default:
				throw new ArgumentException($"No default set for settings {_setting}! in SettingHandler.getDefault()");
		}
    }
	public static void setDefault(Settings _settings)
    {
		// Resets and saves only the stored value. It bypasses the properties, so screen, frame
		// rate and effect changes are not reapplied.
		instance.setSetting(_settings, getDefault(_settings));
    }
	#endregion
}
