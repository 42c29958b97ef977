using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.InputSystem;
using FMODUnity;
using XNode;
using System.Linq;
using GaldeRex.Generic;
using Leads;
using AlternateModes;
using GaldeRex.Save;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
#if STEAM_BUILD
using Steamworks;
#endif

partial class GameHandler
{
	private void onNewScene(string _scene)
	{
        last_control_scheme = most_recent_control_scheme;

		if(_scene == main_menu_scene)
		{
			resetGameData();
			StatsData.resetPreviousRun();
			resetLevelEditorCase();

			previous_run_tier_up = false;

			is_credits_replay = false;

			quick_case = new Maybe<Regions>();

			SteamHandler.setStatusRichPresence(RichPresenceStatus.MAINMENU);

		}
		else if(_scene == game_scene)
		{
			State.run_stats.refreshTimer();
			is_credits_replay = false;
		}
		else if(_scene == events_scene)
		{
			State.run_stats.refreshTimer();
			is_credits_replay = false;
		}
		else if(_scene == lead_stasis_scene)
		{
			State.run_stats.refreshTimer();
			is_credits_replay = false;
		}
	}

	public static GameState State
	{
		get
		{
			if(instance.m_state.is_some)
			{
				return instance.m_state.value;
			}
			instance.m_state = Save.SaveHandler.instance.game_state;
			if(instance.m_state.is_some)
			{
				return instance.m_state.value;
			}
			instance.m_state = new GameState().maybe();
			return instance.m_state.value;
		}
	}
	
	public static Save.GameStatsData StatsData
	{
		get
		{
			return Save.SaveHandler.instance.stats_data;
		}
	}

	public static Save.GameMetaData MetaData
	{
		get
		{
			return Save.SaveHandler.instance.meta_data;
		}
	}

	public static GameTextHandler Text
	{
		get
		{
			return instance.m_text_handler;
		}
	}

	public static UniversalInputHandler UniversalInput
	{
		get
		{
			return instance.m_universal_input;
		}
	}

	public static Hover.TextLinksHandler Links
	{
		get
		{
			return instance.m_links_handler;
		}
	}

	public bool using_gamepad
	{
		get
		{
			return most_recent_control_scheme.equalToAny(gamepad_controls_name, switch_controls_name);
		}
	}

	private GaldeRex.Maybe.Maybe<GameState> m_state = new GaldeRex.Maybe.Maybe<GameState>();
	public Maybe<CaseBuildData> case_to_build { get; private set; } = new Maybe<CaseBuildData>();
	public Maybe<Regions> quick_case { get; private set; } = new Maybe<Regions>();

	public string most_recent_control_scheme { get; private set; }

	public Maybe<int> tutorial_case { get; private set; } = new Maybe<int>();

	public float previous_region_progress { get; set; }

	public bool previous_run_tier_up { get; private set; }

	public Maybe<List<Lead>> last_lead_info { get; private set; } = new Maybe<List<Lead>>();

	
	#region [MAIN GAME]

	#region [Main Menu]
	
	/// <summary>
	/// Continue a game from the save file
	/// </summary>
	/// <returns>
	/// Whether or not the game successfully loaded the save
	/// </returns>
	public bool continueGame()
	{
		if(Save.SaveHandler.instance.startGame(true))
		{
			m_state = Save.SaveHandler.instance.game_state;
			
			// Playing via Steamworks API intent
			if(State.current_lead.is_some)
			{
				SteamHandler.setStatusRichPresence(SteamHelper.fromRegion(StaticHelper.fromType(State.current_lead.value.case_type)));
			}
			else if(State.current_region.equalToAny(Regions.DOCKS, Regions.OFFICE, Regions.CASINO, Regions.SYNDICATE))
			{
				SteamHandler.setStatusRichPresence(SteamHelper.fromRegion(State.current_region));
			}
			else
			{
				SteamHandler.setStatusRichPresence(RichPresenceStatus.GENERIC_CASE);
			}
			return true;
		}
		else 
		{
			Debug.LogError("Failed to continue game. Could not load game.");
			return false;
		}
	}

	/// <summary>
	/// Start a new game
	/// </summary>
	/// <param name="_region">Which region to start the new game with</param>
	public void startNewGame(Regions _region)
	{
		startNewGame(_region, new Maybe<CaseType>());
	}

	/// <summary>
	/// Start a new game in a tutorial
	/// </summary>
	/// <param name="_region">Which region to start the new game with</param>
	public void startNewGame(Regions _region, Maybe<CaseType> _tutorial)
	{
		Save.SaveHandler.instance.createSaverIfNotSome();
		m_state = new GameState(_region, _tutorial).maybe();

		SteamHandler.setStatusRichPresence(SteamHelper.fromRegion(_region));
	}

	#endregion

	#region [Lead Progression & Select]
	
	/// <summary>
	/// Start a new custom lead
	/// </summary>
	/// <param name="_lead">The lead to start</param>
	/// <param name="_progression_manager">The progression manager to use for the GameState</param>
	public void startCustomLead(Lead _lead, LeadProgressionManager _progression_manager)
	{
		Save.SaveHandler.instance.createSaverIfNotSome();
		m_state = new GameState(_lead, _progression_manager).maybe();

		SteamHandler.setStatusRichPresence(SteamHelper.fromRegion(StaticHelper.fromType(_lead.case_type)));

		if(_lead.clues.Count > 0)
		{
			moveToScene(events_scene);
			return;
		}
		moveToScene(lead_stasis_scene);
	}

