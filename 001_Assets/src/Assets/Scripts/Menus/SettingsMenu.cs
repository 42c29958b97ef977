/*
 * A settings menu with a main list of section buttons that swaps in one section panel (graphics,
 * audio or gameplay) using fades and a background animation. Each control starts from the value
 * stored in SettingsHandler, and most changes are written straight back to it. Start fills the
 * panels once and hooks control-scheme changes so the selection tint follows gamepad or mouse use.
 * Moves between the list and a section go through moveToSection and closeSection, which track
 * current_section and refuse new moves while a transition coroutine runs. tryClose leaves an open
 * section first and closes the whole menu only from the main list. Live scene objects are
 * refreshed only in the game scene, and a language change takes effect only after confirmation, by
 * reloading the main menu scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Unity;
using TMPro;
using BraleRo;
using Localisation;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using Audio;
using GaldeRex.Extensions.Random;

public class SettingsMenu : MenuBase, IAmLocalised
{
  #region VARIABLES

  /// <summary>
  /// Which panel is showing. MAIN means only the main list of section buttons is up, and it is the
  /// only state from which tryClose closes the whole menu.
  /// </summary>
  private enum Sections
  {
    MAIN,
    GRAPHICS,
    AUDIO,
    GAMEPLAY,
    MISC,
  }

  /// <summary>
  /// Picks which stored volume setVolume writes; the SFX case also plays a throttled tick.
  /// </summary>
  private enum VolumeTypes
  {
    MASTER,
    MUSIC,
    ATMO,
    SFX,
  }

  //references
  [Header("Animation")]
  [SerializeField] private BackgroundMenuAnimationManager animation_manager = default;
  /// <summary>
  /// The main list of section buttons. Its input is turned off while it fades out as a section
  /// opens, and turned back on after it fades in on close.
  /// </summary>
  [SerializeField] private CanvasGroup main_group = default;

  [Header("Overarching")]
  [SerializeField] Selectable section_back_button = default;
  /// <summary>
  /// Selected-state tint used while a gamepad is in use; otherwise the tint is white.
  /// </summary>
  [SerializeField] Color controller_selected_colour = default;
  [SerializeField] ConfirmationMenu confirmation_menu = default;

  //graphics settings
  [Header("Graphic Settings References")]
  //references
  [SerializeField] private CanvasGroup graphics_group = default;
  /// <summary>
  /// Active objects are shown before a section fades in and hidden right after it fades out.
  /// </summary>
  [SerializeField] GameObject graphics_group_active = default;
  [SerializeField] private TMP_Dropdown screen_mode = default;
  [SerializeField] private TMP_Dropdown screen_resolution = default;
  [SerializeField] private TMP_Text fps_handle_text = default;
  [SerializeField] private Slider fps_limiter = default;
  [SerializeField] private TMP_Text film_grain_handle_text = default;
  [SerializeField] private Slider screen_film_grain = default;
  [SerializeField] private TMP_Text chromatic_aberation_handle_text = default;
  [SerializeField] private Slider chromatic_aberation = default;
  [SerializeField] private TMP_Text font_size_handle_text = default;
  [SerializeField] private Slider font_size = default;
  /// <summary>
  /// Given the chosen resolution at once in setScreenResolution.
  /// </summary>
  [SerializeField] GaldeRex.Resolution.CameraResolution cam_res = default;
  [SerializeField] Button graphics_button = default;

  //audio settings
  [Header("Audio Settings References")]
  //references
  [SerializeField] private CanvasGroup audio_group = default;
  [SerializeField] GameObject audio_group_active = default;
  [SerializeField] private Slider master_volume = default;
  [SerializeField] private TMP_Text master_volume_handle_text = default;
  [SerializeField] private Slider music_volume = default;
  [SerializeField] private TMP_Text music_volume_handle_text = default;
  [SerializeField] private Slider atmo_volume = default;
  [SerializeField] private TMP_Text atmo_volume_handle_text = default;
  [SerializeField] private Slider sfx_volume = default;
  [SerializeField] private TMP_Text sfx_volume_handle_text = default;
  /// <summary>
  /// Cleared after each SFX tick and set again 0.15 s of real time later, so dragging the SFX
  /// slider plays at most one tick per 0.15 s.
  /// </summary>
  bool can_play_tick = true;
  [SerializeField] Button audio_button = default;

  //gameplay settings
  [Header("Gameplay Settings References")]
  //references
  [SerializeField] private CanvasGroup gameplay_group = default;
  [SerializeField] GameObject gameplay_group_active = default;
  [SerializeField] private TMP_Dropdown language = default;
  [SerializeField] private TMP_Dropdown show_tooltips = default;
  [SerializeField] private TMP_Dropdown clear_notes_on_reveal_all = default;
  [SerializeField] private TMP_Dropdown show_truth_symbols = default;
  [SerializeField] private TMP_Dropdown show_pin_symbols = default;
  /// <summary>
  /// Shown only once the casino region is unlocked. Its visibility also decides which dropdown
  /// counts as the bottom of the gameplay section for navigation.
  /// </summary>
  [SerializeField] GameObject casino_settings_parent = default;
  [SerializeField] private TMP_Dropdown casino_lights = default;
  [SerializeField] GameObject docks_settings_parent = default;
  [SerializeField] private TMP_Dropdown docks_lever = default;
  [SerializeField] Button gameplay_button = default;

  //misc settings starts here
  [Header("MISC Settings References")]
  //references
  [SerializeField] private CanvasGroup misc_group = default;
  [SerializeField] GameObject misc_group_active = default;
  [SerializeField] Button misc_button = default;

  //private variables
  List<Vector2Int> resolutions = default;
  Sections current_section = Sections.MAIN;
  /// <summary>
  /// True while an open or close coroutine runs. moveToSection and closeSection do nothing
  /// meanwhile, so a second press can't start overlapping fades.
  /// </summary>
  bool moving_section = false;

  #endregion VARIABLES

  #region UNITY

  /// <summary>
  /// The controls are filled before the input hook is added. Setting the tint from the current
  /// gamepad state covers the time before the first onControlsChanged event.
  /// </summary>
  public void Start()
  {
    setUpGraphicsSettings();
    setUpAudioSettings();
    setUpGameplaySettings();
    setUpMiscSettings();
    setSliderSelectionColour(GameHandler.instance.using_gamepad);
    input.onControlsChanged += swapControls;
    confirmation_menu.setPlayerInput(input);
  }

  /// <summary>
  /// Acts only on the canceled phase, which is the release of the bound control, and only while the
  /// menu is open. From a section it returns to the main list instead of closing.
  /// </summary>
  public void tryClose(InputAction.CallbackContext _context)
  {
    if (_context.canceled && is_open)
    {
      if (current_section == Sections.MAIN)
      {
        closeMenu();
      }
      else
      {
        closeSection();
      }
    }
  }

  #endregion UNITY

  #region Section Utility

  public void moveToGraphics() {
    moveToSection(Sections.GRAPHICS);
  }

  public void moveToAudio() {
    moveToSection(Sections.AUDIO);
  }

  public void moveToGameplay() {
    moveToSection(Sections.GAMEPLAY);
  }

  public void moveToMisc() {
    moveToSection(Sections.MISC);
  }

  /// <summary>
  /// Ignored on the main list or during a transition. current_section becomes MAIN at once, before
  /// the fade finishes, and moving_section blocks further moves until the fade is done.
  /// </summary>
  public void closeSection()
  {
    if (current_section == Sections.MAIN || moving_section) {
      return;
    }

    // Outside the main menu scene, the game-pause audio parameter is 0 while the audio section is
    // open (set in moveToSection) and goes back to 1 here when that section is left.
    if (GameHandler.instance.current_scene != "MainMenuScene" && current_section == Sections.AUDIO) {
      AudioHandler.instance.setGlobalParameter(GlobalParams.GAME_PAUSE, 1);
    }

    CoroutineLibrary.start(closeSection(getGroup(current_section), getButtonActive(current_section)), this);

    // With a gamepad, focus goes back to the button of the section being left.
    if (GameHandler.instance.using_gamepad) {
      getButton(current_section).Select();
    }
    current_section = Sections.MAIN;
  }

  /// <summary>
  /// Opens a section unless the menu is closed, that section is already showing, or a transition is
  /// running. The section's active object is shown before the fade starts so its contents are
  /// present as it fades in.
  /// </summary>
  private void moveToSection(Sections _section) {

    if (GameHandler.instance.current_scene != "MainMenuScene" && _section == Sections.AUDIO) {
      AudioHandler.instance.setGlobalParameter(GlobalParams.GAME_PAUSE, 0);
    }

    if (!is_open || current_section == _section || moving_section) {
      return;
    }

    GameObject button_active = getButtonActive(_section);
    button_active.SetActive(true);
    CoroutineLibrary.start(openSection(getGroup(_section)), this);
    
    current_section = _section;

    // Once moved, the back button is shown and hidden along with the opened section's active
    // object.
    section_back_button.transform.SetParent(button_active.transform);

    Navigation section_back_navigation = section_back_button.navigation;
    Selectable bottom_selectable = getBottomSelectable(_section);
    section_back_navigation.selectOnUp = bottom_selectable;
    section_back_button.navigation = section_back_navigation;

    // Closes the loop: down from the bottom control reaches the back button, and up from the back
    // button returns to that control.
    bottom_selectable.setNavigationDown(section_back_button);

    if (GameHandler.instance.using_gamepad) {
      section_back_button.Select();
    }
  }

  /// <summary>
  /// These lookups map a section to its objects. MAIN has no objects, so passing it throws
  /// ArgumentException.
  /// </summary>
  GameObject getButtonActive(Sections _section) {
    switch (_section)
    {
      case Sections.GRAPHICS: return graphics_group_active;
      case Sections.AUDIO: return audio_group_active;
      case Sections.GAMEPLAY: return gameplay_group_active;
      case Sections.MISC: return misc_group_active;

      default: throw new ArgumentException($"No button active set for section {_section}!");
    }
  }

  CanvasGroup getGroup(Sections _section) {
    switch (_section)
    {
      case Sections.GRAPHICS: return graphics_group;
      case Sections.AUDIO: return audio_group;
      case Sections.GAMEPLAY: return gameplay_group;
      case Sections.MISC: return misc_group;

      default: throw new ArgumentException($"No group set for section {_section}!");
    }
  }

  Selectable getButton(Sections _section) {
    switch (_section)
    {
      case Sections.GRAPHICS: return graphics_button;
      case Sections.AUDIO: return audio_button;
      case Sections.GAMEPLAY: return gameplay_button;
      case Sections.MISC: return misc_button;

      default: throw new ArgumentException($"No button set for section {_section}!");
    }
  }

  /// <summary>
  /// Last navigable control of a section. For gameplay, only rows that are shown count: the docks
  /// lever if the docks row is active, otherwise casino lights if that row is active, otherwise the
  /// pin-symbol dropdown.
  /// </summary>
  Selectable getBottomSelectable(Sections _section) {
    switch (_section)
    {
      case Sections.GRAPHICS: return font_size;
      case Sections.AUDIO: return sfx_volume;
      case Sections.GAMEPLAY:
        return 
          docks_settings_parent.activeSelf 
            ? docks_lever 
              : casino_settings_parent.activeSelf
                ? casino_lights : show_pin_symbols;

      default: throw new ArgumentException($"No Selectable set for section {_section}!");
    }
  }

  /// <summary>
  /// The main list loses input and fades out over 0.25 s. It then waits for the animation duration
  /// minus 0.35 s, and the section fades in over 0.35 s before taking input. With a 1 s animation
  /// the section is ready at 0.25 + 0.65 + 0.35 = 1.25 s.
  /// </summary>
  IEnumerator openSection(CanvasGroup _group) {
    moving_section = true;

    animation_manager.openingMenuAnimation();
    main_group.blocksRaycasts = false;
    main_group.interactable = false;
    yield return main_group.fadeRealTime(0, .25f, CoroutineExtensions.easeInOutFunc);

    yield return CoroutineLibrary.wait(animation_manager.getAnimationDuration(true) - .35f);
  
    yield return _group.fadeRealTime(1, .35f, CoroutineExtensions.easeInOutFunc);
    _group.interactable = true;
    _group.blocksRaycasts = true;
    
    moving_section = false;
  }

  /// <summary>
  /// Runs in reverse order: the section loses input, fades out over 0.25 s and has its active
  /// object hidden. It then waits for the animation duration minus 0.6 s, and the main list fades
  /// in over 0.35 s. With a 1 s animation that is 0.25 + 0.4 + 0.35 = 1.0 s.
  /// </summary>
  IEnumerator closeSection(CanvasGroup _group, GameObject _button_active) {
    moving_section = true;

    _group.interactable = false;
    _group.blocksRaycasts = false;
    
    animation_manager.closingMenuAnimation();
    yield return _group.fadeRealTime(0, .25f, CoroutineExtensions.easeInOutFunc);
    _button_active.SetActive(false);
    
    yield return CoroutineLibrary.wait(animation_manager.getAnimationDuration(true) - .6f);
    
    yield return main_group.fadeRealTime(1, .35f, CoroutineExtensions.easeInOutFunc);
    main_group.blocksRaycasts = true;
    main_group.interactable = true;
    
    moving_section = false;
  }

  #endregion Section Utility

  #region Graphics

  /// <summary>
  /// Copies the stored graphics settings into the controls. Sliders use SetValueWithoutNotify so
  /// that filling them does not call their setters.
  /// </summary>
  void setUpGraphicsSettings() {
    screen_mode.value = SettingsHandler.screen_mode;

    resolutions = SettingsHandler.instance.getPossibleScreenRes();
    // Reversed before the index search, so res_index matches the option order built below.
    resolutions.Reverse();
    Vector2Int current_screen_res = SettingsHandler.screen_resolution;
    int res_index = resolutions.FindIndex(0, _v => _v == current_screen_res);
    // A stored resolution that is not in the list is appended as the last option so it can still
    // be shown as selected. With 5 listed sizes it becomes index 5.
    if (res_index == -1) {
      res_index = resolutions.Count;
      resolutions.Add(current_screen_res);
    }

    screen_resolution.ClearOptions();
    screen_resolution.AddOptions(resolutions.Select(_vec => _vec.x.ToString() + " x " + _vec.y.ToString()).ToList());
    screen_resolution.value = res_index;

    // A target of -1 means no cap. The slider is an offset from min_fps, and one step past max_fps
    // stands for unlimited; setFpsLimit reads it back the same way.
    if (SettingsHandler.fps_target == -1) {
      fps_limiter.SetValueWithoutNotify(SettingsHandler.max_fps - SettingsHandler.min_fps + 1);
      fps_handle_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_fps_unlimited_key, englishUnlimited, true);
      fps_handle_text.alignment = TextAlignmentOptions.Right;
    } else {
      fps_limiter.SetValueWithoutNotify(SettingsHandler.fps_target - SettingsHandler.min_fps);
      fps_handle_text.text = SettingsHandler.fps_target.ToString();
      fps_handle_text.alignment = TextAlignmentOptions.Center;
    }

    screen_film_grain.SetValueWithoutNotify(SettingsHandler.film_grain);
    film_grain_handle_text.text = $"{Mathf.RoundToInt(SettingsHandler.film_grain * 100)}%";

    chromatic_aberation.SetValueWithoutNotify(SettingsHandler.chromatic_aberation);
    chromatic_aberation_handle_text.text = $"{Mathf.RoundToInt(SettingsHandler.chromatic_aberation * 100)}%";

    // The stored font size is an integer shown on the slider in hundredths: 30 becomes 0.3, and
    // setFontSize multiplies by 100 and rounds.
    font_size.SetValueWithoutNotify(SettingsHandler.font_size / 100f);
    setFontSizeHandleText(SettingsHandler.font_size);
  }

  public void setScreenResolution(int _value) {
    SettingsHandler.screen_resolution = resolutions[_value];
    cam_res.forceUpdate(resolutions[_value]);
  }

  public void setScreenMode(int _value) {
    SettingsHandler.screen_mode = _value;
  }

  /// <summary>
  /// Slider value plus min_fps gives the cap. With min_fps 30 and max_fps 144, value 0 gives 30 and
  /// value 114 gives 144. Value 115 gives 145, which is over max_fps, so fps_target becomes -1 and
  /// the label reads Unlimited, right-aligned.
  /// </summary>
  public void setFpsLimit(float _value) {
    int fps_limit = Mathf.RoundToInt(_value) + SettingsHandler.min_fps;
    if (fps_limit > SettingsHandler.max_fps) {
      SettingsHandler.fps_target = -1;
      fps_handle_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_fps_unlimited_key, englishUnlimited, true);
      fps_handle_text.alignment = TextAlignmentOptions.Right;
    } else {
      SettingsHandler.fps_target = fps_limit;
      fps_handle_text.text = SettingsHandler.fps_target.ToString();
      fps_handle_text.alignment = TextAlignmentOptions.Center;
    }
  }

  public void setFilmGrain(float _value) {
    SettingsHandler.film_grain = _value;
    film_grain_handle_text.text = $"{Mathf.RoundToInt(_value * 100)}%";
  }

  public void setChromaticAberration(float _value) {
    SettingsHandler.chromatic_aberation = _value;
    chromatic_aberation_handle_text.text = $"{Mathf.RoundToInt(_value * 100)}%";
  }

  public void setFontSize(float _value) {
    int font_size_value = Mathf.RoundToInt(_value * 100);
    SettingsHandler.font_size = font_size_value;
    setFontSizeHandleText(font_size_value);
  }

  /// <summary>
  /// Labels by range: below 28 is Smaller, 28 to 31 is Default, 32 and up is Bigger. For example,
  /// 30 reads Default.
  /// </summary>
  void setFontSizeHandleText(int _value) {
    if (_value < 28) {
      font_size_handle_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_smaller_key, englishSmaller, true);
    } else if (_value < 32) {
      font_size_handle_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_default_key, englishDefault, true);
    } else {
      font_size_handle_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_bigger_key, englishBigger, true);
    }
  }

  /// <summary>
  /// English texts handed to checkTranslation together with the matching keys.
  /// </summary>
  string englishSmaller() { return "Smaller"; }
  string englishDefault() { return "Default"; }
  string englishBigger() { return "Bigger"; }
  string englishUnlimited() { return "Unlimited"; }

  /// <summary>
  /// Resets the stored graphics values, then refills the controls from them.
  /// </summary>
  public void resetGraphicsDefault() {
    SettingsHandler.setDefault(SettingsHandler.Settings.SCREEN_MODE);
    SettingsHandler.setDefault(SettingsHandler.Settings.SCREEN_RESOLUTION_X);
    SettingsHandler.setDefault(SettingsHandler.Settings.SCREEN_RESOLUTION_Y);
    SettingsHandler.setDefault(SettingsHandler.Settings.FILM_GRAIN);
    SettingsHandler.setDefault(SettingsHandler.Settings.CHROMATIC_ABERATION);
    SettingsHandler.setDefault(SettingsHandler.Settings.FPS_TARGET);
    setUpGraphicsSettings();
  }

  #endregion Graphics

  #region Audio

  void setUpAudioSettings() {
    setVolumeSlider(master_volume, master_volume_handle_text, SettingsHandler.master_volume);
    setVolumeSlider(music_volume, music_volume_handle_text, SettingsHandler.music_volume);
    setVolumeSlider(atmo_volume, atmo_volume_handle_text, SettingsHandler.atmo_volume);
    setVolumeSlider(sfx_volume, sfx_volume_handle_text, SettingsHandler.sfx_volume);
  }

  /// <summary>
  /// Volumes run from 0 to 1 and are shown as rounded percentages, so 0.756 shows as 76%.
  /// </summary>
  void setVolumeSlider(Slider _slider, TMP_Text _handle, float _value) {
    _slider.value = _value;
    _handle.text = $"{Mathf.RoundToInt(_value * 100)}%";
  }

  public void setMasterVolume(float _value) { setVolume(VolumeTypes.MASTER, master_volume_handle_text, _value); }

  public void setMusicVolume(float _value) { setVolume(VolumeTypes.MUSIC, music_volume_handle_text, _value); }

  public void setAtmoVolume(float _value) { setVolume(VolumeTypes.ATMO, atmo_volume_handle_text, _value); }

  public void setSfxVolume(float _value) { setVolume(VolumeTypes.SFX, sfx_volume_handle_text, _value); }

  /// <summary>
  /// The label is updated first, then the matching stored volume, and then AudioHandler reapplies
  /// the volumes so the change can be heard while dragging.
  /// </summary>
  void setVolume(VolumeTypes _type, TMP_Text _handle, float _value) {
    _handle.text = $"{Mathf.RoundToInt(_value * 100)}%";
    switch (_type)
    {
      case VolumeTypes.MASTER: SettingsHandler.master_volume = _value; break;
      case VolumeTypes.MUSIC: SettingsHandler.music_volume = _value; break;
      case VolumeTypes.ATMO: SettingsHandler.atmo_volume = _value; break;
      case VolumeTypes.SFX:
      {
        SettingsHandler.sfx_volume = _value;
        //play this sound when sfx changes
        if (can_play_tick) {
          AudioHandler.Sfx.playSfx(Sfx.TICK);
          can_play_tick = false;
          //wait for the sfx to not get maxxed
          CoroutineLibrary.start(CoroutineLibrary.waitReal(.15f, () => can_play_tick = true), this);
        }
      } break;
    }
    AudioHandler.instance.changeVolumes();
  }

  /// <summary>
  /// Resets the four stored volumes, then refills the sliders from them.
  /// </summary>
  public void resetAudioSettings() {
    SettingsHandler.setDefault(SettingsHandler.Settings.MASTER_VOLUME);
    SettingsHandler.setDefault(SettingsHandler.Settings.MUSIC_VOLUME);
    SettingsHandler.setDefault(SettingsHandler.Settings.ATMO_VOLUME);
    SettingsHandler.setDefault(SettingsHandler.Settings.SFX_VOLUME);
    setUpAudioSettings();
  }

  #endregion Audio

  #region Gameplay

  /// <summary>
  /// Boolean settings map to dropdown index 1 for on and 0 for off, matching the setters that test
  /// _value == 1. SetValueWithoutNotify keeps the fill from calling those setters.
  /// </summary>
  void setUpGameplaySettings() {
    language.SetValueWithoutNotify((int)BraleRoHandler.instance.current_language.toSetting());
    show_tooltips.SetValueWithoutNotify(SettingsHandler.display_tooltips ? 1 : 0);
    clear_notes_on_reveal_all.SetValueWithoutNotify(SettingsHandler.reveal_all_clears_drawings ? 1 : 0);
    show_truth_symbols.SetValueWithoutNotify(SettingsHandler.show_truth_symbols ? 1 : 0);
    show_pin_symbols.SetValueWithoutNotify(SettingsHandler.show_pin_symbols ? 1 : 0);
    casino_lights.SetValueWithoutNotify((int)SettingsHandler.casino_lights);
    docks_lever.SetValueWithoutNotify(SettingsHandler.docks_boat_lever);

    // Region rows stay hidden until their region is unlocked, which also changes what
    // getBottomSelectable returns.
    casino_settings_parent.SetActive(GameHandler.MetaData.regionUnlocked(Regions.CASINO));
    docks_settings_parent.SetActive(GameHandler.MetaData.regionUnlocked(Regions.DOCKS));
  }

  /// <summary>
  /// Nothing is applied until the player confirms. Confirming stores the language, passes it to
  /// BraleRoHandler and loads MainMenuScene. Cancelling sets the dropdown back to the stored
  /// language without notify, so setLanguage is not called again, and closes the confirmation.
  /// </summary>
  public void setLanguage(int _value) {
    openConfirmationMenu(
      confirmation_menu, 
      LocalisationHelper.checkTranslation(localisation_asset, loc_set_language_key, englishConfirmLanguageChange, true),
      () => {
        SettingsHandler.language = (LocalisationHelper.LanguageSettings)_value;
        BraleRoHandler.instance.setNewLanguage(SettingsHandler.language.toLanguage());
        GameHandler.instance.moveToScene("MainMenuScene");
      },
      () => {
        language.SetValueWithoutNotify((int)SettingsHandler.language.toLanguage().toSetting());
        confirmation_menu.closeMenu();
      }
      );
  }

  string englishConfirmLanguageChange() { return "Changing language will restart the game.\nProceed?"; }

  public void setShowTooltips(int _value) {
    SettingsHandler.display_tooltips = _value == 1;
  }

  public void setRevealAllClearsNotes(int _value) {
    SettingsHandler.reveal_all_clears_drawings = _value == 1;
  }

  public void setAllowTestRoles(int _value) {
    SettingsHandler.allow_test_roles = _value == 1;
  }

  public void setAllowTestQuirks(int _value) {
    SettingsHandler.allow_test_quirks = _value == 1;
  }

  /// <summary>
  /// The setting is always stored, but the pins in the scene are refreshed only in GameScene, where
  /// FindObjectsOfType finds the active DragPin objects.
  /// </summary>
  public void setShowPinSymbols(int _value) {
    SettingsHandler.show_pin_symbols = _value == 1;
    if (GameHandler.instance.current_scene != "GameScene") { return; }
    UnityEngine.Object.FindObjectsOfType<Visual.DragPin>().ToList().ForEach(_e => _e.pollPinSymbol());
  }

  /// <summary>
  /// Same pattern as pin symbols: character visuals in GameScene are told the new flag directly.
  /// </summary>
  public void setShowTruthSymbols(int _value) {
    SettingsHandler.show_truth_symbols = _value == 1;
    if (GameHandler.instance.current_scene != "GameScene") { return; }
    UnityEngine.Object.FindObjectsOfType<Visual.CharacterVisual>().ToList().ForEach(_e => _e.toggleTruthSymbols(SettingsHandler.show_truth_symbols));
  }

  /// <summary>
  /// The dropdown index is cast to CasinoBulb.Settings, so the option order must match the enum
  /// order.
  /// </summary>
  public void setCasinoLights(int _value) {
    SettingsHandler.casino_lights = (Visual.CasinoBulb.Settings)_value;
    if (GameHandler.instance.current_scene != "GameScene") { return; }
    UnityEngine.Object.FindObjectsOfType<Visual.CasinoLightsManager>().ToList().ForEach(_e => _e.checkBulbSettings());
  }

  public void setDocksLever(int _value) {
    SettingsHandler.docks_boat_lever = _value;
  }

  /// <summary>
  /// Language is not among the reset settings. The controls are refilled afterwards.
  /// </summary>
  public void resetGameplaySettings() {
    SettingsHandler.setDefault(SettingsHandler.Settings.CLEAR_DRAWINGS_ON_REVEAL_ALL);
    SettingsHandler.setDefault(SettingsHandler.Settings.SHOW_TOOLTIPS);
    SettingsHandler.setDefault(SettingsHandler.Settings.SHOW_TRUTH_SYMBOLS);
    SettingsHandler.setDefault(SettingsHandler.Settings.SHOW_PIN_SYMBOLS);
    SettingsHandler.setDefault(SettingsHandler.Settings.CASINO_LIGHTS);
    SettingsHandler.setDefault(SettingsHandler.Settings.DOCKS_BOAT_LEVER);

    setUpGameplaySettings();
  }

  #endregion Gameplay

  #region MISC

  void setUpMiscSettings() {
  }

  public void setWantsTutorial(bool _on) {
  }

  public void setWantsTimer(bool _on) {
  }

  public void resetMiscSettings() {
    setUpMiscSettings();
  }


  #endregion MISC

  #region Misc Helper

  /// <summary>
  /// Added to onControlsChanged in Start.
  /// </summary>
  public void swapControls(PlayerInput _play_input) {
    setSliderSelectionColour(_play_input.isUsingGamepad());
  }

  /// <summary>
  /// Sets the selected tint on each listed dropdown and slider.
  /// </summary>
  private void setSliderSelectionColour(bool _controller) {
    Color selected_colour = _controller ? controller_selected_colour : Color.white;

    screen_mode.setSelectedColour(selected_colour);
    screen_resolution.setSelectedColour(selected_colour);
    screen_film_grain.setSelectedColour(selected_colour);
    chromatic_aberation.setSelectedColour(selected_colour);
    font_size.setSelectedColour(selected_colour);
    master_volume.setSelectedColour(selected_colour);
    music_volume.setSelectedColour(selected_colour);
    sfx_volume.setSelectedColour(selected_colour);
    atmo_volume.setSelectedColour(selected_colour);
    show_tooltips.setSelectedColour(selected_colour);
    clear_notes_on_reveal_all.setSelectedColour(selected_colour);
    show_truth_symbols.setSelectedColour(selected_colour);
    show_pin_symbols.setSelectedColour(selected_colour);
  }

  #endregion Misc Helper

  #region LOCALISATION

  /// <summary>
  /// Translations are looked up in the UI asset using the keys below.
  /// </summary>
  private AssetKey localisation_asset => LocalisationHelper.ui_asset;

  private string loc_smaller_key => "Settings [smaller]";
  private string loc_default_key => "Settings [default]";
  private string loc_bigger_key => "Settings [bigger]";
  private string loc_fps_unlimited_key => "Settings [fps_unlmt]";
  private string loc_set_language_key => "Settings [lang_conf]";

  #endregion LOCALISATION
}
