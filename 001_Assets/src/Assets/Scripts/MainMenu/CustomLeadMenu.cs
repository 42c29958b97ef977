/*
 * Builds a custom lead from the menu's controls and hands it to the game, a save menu or a load
 * menu. Each time the menu opens, the region list is rebuilt: the office is always in it, and
 * casino and docks are added when their saved progression tier is above zero. setUpRegion then
 * builds a region-specific lead and progression manager from the current slider values and resets
 * the dropdowns. After that, every UI callback edits creating_lead or creating_progression_manager
 * directly. Loading a preset rebuilds the region first, then overwrites its settings and re-syncs
 * the controls without firing change events. The stamps dropdown mirrors stamp_options index for
 * index, so every change to that list is followed by setStampDropdownText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Menus;
using BraleRo;
using Leads;
using Localisation;
using Nodes.Logic;
using Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
	public class CustomLeadMenu : MenuBase, IAmLocalised
	{
		[Header("Settings")]
		[SerializeField] private int max_lead_length = 15;
		[SerializeField] private int max_needed_arrests = 30;

		[SerializeField] private RegionsSO regions_data;
		[SerializeField] private RoleVisualDataSO roles_data;

		[Header("References")]
		[SerializeField] private TMP_Dropdown region_dropdown;
		[SerializeField] private TMP_Text lead_length_setting_text;
		[SerializeField] private Slider lead_length_slider;
		[SerializeField] private TMP_InputField lead_length_input_field;
		[SerializeField] private Slider board_size_slider;
		[SerializeField] private TMP_Text board_size_text;
		[SerializeField] private Slider difficulty_slider_min;
		[SerializeField] private Slider difficulty_slider_max;
		[SerializeField] private TMP_Text difficulty_text;
		[SerializeField] private TMP_Dropdown prime_suspects_dropdown;
		/// <summary>
		/// One visual per prime suspect slot. Slots beyond the chosen set's role count are shown
		/// empty by setPrimeSuspects.
		/// </summary>
		[SerializeField] private List<PrimeSuspectVisual> prime_suspects;
		[SerializeField] private TMP_Text available_roles_text;
		[SerializeField] private TMP_Text available_quirks_text;
		[SerializeField] private TMP_Text starting_quirks_text;
		[SerializeField] private TMP_Dropdown stamps_dropdown;
		[SerializeField] private GameObject force_end_traitor_section;
		[SerializeField] private Slider forced_end_traitor_cases_slider;
		[SerializeField] private TMP_InputField forced_end_traitor_cases_input_field;

		[SerializeField] private SaveCustomMenu save_menu;
		[SerializeField] private LoadCustomMenu load_menu;
		[SerializeField] private Codex.CodexMenu codex_menu;

		/// <summary>
		/// Both objects are replaced on every setUpRegion call, and all later menu edits, saves and
		/// play requests act on them.
		/// </summary>
		private Lead creating_lead;
		private LeadProgressionManager creating_progression_manager;

		/// <summary>
		/// Index i here matches option i of region_dropdown, which is how onRegionChange and
		/// loadPreset map between the two.
		/// </summary>
		private List<Regions>               available_regions;
		/// <summary>
		/// Index i here matches option i of stamps_dropdown. loadPreset can append an extra
		/// "Custom" entry past the end of this list, and onStampChange ignores that entry.
		/// </summary>
		private List<StampsDropdownOptions> stamp_options;

		private List<RoleSetInfoStruct> available_sets     = new();
		private List<Roles>             all_available_roles = new();
		private List<CaseQuirks>        all_available_quirks  = new();

		private void Start()
		{
			// Passes this menu's player input on to the save and load submenus.
			save_menu.setPlayerInput(input);
			load_menu.setPlayerInput(input);
		}

		protected override void onMenuOpening()
		{
			base.onMenuOpening();
			// Runs on every opening, so edits that were not saved are discarded.
			setUpDefault();
		}

		public void setUpDefault()
		{
			Dictionary<Regions, RegionProgressionSaveData> region_progression =
				SaveHandler.instance.meta_data.getProgressionUnserialized();
			// Office is always selectable. Casino and docks need a saved entry with a tier above
			// zero.
			available_regions = new List<Regions>
			{
				Regions.OFFICE
			};
			if (region_progression.ContainsKey(Regions.CASINO) && region_progression[Regions.CASINO].tier > 0)
				available_regions.Add(Regions.CASINO);
			if (region_progression.ContainsKey(Regions.DOCKS)  && region_progression[Regions.DOCKS].tier > 0)
				available_regions.Add(Regions.DOCKS);

			region_dropdown.ClearOptions();
			region_dropdown.AddOptions(available_regions.Select(_r => regions_data[_r].region_name).ToList());

			// Reads the office entry through the indexer, so the saved progression is expected to
			// contain it. Passing true also refreshes the length, board and difficulty texts.
			setUpRegion(available_regions[0], region_progression[Regions.OFFICE], true);
		}

		private void setUpRegion(Regions _region, RegionProgressionSaveData _progression,
			bool                         _set_unchanging = false)
		{
			RegionDataSO region = regions_data[_region];

			// Runs before the slider is read below, so lead_length is already in the units of the
			// new region: cases, or arrests for docks.
			checkLeadLength(_region);
			all_available_roles = region.getAvailableRoles(_progression.tier);
			all_available_quirks  = region.getAvailableQuirks(_progression.tier);

			// The board is always square, and both sides come from the one slider.
			Vector2Int board_size = new(Mathf.RoundToInt(board_size_slider.value),
										Mathf.RoundToInt(board_size_slider.value));
			// The difficulty sliders work in percent and the lead stores fractions; for example,
			// 25 and 60 become 0.25 and 0.6.
			MinMaxFloat diff            = new(difficulty_slider_min.value / 100,
											  difficulty_slider_max.value / 100);
			int         lead_length     = Mathf.RoundToInt(lead_length_slider.value);

			RandomExtensions.freshRandom();
			// The first tier set becomes the default prime suspect set, so the tier must yield at
			// least one set.
			available_sets = region.getTierSets(_progression.tier, true)
								   .Select(_s => new RoleSetInfoStruct(_s))
								   .ToList();
			switch(_region)
			{
				case Regions.OFFICE:
					creating_lead = new OfficeLead(all_available_roles.copy(),
												   board_size,
												   diff,
												   lead_length,
												   available_sets[0]);
					break;
				case Regions.CASINO:
					creating_lead = new CasinoLead(all_available_roles.copy(),
												   board_size,
												   diff,
												   lead_length,
												   available_sets[0], CasinoLead.starting_chips);
					break;
				case Regions.DOCKS:
					creating_lead = new DocksLead(all_available_roles.copy(),
												  board_size,
												  diff,
												  lead_length,
												  available_sets[0]);
					break;
				default:
					throw new ArgumentException($"Not sure how to create custom lead of region {_region}!");
			}

			// The progression manager uses the save's using_tier, while the roles, quirks and sets
			// above use tier.
			switch(_region)
			{
				case Regions.OFFICE:
					creating_progression_manager = new OfficeLeadProgressionManager(regions_data,
																					_progression.using_tier);
					break;
				case Regions.CASINO:
					creating_progression_manager = new CasinoLeadProgressionManager(regions_data,
																					_progression.using_tier);
					break;
				case Regions.DOCKS:
					creating_progression_manager = new DocksLeadProgressionManager(regions_data,
																				   _progression.using_tier);
					break;
				default:
					throw new ArgumentException($"Not sure how to create custom lead of region {_region}!");
			}

			prime_suspects_dropdown.ClearOptions();
			prime_suspects_dropdown.AddOptions(available_sets.Select(_p => _p.set_name).ToList());
			prime_suspects_dropdown.SetValueWithoutNotify(0);
			// Fills visuals only up to the smaller of the slot count and the default set's role
			// count.
			for(int i = 0; i < prime_suspects.Count && i < creating_lead.prime_suspect_set.set_roles.Count; i++)
				prime_suspects[i].setUp(creating_lead.prime_suspect_set.set_roles[i], roles_data);

			// A fresh lead starts with every role and quirk available and no starting quirks, so
			// the summary texts are reset to match.
			available_roles_text.text    = allLocalised;
			available_quirks_text.text = allLocalised;
			starting_quirks_text.text  = noneLocalised;

			// The forced end traitor cases setting is hidden for docks leads.
			force_end_traitor_section.SetActive(_region != Regions.DOCKS);

			stamps_dropdown.ClearOptions();
			stamp_options = new List<StampsDropdownOptions>().addAll();
			// Public unrest is not offered for casino or docks, and the expand option is dropped
			// when the board is 5x5.
			if(_region.equalToAny(Regions.CASINO, Regions.DOCKS))
				stamp_options.Remove(StampsDropdownOptions.DEFAULT_UNREST);
			if(board_size.x == 5)
				stamp_options.Remove(StampsDropdownOptions.DEFAULT_EXPAND);
			setStampDropdownText();
			stamps_dropdown.SetValueWithoutNotify(0);
			// SetValueWithoutNotify does not fire the dropdown callback, so the first option's
			// events are applied to the new progression manager by hand here.
			onStampChange(0);

			// On region switches the slider values carry over, so only setUpDefault asks for the
			// texts to be rewritten.
			if(!_set_unchanging)
				return;

			lead_length_input_field.SetTextWithoutNotify(lead_length.ToString());
			board_size_text.text = $"{board_size.x}x{board_size.y}";
			difficulty_text.text = difficultyLocalised(diff);
		}

		/// <summary>
		/// The order shown in the dropdown comes from stamp_options, not from the order of these
		/// values.
		/// </summary>
		protected enum StampsDropdownOptions
		{
			DEFAULT_EXPAND,
			DEFAULT_UNREST,
			DEFAULT,
			NONE
		}

		/// <summary>
		/// Converts the length slider between case count and arrest count. Entering docks raises
		/// the max first and then doubles the value, for example 6 to 12; doubling first would
		/// clamp it at 15. Leaving docks halves with ceiling first and then lowers the max, for
		/// example 13 to 7, because lowering first would clamp 30 to 15 before halving it. The
		/// maxValue checks stop a repeat conversion between two regions that use the same units.
		/// </summary>
		private void checkLeadLength(Regions _region)
		{
			if(_region == Regions.DOCKS)
			{
				if(lead_length_slider.maxValue != max_needed_arrests)
				{
					lead_length_slider.maxValue = max_needed_arrests;
					lead_length_slider.SetValueWithoutNotify(lead_length_slider.value * 2);
					lead_length_input_field.SetTextWithoutNotify(Mathf.RoundToInt(lead_length_slider.value)
																	  .ToString());
					lead_length_setting_text.text = neededArrestsLocalised;
				}
			}
			else
			{
				if(lead_length_slider.maxValue != max_lead_length)
				{
					lead_length_slider.SetValueWithoutNotify(Mathf.CeilToInt(lead_length_slider.value / 2));
					lead_length_slider.maxValue                                                 = max_lead_length;
					lead_length_input_field.SetTextWithoutNotify(Mathf.RoundToInt(lead_length_slider.value)
																	  .ToString());
					lead_length_setting_text.text = leadLengthLocalised;
				}
			}
		}

		public void playLead()
		{
			// Ignored while a scene transition is running.
			if(TransitionHandler.instance.is_transitioning)
				return;

			GameHandler.instance.startCustomLead(creating_lead, creating_progression_manager);
		}

		public void savePreset()
		{
			// Stores a preset built from the lead and progression manager as they are right now.
			save_menu.setSaving(new CustomLeadPreset(creating_lead, creating_progression_manager));
			openNewMenu(save_menu);
		}

		public void loadPreset()
		{
			openNewMenu(load_menu);
			// The load menu calls back into the private overload with the chosen preset.
			load_menu.setUp(loadPreset);
		}

		private void loadPreset(CustomLeadPreset _preset)
		{
			// A preset for a region the save has not unlocked is still loadable: the region is
			// added to the list and the dropdown.
			if(!available_regions.Contains(_preset.region))
			{
				available_regions.Add(_preset.region);
				region_dropdown.ClearOptions();
				region_dropdown.AddOptions(available_regions.Select(_r => regions_data[_r].region_name)
															 .ToList());
			}

			int value = available_regions.IndexOf(_preset.region);
			region_dropdown.SetValueWithoutNotify(value);
			// Regions without saved data fall back to new RegionProgressionSaveData(1, 0).
			RegionProgressionSaveData data = SaveHandler.instance.meta_data.getProgressionUnserialized()
													  .getOrDefault(_preset.region,
																	new RegionProgressionSaveData(1, 0));
			// Rebuilds the lead and manager with defaults; the preset's values overwrite them
			// below.
			setUpRegion(_preset.region, data);

			// If the preset's suspects match a tier set, that set is selected. Otherwise the last
			// dropdown option is shown and the preset's roles are applied as they are.
			int new_lead = available_sets.FindIndex(_s => _s.hasSameRolesAs(_preset.prime_suspects));
			if(new_lead >= 0)
			{
				prime_suspects_dropdown.SetValueWithoutNotify(new_lead);
				onPrimeSuspectChange(new_lead);
			}
			else
			{
				prime_suspects_dropdown.SetValueWithoutNotify(prime_suspects_dropdown.options.Count - 1);
				setPrimeSuspects(_preset.prime_suspects);
			}

			creating_lead.setLeadLength(_preset.lead_length);
			creating_lead.setDifficulty(_preset.difficulty);
			creating_lead.setBoardSize(_preset.board_size);
			creating_lead.setAvailableRoles(_preset.available_roles);
			creating_lead.setStartingClues(_preset.starting_quirks);
			creating_lead.setForcedEndTraitorCases(_preset.traitor_cases);
			creating_progression_manager.loadCustomSettings(_preset.override_settings);

			// An empty quirk list in a preset means all quirks, which is what the new manager
			// already has.
			if(_preset.available_quirks.Count > 0)
			{
				creating_progression_manager.setAvailableQuirks(_preset.available_quirks);
				available_quirks_text.text = customLocalised;
			}
			else
				available_quirks_text.text = allLocalised;

			// Every control is set without notify so that no callback changes the lead while it is
			// being synced.
			lead_length_input_field.SetTextWithoutNotify(creating_lead.max_case.ToString());
			lead_length_slider.SetValueWithoutNotify(creating_lead.max_case);
			difficulty_slider_min.SetValueWithoutNotify(creating_lead.lead_difficulty.min * 100);
			difficulty_slider_max.SetValueWithoutNotify(creating_lead.lead_difficulty.max * 100);
			difficulty_text.text = difficultyLocalised(creating_lead.lead_difficulty);
			board_size_slider.SetValueWithoutNotify(creating_lead.current_board_size.x);
			board_size_text.text
				= $"{creating_lead.current_board_size.x}x{creating_lead.current_board_size.y}";
			// Shows Custom whenever the lead has fewer roles than the region offers.
			available_roles_text.text = (creating_lead.lead_roles.Count < all_available_roles.Count)
											? customLocalised
											: allLocalised;
			if(new_lead >= 0)
				prime_suspects_dropdown.SetValueWithoutNotify(new_lead);
			else
				prime_suspects_dropdown.SetValueWithoutNotify(prime_suspects_dropdown.options.Count - 1);
			starting_quirks_text.text          = _preset.starting_quirks.Count > 0 ? customLocalised : noneLocalised;
			forced_end_traitor_cases_slider.SetValueWithoutNotify(_preset.traitor_cases);
			forced_end_traitor_cases_input_field.SetTextWithoutNotify(_preset.traitor_cases.ToString());

			// Without custom settings, the stamp selection made by setUpRegion stays.
			if(!creating_progression_manager.custom_settings.is_some)
				return;

			// Checks in order: no stamps, then an expand event, then an unrest event. Anything
			// else adds a Custom entry past stamp_options, which onStampChange does not act on.
			if(creating_progression_manager.custom_settings.value.remove_stamps)
			{
				int option = stamp_options.IndexOf(StampsDropdownOptions.NONE);
				stamps_dropdown.SetValueWithoutNotify(option);
			}
			else if(creating_progression_manager.custom_settings.value.override_event.Values
												.Contains(LeadEventType.INCREASE_BOARD_SIZE))
			{
				int option = stamp_options.IndexOf(StampsDropdownOptions.DEFAULT_EXPAND);
				stamps_dropdown.SetValueWithoutNotify(option);
			}
			else if(creating_progression_manager.custom_settings.value.override_event.Values
												.Contains(LeadEventType.PUBLIC_UNREST))
			{
				int option = stamp_options.IndexOf(StampsDropdownOptions.DEFAULT_UNREST);
				stamps_dropdown.SetValueWithoutNotify(option);
			}
			else
			{
				stamps_dropdown.AddOptions(new List<string> { customLocalised });
				stamps_dropdown.SetValueWithoutNotify(stamps_dropdown.options.Count - 1);
			}
		}

		public void onRegionChange(int _value)
		{
			// The dropdown index maps directly into available_regions. Missing progression
			// defaults as in loadPreset.
			setUpRegion(available_regions[_value],
						SaveHandler.instance.meta_data.getProgressionUnserialized()
								   .getOrDefault(available_regions[_value],
												 new RegionProgressionSaveData(1, 0)));
		}

		public void onLeadLengthSlider(float _value)
		{
			int value = Mathf.RoundToInt(_value);
			lead_length_input_field.SetTextWithoutNotify(value.ToString());
			// For docks, the slider value is also the number of evil arrests needed.
			if(creating_lead is DocksLead docks)
				docks.setNeededEvilArrested(value);
			creating_lead.setLeadLength(value);
			// Stamp event timing depends on max_case, so the selected stamp option is applied
			// again.
			onStampChange(stamps_dropdown.value);
		}

		public void onLeadLengthInput(string _value)
		{
			int value;
			try
			{
				// Empty input counts as 0 and is raised to the minimum of 2, or 4 for docks; for
				// example "1" becomes 2. Text that does not parse falls back to the slider's
				// current value.
				value = _value == "" ? 0 : int.Parse(_value);
				if(value < 2)
					value = 2;
				if(creating_lead.case_type == CaseType.DOCKS && value < 4)
					value = 4;
			}
			catch(Exception e)
			{
				Debug.LogError($"Failed to parse lead length from input {_value}\nError: {e}");
				value = Mathf.RoundToInt(lead_length_slider.value);
			}

			lead_length_slider.SetValueWithoutNotify(value);

			if(creating_lead is DocksLead docks)
				docks.setNeededEvilArrested(value);
			creating_lead.setLeadLength(value);
			onStampChange(stamps_dropdown.value);
		}

		public void onBoardSizeChange(float _value)
		{
			int value = Mathf.RoundToInt(_value);
			board_size_text.text = $"{value}x{value}";
			creating_lead.setBoardSize(new Vector2Int(value, value));
			if(value == 5)
			{
				// Read before removing, because removal shifts the indexes. An index past
				// stamp_options, the Custom entry, counts as NONE.
				StampsDropdownOptions selected_option = stamps_dropdown.value < stamp_options.Count ? stamp_options[stamps_dropdown.value] : StampsDropdownOptions.NONE;
				stamp_options.Remove(StampsDropdownOptions.DEFAULT_EXPAND);
				setStampDropdownText();
				if(selected_option == StampsDropdownOptions.DEFAULT_EXPAND)
				{
					// If expand was selected, selection falls back to the first remaining option
					// and its events are applied.
					stamps_dropdown.SetValueWithoutNotify(0);
					onStampChange(0);
				}
			}
			else if(!stamp_options.Contains(StampsDropdownOptions.DEFAULT_EXPAND))
			{
				// Expand is put back at the front, so the selection index moves up by one to keep
				// the same option selected.
				stamp_options = CollectionsExtension.makeListFromItem(StampsDropdownOptions.DEFAULT_EXPAND)
													.addRange(stamp_options);
				setStampDropdownText();
				stamps_dropdown.SetValueWithoutNotify(stamps_dropdown.value + 1);
			}
		}

		public void onDifficultyMinChange(float _value)
		{
			// The sliders are in percent. The third argument is the value that just moved.
			onDifficultyChange(new MinMaxFloat(_value / 100,
											   difficulty_slider_max.value / 100),
							   _value / 100);
		}

		public void onDifficultyMaxChange(float _value)
		{
			onDifficultyChange(new MinMaxFloat(difficulty_slider_min.value / 100,
											   _value               / 100),
							   _value / 100);
		}

		private void onDifficultyChange(MinMaxFloat _new_diff, float _newer)
		{
			// If the range crosses, both ends collapse to the moved value. For example, dragging
			// min to 70 while max is 50 sets both to 70, stored as 0.7.
			if(_new_diff.max < _new_diff.min)
			{
				_new_diff = new MinMaxFloat(_newer, _newer);
				difficulty_slider_min.SetValueWithoutNotify(Mathf.RoundToInt(_newer * 100));
				difficulty_slider_max.SetValueWithoutNotify(Mathf.RoundToInt(_newer * 100));
			}

			difficulty_text.text = difficultyLocalised(_new_diff);
			creating_lead.setDifficulty(_new_diff);
		}

		public void onPrimeSuspectChange(int _value)
		{
			// The index one past the last tier set means a custom set: all visuals are cleared and
			// an empty role set is assigned.
			if(_value == available_sets.Count)
			{
				prime_suspects.ForEach(_p => _p.setUpEmpty(roles_data));
				creating_lead.setPrimeSuspect(new RoleSetInfoStruct(customLocalised,
																	customLocalised,
																	new List<Roles>(),
																	RoleSetsGraph.SetsType.NONE));
			}
			else
				setPrimeSuspects(available_sets[_value]);
		}

		private void setPrimeSuspects(RoleSetInfoStruct _set)
		{
			// Fills each slot from the set in order and clears any slots past its role count.
			for(int i = 0; i < prime_suspects.Count; i++)
			{
				if(_set.set_roles.Count > i)
					prime_suspects[i].setUp(_set.set_roles[i], roles_data);
				else
					prime_suspects[i].setUpEmpty(roles_data);
			}

			creating_lead.setPrimeSuspect(_set);
		}

		public void onStampChange(int _value)
		{
			// The appended Custom entry lies past stamp_options; selecting it leaves the current
			// overrides as they are.
			if(_value >= stamp_options.Count)
				return;

			// Overrides are cleared first, so only the selected option's events remain.
			creating_progression_manager.clearOverrideEvents();

			switch(stamp_options[_value])
			{
				case StampsDropdownOptions.DEFAULT_EXPAND:
					// The expand event comes at a quarter of max_case for docks and half of it
					// otherwise, floored and capped at 3. For example, docks with 12 gives 3, and
					// office with 5 gives 2.
					int inc_board_event =
						(creating_lead.case_type == CaseType.DOCKS) ? Mathf.Min(Mathf.FloorToInt(creating_lead
																								 .max_case  / 4f),
																				3)
						: Mathf.Min(Mathf.FloorToInt(creating_lead.max_case / 2f),
									3);
					creating_progression_manager.addOverrideEvent(inc_board_event,
																  LeadEventType.INCREASE_BOARD_SIZE);
					// Each option except NONE registers the same veto between board expansion and
					// public unrest.
					creating_progression_manager.addEventVetoe(LeadEventType.INCREASE_BOARD_SIZE,
															   LeadEventType.PUBLIC_UNREST);
					break;
				case StampsDropdownOptions.DEFAULT_UNREST:
					// Unrest comes at half of max_case rounded up; for example, 7 gives 4.
					int public_unrest_event = Mathf.CeilToInt(creating_lead.max_case / 2f);
					creating_progression_manager.addOverrideEvent(public_unrest_event,
																  LeadEventType.PUBLIC_UNREST);
					creating_progression_manager.addEventVetoe(LeadEventType.INCREASE_BOARD_SIZE,
															   LeadEventType.PUBLIC_UNREST);
					break;
				case StampsDropdownOptions.DEFAULT:
					creating_progression_manager.addEventVetoe(LeadEventType.INCREASE_BOARD_SIZE,
															   LeadEventType.PUBLIC_UNREST);
					break;
				case StampsDropdownOptions.NONE:
					creating_progression_manager.setNoStamps();
					break;
				default:
					Debug.LogError($"No setting set up for stamps dropdown option {stamp_options[_value]}!");
					break;
			}
		}

		/// <summary>
		/// Rebuilds the dropdown entries from stamp_options; callers restore the selection
		/// afterwards.
		/// </summary>
		private void setStampDropdownText()
		{
			stamps_dropdown.ClearOptions();
			stamps_dropdown.AddOptions(stamp_options.Select(getStampDropdownText).ToList());
		}

		private string getStampDropdownText(StampsDropdownOptions _option) => _option switch
		{
			StampsDropdownOptions.DEFAULT => defaultLocalised,
			StampsDropdownOptions.DEFAULT_EXPAND => defaultExpandLocalised,
			StampsDropdownOptions.DEFAULT_UNREST => defaultPublicUnrestLocalised,
			StampsDropdownOptions.NONE => noneLocalised,
			_ => ""
		};

		public void onTraitorCasesChange(float _value)
		{
			// Slider values are rounded to whole cases before they are stored and shown.
			creating_lead.setForcedEndTraitorCases(Mathf.RoundToInt(_value));
			forced_end_traitor_cases_input_field.SetTextWithoutNotify(Mathf.RoundToInt(_value).ToString());
		}

		public void onTraitorCasesChange(string _input)
		{
			int value;
			try
			{
				// Empty input counts as 0, and text that does not parse falls back to 1. The
				// slider is updated without notify so this callback does not run twice.
				value = _input == "" ? 0 : int.Parse(_input);
			}
			catch(Exception e)
			{
				Debug.LogError($"Failed to parse final traitor cases {_input}\nError: {e}");
				value = 1;
			}

			creating_lead.setForcedEndTraitorCases(value);
			forced_end_traitor_cases_slider.SetValueWithoutNotify(value);
		}

		public void chooseAvailableRoles()
		{
			openNewMenu(codex_menu);
			// Opens the codex on the region's innocent roles with the current roles toggled. The
			// prime suspect roles are passed separately, and RegionDataSO.min_required is the
			// allowed selection range.
			codex_menu.openRegionPageWithToggle(creating_lead.case_type.fromType(),
												RoleClassifications.INNOCENT,
												creating_lead.lead_roles,
												creating_lead.prime_suspect_set.set_roles,
												RegionDataSO.min_required,
												_selected =>
												{
													creating_lead.setAvailableRoles(_selected);
													// Shows All only when the selection has exactly as
													// many roles as the region offers.
													available_roles_text.text =
														(_selected.Count == all_available_roles.Count)
															? allLocalised
															: customLocalised;
												});
		}

		public void chooseAvailableQuirks()
		{
			openNewMenu(codex_menu);
			codex_menu.openQuirksPageWithToggle(
				creating_lead.case_type.fromType(),
				creating_progression_manager.getAvailableQuirks(),
				new List<CaseQuirks>(),
				new MinMaxInt(3,
							  999),
				_selected =>
				{
					// Selecting every quirk resets the manager to the region defaults instead of
					// storing a list.
					if(_selected.Count == all_available_quirks.Count)
					{
						creating_progression_manager.resetAvailableQuirks();
						available_quirks_text.text = allLocalised;
					}
					else
					{
						creating_progression_manager.setAvailableQuirks(_selected);
						available_quirks_text.text = customLocalised;
					}
				});
		}

		public void chooseStartingQuirks()
		{
			openNewMenu(codex_menu);
			codex_menu.openQuirksPageWithToggle(creating_lead.case_type.fromType(),
												creating_lead.clues_as_quirks,
												new List<CaseQuirks>(),
												new MinMaxInt(0,
															  8),
												_selected =>
												{
													starting_quirks_text.text =
														(_selected.Count == 0) ? noneLocalised : customLocalised;
													creating_lead.setStartingClues(_selected);
												});
		}

		/// <summary>
		/// Each label looks its key up in the misc localisation asset and falls back to the English
		/// method when needed.
		/// </summary>
		private string leadLengthLocalised =>
			LocalisationHelper.checkTranslation(localisation_asset, loc_lead_length_key, englishLeadLength, false);

		private string englishLeadLength() => "Lead Length:";

		private string neededArrestsLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																					 loc_needed_arrests_key,
																					 englishNeededArrests,
																					 false);

		private string englishNeededArrests() => "Arrests Needed:";

		private string customLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																			  loc_custom_key,
																			  englishCustom,
																			  false);

		private string englishCustom() => "Custom";

		private string allLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																		   loc_all_key,
																		   englishAll,
																		   false);

		private string englishAll() => "All";

		private string defaultLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																			   loc_default_key,
																			   englishDefault,
																			   false);

		private string englishDefault() => "Default";

		private string defaultExpandLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																					 loc_defaultExpand_key,
																					 englishDefaultExpand,
																					 false);

		private string englishDefaultExpand() => "Default (Expand Jurisdiction)";

		private string defaultPublicUnrestLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																						   loc_defaultPublicUnrest_key,
																						   englishDefaultPublicUnrest,
																						   false);

		private string englishDefaultPublicUnrest() => "Default (Public Unrest)";

		private string noneLocalised => LocalisationHelper.checkTranslation(localisation_asset,
																			loc_none_key,
																			englishNone,
																			false);

		private string englishNone() => "None";

		/// <summary>
		/// Formats fractions back as whole percents; for example, 0.25 and 0.6 give "25 to 60".
		/// </summary>
		private string difficultyLocalised(MinMaxFloat _diff) =>
			LocalisationHelper.checkTranslationWithData(localisation_asset,
														loc_difficulty,
														englishDifficulty,
														Mathf.RoundToInt(_diff.min * 100).ToString(),
														Mathf.RoundToInt(_diff.max * 100)
															 .ToString(),
														true);

		private string englishDifficulty(string _d1, string _d2) => $"{_d1} to {_d2}";

		/// <summary>
		/// Every key below is looked up in this one asset.
		/// </summary>
		private AssetKey localisation_asset => LocalisationHelper.misc_asset;

		private string loc_lead_length_key => "CLM [length]";

		private string loc_needed_arrests_key => "CLM [na]";

		private string loc_custom_key => $"Custom";

		private string loc_all_key => $"All";

		private string loc_default_key => $"Default";

		private string loc_defaultExpand_key => "Default [exp]";

		private string loc_defaultPublicUnrest_key => "Default [unr]";

		private string loc_none_key => $"None";

		private string loc_difficulty => "custom_mode [diff]";
	}
}
