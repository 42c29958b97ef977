/*
 * Shows one selectable case card. setUpCase stores the build data and selection callback. It then
 * writes the title, a difficulty label with an optional region-progress suffix, and a reward line
 * chosen by the reward's concrete type, and finally builds the description. A description longer
 * than 10 characters is reused as it stands. A shorter one is generated from a pregame snapshot of
 * the built case and stored back on the build data together with the chosen icon role. Every
 * visible string goes through checkTranslation, which tries the localisation asset and otherwise
 * falls back to the English builder methods.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;


using GaldeRex.Serializable;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using GaldeRex.Menus;
using GaldeRex.UI;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.String;
using Visual;
using static GameHandler;

namespace CaseSelection
{
	public class CaseOption : MonoBehaviour, BraleRo.IAmLocalised
	{
		[SerializeField] RoleVisualDataSO role_visual_data;
		[SerializeField] CaseQuirksVisualDataSO quirks_visual_data;

		[Header("References")]
		[SerializeField] CaseQuirkExplanation quirk_explain;
		[SerializeField] RectTransform option_jiggle_parent;
		[SerializeField] CanvasGroup group;
		[SerializeField] Image role_icon;
		[SerializeField] Image quirk_icon;

		[SerializeField] TMP_Text case_title;
		[SerializeField] TMP_Text case_difficulty;
		[SerializeField] TMP_Text case_reputation;
		[SerializeField] TMP_Text case_description;

		[SerializeField] AdvancedButton button;

		[Header("Settings")]
		[SerializeField] Color red_text_colour;
		[SerializeField] Color orange_text_colour;
		[SerializeField] Color green_text_colour;

		/// <summary>
		/// Kept so onClick, onHover and updateBuiltCase all work on the data passed to setUpCase.
		/// </summary>
		CaseBuildData case_data;
		Action<CaseBuildData> on_selected;

		public CanvasGroup getGroup()
		{ return group; }

		private void Awake()
		{
			// Created in Awake so that jiggle can be called at any time after the card is
			// instantiated.
			jiggler_runner = new CoroutineRunner(this);
		}

		public void jiggle()
		{ jiggler_runner.run(Jiggler.jiggle(option_jiggle_parent)); }

		CoroutineRunner jiggler_runner;

		public void setUpCase(int _case_number, CaseBuildData _case_data, Action<CaseBuildData> _on_selected)
		{
			case_data = _case_data;
			on_selected = _on_selected;

			// Case number 0 marks the final case. Other numbers go through the case key, for
			// example 2 becomes "Case #2" in English.
			case_title.text = _case_number == 0 ? checkTranslation(loc_final_case_key, "Final Case!") : checkTranslation(loc_case_key, (_c)=> "Case #" + _c, _case_number.ToString());

			string _progress_gain = "";
			string _gain = "";

			// The reward's concrete type picks the texts. For example, a clock reward with
			// region_progress 5 adds a small red " (+5%)" suffix. Casino rewards have no progress
			// suffix. A reward of any other type leaves both texts empty.
			switch (_case_data.case_reward)
			{
				case ClockCaseReward _c: 
				_progress_gain = _case_number == 0 ? "" : " <size=94%>(" + $"+{_c.region_progress}%".sandwichWithColour(red_text_colour) + ")</size>"; 
				// For the final case (number 0), clock rewards show neither progress nor a gain
				// line.
				_gain = _case_number == 0 ? "" : getOnSolve() + " " + checkTranslation(loc_rep_gain_key, getPlusReputationEnglish, _c.reputation_gain.ToString()).sandwichWithColour(green_text_colour);
				break;

				case DocksCaseReward _c: 
				_progress_gain = _case_number == 0 ? "" : " <size=94%>(" + checkTranslation(loc_progress_arrest_key, progressPerArrestEnglish, _c.region_progress_per_arrest.ToString()).sandwichWithColour(red_text_colour) + ")</size>"; 
				// Unlike the clock branch, the gain line here is shown even for case 0.
				_gain = getOnSolve() + " " + checkTranslation(loc_rep_gain_key, getPlusReputationEnglish, _c.reputation_gain.ToString()).sandwichWithColour(green_text_colour);
				break;

				case CasinoCaseReward _c: _gain = getOnSolve() + " " + checkTranslation(loc_chips_gain_key, getPlusChipsEnglish, _c.chips_gained.ToString()).sandwichWithColour(orange_text_colour);break;
				case BackAlleysCaseReward _c: 
				_progress_gain = _case_number == 0 ? "" : " <size=94%>(" + $"+{_c.region_progress}%".sandwichWithColour(red_text_colour) + ")</size>"; 
				_gain = getOnSolve() + " " + checkTranslation(loc_money_gain_key, getPlusMoneyEnglish, _c.money_gained.ToString()).sandwichWithColour(orange_text_colour);
				break;
			}

			case_difficulty.text = getDifficultyText(_case_data.difficulty_01) + _progress_gain;
			case_reputation.text = _gain;

			setUpCaseDescription(_case_data);
		}

		public AdvancedButton getSelectable()
		{ return button; }

		public void setUpSelectables(Selectable _left, Selectable _right)
		{
			// Navigation is a struct, so it is copied, edited and assigned back; editing
			// button.navigation in place would not compile.
			var _nav = button.navigation;
			_nav.selectOnLeft = _left;
			_nav.selectOnRight = _right;
			button.navigation = _nav;
		}

		public void updateBuiltCase(Func<Case, Case> _update_case)
		{
			case_data.updateBuiltCase(_update_case);
		}

		void setUpCaseDescription(CaseBuildData _case_data)
		{
			GameObject _x = (quirk_icon as MonoBehaviour).gameObject;
			// With no quirk, the quirk icon's whole game object is hidden rather than left with
			// its previous sprite.
			if(_case_data.quirk_added.is_some)
			{ 
				quirk_icon.sprite = quirks_visual_data[_case_data.quirk_added.value]; 
			}

			else
			{ _x.SetActive(false); }

			// A description longer than 10 characters counts as already generated, so the stored
			// text and icon role are shown as they are, with no rebuild and no new random picks.
			if(_case_data.case_description.Length > 10)
			{ 
				case_description.text = _case_data.case_description; 
				role_icon.sprite = role_visual_data[_case_data.icon];
				role_icon.SetNativeSize();
				role_icon.color = role_visual_data[_case_data.icon.getClassificationFromRoleType()].class_colour;
				return;
			}

			case_description.text = "";
			// The case is built only to read its pregame snapshot, which supplies the ratios,
			// occupants and suspects used below.
			var _pregame_snap = _case_data.buildCase().pregameSnap();

			var _rng = RandomExtensions.freshRandom();

			RoleData _selected_role;
			// If any traitor is present, that fact is stated. Otherwise one random classification
			// is described. Drawing TRAITOR in that case shows the address count instead, because
			// the traitor ratio is known to be zero.
			if(_pregame_snap.classification_ratio[RoleClassifications.TRAITOR] > 0)
			{ case_description.text += checkTranslation(loc_traitor_key, getTraitorTextEnglish, RoleClassifications.TRAITOR.toString()) + "\n"; }

			else
			{
				var _area_desc = new List<RoleClassifications>().addAll().getRandomElementFromList(_rng);
				if(_area_desc == RoleClassifications.TRAITOR)
				{ case_description.text += checkTranslation(loc_address_count_key, getAddressCountTextEnglish, $"<b>{_pregame_snap.address_occupents.Values.Count}</b>") + "\n"; }

				else
				{
					// A ratio of 0 gives the "No X in town" line; a ratio of 2 gives "- 2 X in
					// town."
					int _ratio_value = _pregame_snap.classification_ratio[_area_desc];
					case_description.text += (_ratio_value == 0 ? checkTranslation(loc_ratio_empty_key, getNoRatioTextEnglish, _area_desc.toString()) 
																: checkTranslation(loc_ratio_count_key, getRatioTextEnglish, _ratio_value.ToString(), _area_desc.toString())) + "\n"; 
				}
			}

			if(_case_data.quirk_added.is_some)
			{ 
				var _quirk_data = CaseQuirkHelper.createQuirk(_case_data.quirk_added.value);
				case_description.text += checkTranslation(loc_quirk_add_key, getAddQuirkTextEnglish, _quirk_data.name.bold().colour(quirks_visual_data.text_colour)) + "\n";
			}

			// Below 0.5 difficulty the card names a random non-traitor occupant as spotted. From
			// 0.5 up it names a random entry from the true suspect list. Either way, that role
			// becomes the card's icon.
			if(_case_data.difficulty_01 < 0.5f)
			{
				var _non_traitors = _pregame_snap.address_occupents.Values.Where((_e)=> _e.role.isTraitor() == false).ToList();
				var _role = _non_traitors.getRandomElementFromList(_rng);
				case_description.text += checkTranslation(loc_in_play_key, getInPlayTextEnglish, _role.name_coloured) + "\n";

				_selected_role = _role;
			}

			else
			{
				var _role = _pregame_snap.true_suspect_list.getRandomElement(_rng);
				case_description.text += checkTranslation(loc_suspected_key, getSuspectedTextEnglish, _role.name_coloured) + "\n";

				_selected_role = _role;
			}

			// Only docks snapshots add a line (the boat fuel); every other region adds nothing.
			case_description.text += regionDescriptionText(_case_data, _pregame_snap);

			role_icon.sprite = role_visual_data[_selected_role.role];
			role_icon.SetNativeSize();
			// The icon is tinted with the colour of the role's classification, not of the role
			// itself.
			role_icon.color = role_visual_data[_selected_role.role.getClassificationFromRoleType()].class_colour;

			// Storing the icon role and the finished text on the build data is what the length
			// check above relies on to show the same card again without rerolling.
			_case_data.icon = _selected_role.role;
			_case_data.case_description = case_description.text;
		}

		string regionDescriptionText(CaseBuildData _case_data, CaseSnapshot _pregame_snap)
		{ 
			switch (_pregame_snap)
			{
				case DocksCaseSnapshot _d: return checkTranslation(loc_boat_fuel_key, getBoatFuelTextEnglish, _d.docks_payload.boat.fuel.ToString().bold()) + "\n"; 
			}

			return "";
		}

		/// <summary>
		/// English fallbacks; each receives the same argument that the translator would substitute.
		/// </summary>
		string getTraitorTextEnglish(string _name) => "- At least <b>1</b> " + _name + " in town.";
		string getAddressCountTextEnglish(string _data) => "- " + _data + " addresses in town.";
		string getNoRatioTextEnglish(string _data) => "- <b>No " + _data + "</b> in town.";
		string getRatioTextEnglish(string _data, string _data_2) => "- <b>" + _data + "</b> " + _data_2 + " in town.";
		string getAddQuirkTextEnglish(string _data) => "- Adds " + _data + ".";
		string getSuspectedTextEnglish(string _data) => "- " + _data + " suspected.";
		string getInPlayTextEnglish(string _data) => "- " + _data + " spotted in-play.";
		string getBoatFuelTextEnglish(string _data) => "- Boat Fuel: " + _data;
		/// <summary>
		/// Unlike the other texts, this one has a fixed English string and no argument.
		/// </summary>
		string getOnSolve() => checkTranslation(loc_onSolve_key ,getOnSolveEnglish());
		string getOnSolveEnglish() => "On Solve:";
		string getPlusReputationEnglish(string _data) => "+" + _data + " Reputation";
		string getPlusChipsEnglish(string _data) => "+" + _data + " Chips";
		string getPlusMoneyEnglish(string _data) => "+" + _data + " Credits";
		string progressPerArrestEnglish(string _data) => "+" + _data + "%/Arrest";

		/// <summary>
		/// The thresholds are strict, so 0.8 gives Very Hard, 0.75 gives Hard, 0.5 gives Normal and
		/// 0.25 gives Easy. The English word doubles as the translation key.
		/// </summary>
		string getDifficultyText(float _diff_01)
		{
			if(_diff_01 > 0.75f)
			{ return checkTranslation("Very Hard").sandwichWithColour(red_text_colour); }

			if(_diff_01 > 0.5f)
			{ return checkTranslation("Hard").sandwichWithColour(red_text_colour); }

			if(_diff_01 > 0.25f)
			{ return checkTranslation("Normal").sandwichWithColour(orange_text_colour); }

			return checkTranslation("Easy").sandwichWithColour(green_text_colour);
		}

		public void onClick()
		{
			// The callback runs before the click sound plays.
			on_selected.Invoke(case_data);

			Audio.AudioHandler.Sfx.playSfx(Audio.Sfx.PAPER_BUTTON, 0.5f);
		}

		public void onHover()
		{ 
			// The sound plays on every hover; the quirk explanation appears only when the case has
			// a quirk.
			Audio.AudioHandler.Sfx.playSfx(Audio.Sfx.PAPER_SHORT, 1);

			if(!case_data.quirk_added.is_some)
			{ return; }

			var _quirk_data = CaseQuirkHelper.createQuirk(case_data.quirk_added.value);
			// Passes this card as the owner, matching onUnhover's tryClose(this).
			quirk_explain.explainText(this, _quirk_data.name.bold().sandwichWithColour(quirks_visual_data.text_colour) + "\n" + _quirk_data.description);
		}

		public void onUnhover()
		{ quirk_explain.tryClose(this); }

		BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
		string loc_onSolve_key => "CaseOption [on_solve]";
		string loc_rep_gain_key => "CaseOption [rep_gain]";
		string loc_chips_gain_key => "CaseOption [chips_gain]";
		string loc_progress_arrest_key => "CaseOption [prog_arr]";
		string loc_case_key => "CaseOption [case]";
		string loc_final_case_key => "CaseOption [final]";
		string loc_traitor_key => "CaseOption [traitor]";
		string loc_address_count_key => "CaseOption [occupents]";
		string loc_ratio_count_key => "CaseOption [ratio]";
		string loc_ratio_empty_key => "CaseOption [ratio_0]";
		string loc_quirk_add_key => "CaseOption [key_add]";
		string loc_suspected_key => "CaseOption [suspect]";
		string loc_in_play_key => "CaseOption [in_play]";
		string loc_boat_fuel_key => "CaseOption [boat_fuel]";
		string loc_money_gain_key => "CaseOption [money_gain]";

		/// <summary>
		/// Uses the English text as its own key.
		/// </summary>
		string checkTranslation(string _key_and_english) => checkTranslation(_key_and_english, _key_and_english);
		string checkTranslation(string _key, string _english)
		{
			// Translation is tried only when the handler asks for it. A failed lookup falls
			// through to the English text.
			if(BraleRo.BraleRoHandler.needs_translation)
			{
				string _value;
				if(BraleRo.BraleRoHandler.instance.translate(localisation_asset, _key, out _value))
				{ return _value; }
			}

			return _english;
		}

		/// <summary>
		/// translateAndReplace fills the translated template with _input. If it fails, the English
		/// builder is called with that same input, so both paths show the same value.
		/// </summary>
		string checkTranslation(string _key, Func<string, string> _english, string _input)
		{
			if(BraleRo.BraleRoHandler.needs_translation)
			{
				string _value;
				if(BraleRo.BraleRoHandler.instance.translateAndReplace(localisation_asset, _key, out _value, _input))
				{ return _value; }
			}

			return _english(_input);
		}

		/// <summary>
		/// The two-argument version keeps the argument order, for example count then classification
		/// name for the ratio line.
		/// </summary>
		string checkTranslation(string _key, Func<string, string, string> _english, string _input_1, string _input_2)
		{
			if(BraleRo.BraleRoHandler.needs_translation)
			{
				string _value;
				if(BraleRo.BraleRoHandler.instance.translateAndReplace(localisation_asset, _key, out _value, _input_1, _input_2))
				{ return _value; }
			}

			return _english(_input_1, _input_2);
		}
	}
}