	/// <summary>
	/// Start a new run within an alternate mode
	/// </summary>
	/// <param name="_mode">The alternate mode to use</param>
	/// <param name="_lead">The lead to start off with</param>
	/// <param name="_manager">The progression manager to use</param>
	public void startMode(AlternateModeData _mode, Lead _lead, GaldeRex.Maybe.Maybe<LeadProgressionManager> _manager)
	{
		Save.SaveHandler.instance.createSaverIfNotSome();
		m_state = new GameState(_mode, _lead, _manager).maybe();
		
		SteamHandler.setStatusRichPresence(SteamHelper.fromRegion(StaticHelper.fromType(_lead.case_type)));

		if(!_manager.is_some)
		{
			// This lead does NOT use the progression system
			moveToScene(game_scene);
			return;
		}
		if(_lead.clues.Count > 0)
		{
			// This lead does use the progression system and it is not supposed to be completed already
			moveToScene(events_scene);
			return;
		}
		// This lead does use the progression system and is supposed to be completed already
		moveToScene(lead_stasis_scene);
	}
	#endregion

	#region [Running a game]

	private void resetGameData()
	{
		m_state = new GaldeRex.Maybe.Maybe<GameState>();
	}
	
	public void runLost()
	{
		if(State.alternate_mode.is_some)
		{
			State.alternate_mode.value.onModeCompleted(State, false);
		}
		finishRun(false);
		Debug.Log("RUN LOST");
	}
	
	public void runLostExit()
	{
		resetGameData();
		moveToScene(summary_scene);
	}
	
	/// <summary>
	/// Abandon the run you are currently on and start a fresh one from scratch.
	/// </summary>
	/// <param name="_move_scene">Whether or not to bring the player to the main menu at the end of the reseting of the data.</param>
	public void abandonRun(bool _move_scene = true)
	{
		finishRun();
        if(_move_scene)
        {
			moveToScene(main_menu_scene);
        }
	}

	public void finishRunSuccess()
	{
		State.run_stats.run_won = true;
		if(State.alternate_mode.is_some)
		{
			State.alternate_mode.value.onModeCompleted(State, true);
		}
		if(State.current_lead.is_some)
		{
			StatsData.addPrimeSuspects(State.current_lead.value.prime_suspect_set.set_roles);
		}
		finishRun();
	}
	
	private void finishRun(bool _reset_game_data = true)
	{
		State.run_stats.stopTimer();
		State.endCurrentLead();
		var info = State.endRunGetLeads();
		if(info.Count > 0)
		{
			last_lead_info = GaldeRex.Maybe.MaybeExtensions.maybe<List<Lead>>(info);
		}
		if(State.run_stats.lead_stats.Count > 0)
		{
			StatsData.addRun(State.run_stats);
			previous_run_tier_up = Save.SaveHandler.instance.meta_data.onRunEnd(State.run_stats);
		}
		
		Save.SaveHandler.instance.saveGameStats();
        Save.SaveHandler.instance.saveMetaData();

		if(_reset_game_data)
		{
			resetGameData();
		}
		
		Save.SaveHandler.instance.deleteSave();
	}

	#endregion

	/// <summary>
	/// Tries to save the current game via the Save Manager
	/// </summary>
	/// <param name="_save_stats">Should the stats be saved as well?</param>
	/// <param name="_moving_to_scene">The name of the scene that is about to load (used for GameState suspending)</param>
	/// <returns>
	/// True if saved to a file
	/// </returns>
	public bool saveGame(bool _save_stats = false, string _moving_to_scene = "")
	{
		if(m_state.is_some && m_state.value.ignore_save)
		{
			return false;
		}
		bool saved = Save.SaveHandler.instance.save(State, _save_stats, _moving_to_scene);
		transition_handler.saveGameIcon(saved);
		return saved;
	}

	#region [OPTIONS & SETTINGS]

	/// <summary>
	/// Called whenever the player switches their input handler between keyboard and gamepad.
	/// </summary>
	public void setControlScheme(string _scheme, bool _immidiate_effect = false)
	{
		most_recent_control_scheme = _scheme;
        CursorController.instance.setHidden(using_gamepad, _immidiate_effect);
    }

    #endregion

    #endregion

    #region [LINKS]
    public const string gamepad_controls_name = "Gamepad";
    public const string switch_controls_name = "SwitchGamepad";

    public const string discord_url = "https://community.example/discord";
    public const string qq_url = "https://community.example/qq";
    #endregion

    public void setUniversalInputHandlerReference(UniversalInputHandler _ref)
	{
		m_universal_input = _ref;
	}

    public void setLinksHandlerReference(Hover.TextLinksHandler _links_handler)
	{
		m_links_handler = _links_handler;
	}

    public void setCaseBuildData(CaseBuildData _data)
    {
		case_to_build = _data.maybe();
    }

	public void resetCaseBuildData()
	{
		case_to_build = new Maybe<CaseBuildData>();
	}
	
	public void setLevelEditorCase(Case _editor_case, bool _move_to_game_scene = true)
    {
		level_editor_case = _editor_case.maybe();
		if(_move_to_game_scene)
        {
			moveToScene(game_scene);
        }
    }

	public void resetLevelEditorCase()
	{
		level_editor_case = new Maybe<Case>();
	}

	public Maybe<Case> level_editor_case { get; private set; } = new Maybe<Case>();

	public void setQuickCase(Regions _region)
    {
		quick_case = GaldeRex.Maybe.MaybeExtensions.maybe(_region);
    }

	public void resetQuickCase()
    {
		quick_case = new Maybe<Regions>();
    }

	public void setTutorialLevel(int _level)
	{
		tutorial_case = _level.maybe();
	}

}
