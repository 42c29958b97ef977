/*
 * Reveals dialogue in a text box, opening the box first if needed, then optionally waits for a
 * click or a one-second auto continue before the caller's callback. The public writeDialogue
 * overloads wrap that callback in dialogue_callback and start the private writer on
 * advanced_dialogue_runner. The completion callback added in Awake calls and clears
 * dialogue_callback. trySkipDialogue either ends a click wait or, when skipping is allowed, stops
 * the writer, shows every character and calls the stored callback itself.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Mono;
using GaldeRex.TextAnimation;
using BraleRo;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Visual;

public class DialogueBox : TextBox
{
    public bool wait_for_click
    { get; protected set; }

    protected Maybe<Action> dialogue_callback = new Maybe<Action>();

    protected bool can_skip_dialogue;
    protected bool waiting_click;

    protected AdvancedCoroutineRunner advanced_dialogue_runner;
    protected CoroutineRunner wait_for_click_runner;
    protected CoroutineRunner fade_runner;

    public bool writting_dialogue {get; private set;}

    protected override void Awake()
    {
        base.Awake();

        advanced_dialogue_runner = new AdvancedCoroutineRunner(this);
        advanced_dialogue_runner.addCallback(() => {
            if (dialogue_callback.is_some)
                dialogue_callback.value();
            dialogue_callback = new Maybe<Action>();
        });
        wait_for_click_runner = new CoroutineRunner(this);
        fade_runner = new CoroutineRunner(this);
    }

    public void trySkipDialogue(Action _on_skip, Action _on_end_wait)
    {
        // A pending click wait takes priority: the press ends the wait and nothing is skipped.
        if (waiting_click)
        {
            waiting_click = false;

            _on_end_wait();

            return;
        }

        if (!can_skip_dialogue)
            return;

        writting_dialogue = false;

        advanced_dialogue_runner.stop();

        // Stopping the writer leaves the text part-written, so every character is made visible
        // directly.
        dialogue_text.maxVisibleCharacters = dialogue_text.textInfo.characterCount;

        can_skip_dialogue = false;

        _on_skip();

        if (dialogue_callback.is_some)
            dialogue_callback.value();
    }


    // WRITING DIALOGUE //

    public void writeDialogue(string _content, Action _callback, bool _can_skip, bool _wait_for_click, bool _auto_continue)
    {
        wait_for_click = _wait_for_click;

        dialogue_callback = new Action(() =>
        {
            // wait_for_click is read when the callback runs, not when it is built, so a later
            // writeDialogue call that changes it affects this callback too.
            if (wait_for_click)
            {
                wait_for_click_runner.run(waitForClick(_auto_continue).addCallback(_callback));
            }
            else
            {
                _callback();
            }
        }).maybe();

        advanced_dialogue_runner.run(writeDialogue(_content, new List<(int, Action)>(), _can_skip));
    }

    public void writeDialogue(string _content, List<(int, Action)> _events, Action _callback, bool _can_skip, bool _wait_for_click, bool _auto_continue)
    {
        wait_for_click = _wait_for_click;

        dialogue_callback = new Action(() =>
        {
            if (wait_for_click)
            {
                wait_for_click_runner.run(waitForClick(_auto_continue).addCallback(_callback));
            }
            else
            {
                _callback();
            }
        }).maybe();

        advanced_dialogue_runner.run(writeDialogue(_content, _events, _can_skip));
    }

    private IEnumerator writeDialogue(string _content, List<(int, Action)> _events, bool _can_skip = true)
    {
        can_skip_dialogue = _can_skip;

        // When the box is closed or still fading, it is opened first, and skipping stays off until
        // the open callback fires.
        if (!is_open || fade_runner.is_running)
        {
            can_skip_dialogue = false;
            bool opened = false;
            open(() => { opened = true; });

            while (!opened)
                yield return null;

            can_skip_dialogue = _can_skip;
        }

        TextHelper.bakeText(dialogue_text, _content, bake_text);

        writting_dialogue = true;

        if (audio_sfx)
            audio_runner.run(checkDialogueAudio());

        yield return DialogueTextWriter.writeDialogueToText(dialogue_text, _events, TextHelper.fetchAnimationFromLink, write_speed, false, fade_text, fade_speed);

        // After writing, events at or past the final visible character count are invoked here.
        _events.ForEach(_e => {
            if (_e.Item1 >= dialogue_text.maxVisibleCharacters)
            {
                _e.Item2();
            }
        });

        writting_dialogue = false;

        if (audio_sfx)
            audio_runner.stop();
    }



    private IEnumerator waitForClick(bool _auto)
    {
        waiting_click = true;

        // With _auto, the wait also ends after one second. The auto coroutine clears its own
        // handle when it finishes, so it is stopped only while still running.
        Maybe<Coroutine> auto = new Maybe<Coroutine>();

        if (_auto)
            auto = waitForClickAuto().addCallback(() => auto = new Maybe<Coroutine>()).start(this).maybe();

        // The wait ends when trySkipDialogue or the auto timer clears waiting_click.
        while (waiting_click)
            yield return null;

        auto.stopCoroutineIfSome(this);

        waiting_click = false;
    }


    private IEnumerator waitForClickAuto()
    {
        yield return CoroutineLibrary.wait(1f);

        waiting_click = false;
    }

    /// <summary>
    /// Editor Reset fills the canvas group and text references from this object and its children.
    /// </summary>
    private void Reset()
    {
        group = GetComponent<CanvasGroup>();
        dialogue_text = GetComponentInChildren<TMP_Text>();
    }
    public int getVisibleCharacters()
    {
        return dialogue_text.maxVisibleCharacters;
    }
    public Color getTextColour()
    {
        return dialogue_text.color;
    }
}
