/*
 * Runs the case-selection screen. setUp stores the player input and selection callback and starts
 * the rain ambience. setUpFromSave is a coroutine: after a 0.25 s wait it recreates one CaseOption
 * per saved build, places each at the matching entry of case_positions with a drop-in animation,
 * and staggers them 0.1 s apart. onSelectCase lets through only the first choice made outside a
 * scene transition, hands it on and loads GameScene. onCaseFinish links neighbouring cards for
 * left/right navigation, focuses the first card for gamepads and saves the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using UnityEngine;

using UnityEngine.UI;
using TMPro;

using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Serializable;
using GaldeRex.Generic;


using GaldeRex.UI;
using GaldeRex.Menus;
using UnityEngine.InputSystem;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;
using Visual;
using UnityEngine.EventSystems;



namespace CaseSelection
{
	public class CaseSelectionHandler : MonoBehaviour
	{
		[Header("Settings")]
		[SerializeField] int choices_number = 3;
		/// <summary>
		/// Added to each card's target position to get its start position, so with (0,100) a card
		/// starts 100 units above its slot and slides into place.
		/// </summary>
		[SerializeField] Vector2 case_drop = new Vector2(0,100);
		[SerializeField] RegionsSO regions_data;

		[Header("References")]
		[SerializeField] ControllerSupport.CaseSelectionRegionControllerSupport controller_support;
		[SerializeField] RectTransform option_parents;

		[Header("Prefabs")]
		[SerializeField] CaseOption option_prefab;

		/// <summary>
		/// Each entry holds a position and a Z rotation. Cards index into it by order, so there
		/// must be at least as many entries as cards.
		/// </summary>
		[SerializeField] List<STupple<Vector2, float>> case_positions;
		[SerializeField] STupple<Vector2, float> final_case_position;

		List<CaseOption> options = new List<CaseOption>();
		PlayerInput player_input;

		/// <summary>
		/// Built from the current lead's roles on first access and cached after that. Callers take
		/// a copy before changing it, so the cached value stays as built.
		/// </summary>
		CaseRatioBuilderData RatioData
		{
			get{
				if(!m_ratio_data.is_some)
				{ m_ratio_data = new CaseRatioBuilderData(GameHandler.State.current_lead.value.lead_roles,-1).maybe(); }

				return m_ratio_data.value;
			}
		}

		Maybe<CaseRatioBuilderData> m_ratio_data = new Maybe<CaseRatioBuilderData>();

		/// <summary>
		/// Latches after the first accepted selection, so later clicks do nothing.
		/// </summary>
		bool case_chosen = false;

		Action<CaseBuildData> on_case_selected;

		public void setUp(PlayerInput _player_input)
		{ setUp(_player_input, (_c)=>{}); }

		public void setUp(PlayerInput _player_input, Action<CaseBuildData> _on_case_selected)
		{
			player_input = _player_input;
			on_case_selected = _on_case_selected;

			Audio.AudioHandler.Atmo.stopAllAtmoAndStart(Audio.Atmo.RAIN_WINDOW,1);
		}

		public void onControlSchemeChange(PlayerInput _input)
		{
			// Does nothing if a gamepad is already in use, if there are no cards, or if the event
			// system is in the middle of a selection.
			if(GameHandler.instance.using_gamepad
				|| options.Count == 0
				|| EventSystem.current.alreadySelecting)
			{ return; }

			if(_input.isUsingGamepad())
			{ options[0].getSelectable().Select(); }
		}

		public IEnumerator setUpFromSave(List<CaseBuildData> _case_builds, Action<CaseBuildData> _case_selected)
		{
			// Replaces the list, so cards from an earlier setup are no longer navigated or
			// updated.
			options = new List<CaseOption>();

			yield return CoroutineLibrary.wait(0.25f);

			for (int i = 0; i < _case_builds.Count; i++) 
			{
				spawnCaseAnimation(createCaseOptionFromSave(_case_builds[i], i, _case_selected), case_positions[i]);

				yield return CoroutineLibrary.wait(0.1f);
			}
		}

		public void updateBuiltCases(Func<Case, Case> _case_update)
		{
			options.ForEach((_opt)=>
			{
				_opt.updateBuiltCase(_case_update);
			});
		}

		IEnumerator setUp(float _progress0100, List<Roles> _available, Action<CaseBuildData> _case_selected)
		{
			options = new List<CaseOption>();

			if(_progress0100 < 100)
			{ return setUpCases(_case_selected, _progress0100); }

			else
			{ 
				// At 100 progress, if the available roles contain no traitor, one random traitor
				// role is added to the caller's list.
				if(_available.Exists((_r)=>RoleHelper.isTraitor(_r)) == false)
				{ _available.Add(RoleHelper.getTraitorRoleList(false).getRandomElementFromList(RandomExtensions.freshRandom())); }

				return setUpFinalCase(_case_selected); 
			}
		}

		IEnumerator setUpCases(Action<CaseBuildData> _case_selected, float _progress0100)
		{
			yield return CoroutineLibrary.wait(0.25f);
		}

		IEnumerator setUpFinalCase(Action<CaseBuildData> _case_selected)
		{
			var _region_data = regions_data[GameHandler.State.current_region];

			yield return CoroutineLibrary.wait(0.25f);

			var _rng = RandomExtensions.freshRandom();
		}

		void spawnCaseAnimation(CaseOption _option, STupple<Vector2, float> _target_pos)
		{
			_option.transform.localPosition = _target_pos.Item1 + case_drop;

			// All four tweens run at the same time over 0.5 s; position, scale and rotation use
			// ease-in, and the fade uses ease-in-out.
			CoroutineLibrary.start<CaseSelectionHandler>(CoroutineLibrary.moveTransform(_option.transform, _target_pos.Item1, 0.5f, CoroutineExtensions.easeInFunc), this);
			CoroutineLibrary.start<CaseSelectionHandler>(CoroutineLibrary.scaleTransform(_option.transform, 1f, 0.5f, CoroutineExtensions.easeInFunc), this);
			CoroutineLibrary.start<CaseSelectionHandler>(CoroutineLibrary.rotateTransformSmart(_option.transform, _target_pos.Item2, 0.5f, CoroutineExtensions.easeInFunc), this);
			CoroutineLibrary.start<CaseSelectionHandler>(CoroutineLibrary.fade(_option.getGroup(), 1, 0.5f, CoroutineExtensions.easeInOutFunc), this);
		}

		(CaseBuildData, CaseOption) createCaseOption(CaseType _case_type, Maybe<Vector2Int> _board_size, int _index, System.Random _rng, Maybe<CaseQuirks> _new_quirk, 
			float _difficulty, Action<CaseBuildData> _case_selected, int _traitors = -1, bool _final_case = false)
		{
			// A value of -1 means no forced traitor count; otherwise the copy forces that many
			// traitors.
			CaseRatioBuilderData _ratio_data = _traitors == -1 ? RatioData.copy() : RatioData.copy().setForced(RoleClassifications.TRAITOR, _traitors);

			// Address count grows with difficulty: 0 gives 6 to 9, 0.5 gives 8 to 11, and 1 gives
			// 10 to 13.
			_ratio_data.address_size = new MinMaxInt(Mathf.RoundToInt(Mathf.Lerp(6,10,_difficulty)), Mathf.RoundToInt(Mathf.Lerp(9,13,_difficulty)));

			var _build_data = new CaseBuildData(_case_type, _board_size, new List<CaseQuirks>(), _new_quirk, _ratio_data, _difficulty, _rng);

			var _option = Instantiate(option_prefab, option_parents);
			// The index is shifted by one because CaseOption reserves 0 for the final-case title,
			// so the first card reads "Case #1".
			_option.setUpCase(_index+1, _build_data, _case_selected);
			options.add(_option);

			return (_build_data, _option);
		}

		CaseOption createCaseOptionFromSave(CaseBuildData _data, int _index, Action<CaseBuildData> _case_selected)
		{
			var _option = Instantiate(option_prefab, option_parents);
			_option.setUpCase(_index+1, _data, _case_selected);
			options.add(_option);

			return _option;
		}

		void onSelectCase(CaseBuildData _case_data)
		{
			if(TransitionHandler.instance.is_transitioning || case_chosen)
			{ return; }

			case_chosen = true;

			on_case_selected.Invoke(_case_data);
			// The callback runs first, then the data is stored on GameHandler before the scene
			// change.
			GameHandler.instance.setCaseBuildData(_case_data);

			GameHandler.instance.moveToScene("GameScene", false);
		}

		void onCaseFinish()
		{
			controller_support.setBackupSelectable(options);

			for (int i = 0; i < options.Count; i++) 
			{
				// The first card has no left neighbour and the last has no right one; with three
				// cards, only the middle one links both ways.
				options[i].setUpSelectables(i==0 ? null : options[i-1].getSelectable(), i==options.Count-1 ? null : options[i+1].getSelectable());
			}

			// Focus goes to the first card only when a gamepad scheme is active or already
			// flagged; mouse users get no preselected card.
			if(player_input.currentControlScheme.equalToAny("Gamepad", "SwitchGamepad") || GameHandler.instance.using_gamepad)
			{ options[0].getSelectable().Select(); }

			GameHandler.instance.saveGame(true);
		}
	}
}
