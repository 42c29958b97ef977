/*
 * Runs the in-game bug report menu: a submission collects the recent log, a size-limited save
 * snapshot and the input scheme with language, then hands them to BugReporterHelper.Send. Its
 * reply arrives in sentMessage, which either swaps the form for a confirmation or flashes an error
 * and leaves the form open for a retry; closing the menu resets everything.
 */
using TMPro;
using GaldeRex.Extensions.Unity;
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Net.Http;

public class BugReporter : MenuBase
{
    [Header("References")]
    [SerializeField] private TMP_InputField bug_description;
    [SerializeField] private JiggleButton submit_button;
    [SerializeField] private CanvasGroup reporting_section;
    [SerializeField] private CanvasGroup sent_section;
    [SerializeField] private CanvasGroup error_group;
    [SerializeField] private Button sent_button;
    
    /// <summary>
    /// Needs no report in flight and at least six characters of text; "crash" (5 characters) keeps
    /// submit off.
    /// </summary>
    private bool can_send => !sending_message && bug_description.text.Length > 5;
    
    private CoroutineRunner report_fade_runner;
    private CoroutineRunner sent_fade_runner;
    private CoroutineRunner error_fade_runner;
    
    private bool sending_message = false;
    private string input_device_start;
    
    protected override void Awake() {
        base.Awake();
        report_fade_runner = new CoroutineRunner(this);
        sent_fade_runner = new CoroutineRunner(this);
        error_fade_runner = new CoroutineRunner(this);
        sending_message = false;
    }

    /// <summary>
    /// Stores the current control scheme, falling back to the game's most recent one when it is
    /// null or empty.
    /// </summary>
    public void setInputDevice() 
    {
        input_device_start = input.currentControlScheme;
        if (input_device_start == null || input_device_start == "") {
            input_device_start = GameHandler.instance.most_recent_control_scheme;
        }
    }
    
    public void checkSubmitInteractability()
    {
        submit_button.interactable = can_send;
    }
    
    public void submitBugReport()
    {
        if (!can_send) return;
        // Keeps can_send false until sentMessage clears it, which blocks a second submission while
        // one is in flight.
        sending_message = true;
        
        // Whitespace-only or missing values are replaced by the scheme current at submit time.
        if (input_device_start == null || input_device_start.Trim() == "") input_device_start = input.currentControlScheme;
        
        var log_message = LogReports.instance.getLogQueue();
        
        var save_string = getSaveString(log_message);
        
        BugReporterHelper.Send(
            bug_description.text, 
            log_message,
            save_string, 
            input_device_start + $" | {BraleRo.BraleRoHandler.instance.current_language}",
            sentMessage);
    }
    
    private void sentMessage(bool _success)
    {
        sending_message = false;

        if (_success) {
            // Input is cut at once, before the 0.15 s fade-out starts, so the form cannot be
            // reused while fading.
            reporting_section.interactable = false;
            reporting_section.blocksRaycasts = false;
            report_fade_runner.run(
                CoroutineLibrary.fade(reporting_section, 0f, 0.15f));
            sent_fade_runner.run(
                CoroutineLibrary.addCallback(
                    CoroutineLibrary.fade(sent_section, 1f, 0.25f),
                    () =>
                    {
                        // The confirmation becomes clickable only after its 0.25 s fade-in ends;
                        // gamepad users get the button selected for them.
                        sent_section.interactable = true;
                        sent_section.blocksRaycasts = true;
                        if (StaticHelper.isUsingGamepad(input)) sent_button.Select();
                    }));
        }
        else {
            // All on one runner: fade in over 0.15 s, hold for 4 s, then fade out over 1 s.
            error_fade_runner.run(
                CoroutineLibrary.addCallback(
                    CoroutineLibrary.fade(error_group, 1f, 0.15f, CoroutineExtensions.easeInOutFunc),
                    () => error_fade_runner.run(
                        CoroutineLibrary.wait(4f, () => error_fade_runner.run(
                            CoroutineLibrary.fade(error_group, 0f, 1f, CoroutineExtensions.easeInOutFunc))))));
        }
    } 
    
    private string getSaveString(string _log)
    {
        if (GameHandler.instance.current_scene == "MainMenuScene") {
            return "MainMenuScene";
        }
        
        else if (Save.SaveHandler.instance.save_data.is_some) {
            var saving = new Save.SaveData(GameHandler.instance.current_scene, Save.SaveHandler.instance.save_data.value.toGameState());
            var data = JsonUtility.ToJson(saving);
            
            // Budget is 21000 minus the log length; with a 5000-character log, JSON of 16000 or
            // more first drops lines, pins and strings data, then falls back to the current case
            // alone.
            if (data.Length >= 21000 - _log.Length) {
                saving.lines_data = new ();
                saving.pins_data = new ();
                saving.strings_data = new ();
                data = JsonUtility.ToJson(saving);
                
                if (data.Length >= 21000 - _log.Length) {
                    if (saving.current_case.is_some) {
                        data = JsonUtility.ToJson(saving.current_case.value);
                    }
                    else {
                        data = $"E1 - No current case, save too long. Scene: {GameHandler.instance.current_scene}";
                    }
                    // This check uses 20000, so with that same 5000-character log the case JSON
                    // must stay under 15000.
                    if (data.Length >= 20000 - _log.Length) {
                        data = "E2 - Current case too long!";
                    }
                }
            }
            return data;
        } 
        
        else if (GameHandler.State.current_case.is_some) {
            // No save loaded but a case is active: only that case is serialized, with the same
            // 21000 budget.
            var data = JsonUtility.ToJson(GameHandler.State.current_case.value);
            
            if (data.Length >= 21000 - _log.Length) {
                data = "E3 - Current case too long!";
            }
            return data;
        } 
        
        else {
            return GameHandler.instance.current_scene;
        }
    }
    
    protected override void onMenuClosed() 
    {
        base.onMenuClosed();
        // Resets so the next opening shows an empty, unsendable form with the reporting section
        // on.
        bug_description.text = "";
        submit_button.interactable = false;
        
        reporting_section.putOn(true);
        sent_section.putOn(false);
        
        sending_message = false;
    }
}
