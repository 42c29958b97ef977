/*
 * Shows a tooltip whose text is the translation when one is needed and found, and otherwise
 * tooltip. Each {n} placeholder is replaced by the text for the n-th input entry under the current
 * input type. setUp or setUpAndStart must run before open or fadeAndDestroy, since they create the
 * coroutine runner; close alone checks for it. setUpAndStart also fades in and, unless keyboard
 * and mouse are forced, watches the input type each frame to rebuild the text when it changes.
 */
using UnityEngine;
using TMPro;
using GaldeRex.Extensions;
using GaldeRex.Coroutines;
using System.Collections;
using GaldeRex.PropertyDrawers;
using UnityEngine.InputSystem;
using System.Collections.Generic;


public class TemporaryToolTip : MonoBehaviour, BraleRo.IAmLocalised
{
    // -- REFERENCES --
    [Header("References")]
        [SerializeField] CanvasGroup group;
        [SerializeField] TMP_Text text;


    // -- SETTINGS --
    [Header("Settings")]
        [SerializeField] List<InputAssetPerType> input;
        /// <summary>
        /// Used only when colour_sprite is set, and shown in the inspector only then.
        /// </summary>
        [SerializeField, ConditionalField("colour_sprite")] Color colour = new Color(1f, 1f, 1f, 1f);
        [SerializeField, TextArea(2, 2)] string tooltip;
        [SerializeField] bool force_kbm;
        [SerializeField] string localisation_key;
        [SerializeField] bool colour_sprite;


    CoroutineRunner menuing_runner;
    PlayerInput player_input;

    public void setUp (PlayerInput _input)
    {
        player_input = _input;
        menuing_runner = new CoroutineRunner(this);
    }
    
    public void setUpAndStart (PlayerInput _input)
    {
        player_input = _input;
        menuing_runner = new CoroutineRunner(this);

        setToolTipText();
        menuing_runner.run(CoroutineLibrary.fade(group, 1f, 0.25f, CoroutineExtensions.easeInOutFunc));

        if (!force_kbm) { checkInput().start(this); }
    }

    void setToolTipText ()
    {
        string tt = checkTransalte();
        for (int i = 0; i < input.Count; i++)
        {
            // Placeholders are one-based: input[0] fills {1} and input[1] fills {2}; with
            // colour_sprite the colour is passed as well.
            tt = tt.Replace("{" + (i + 1).ToString() + "}", colour_sprite ? 
                                                                input[i].getText(force_kbm ? InputType.KBM : InputsHelper.getInputType(player_input), colour, true) :
                                                                input[i].getText(force_kbm ? InputType.KBM : InputsHelper.getInputType(player_input), true));
        }
        text.text = tt;
    }

    public void fadeAndDestroy ()
    {
        menuing_runner.run(CoroutineLibrary.fade(group, 0f, 0.25f, CoroutineExtensions.easeInOutFunc).addCallback(() => Destroy(gameObject)));
    }

    public void open ()
    {
        setToolTipText();
        menuing_runner.run(CoroutineLibrary.fade(group, 1f, 0.25f, CoroutineExtensions.easeInOutFunc));
    }

    public void close ()
    {
        if (menuing_runner == null) { return; }
        menuing_runner.run(CoroutineLibrary.fade(group, 0f, 0.25f, CoroutineExtensions.easeInOutFunc));
    }

    IEnumerator checkInput ()
    {
        InputType last_input = InputsHelper.getInputType(player_input);
        // The loop has no exit, so it runs for as long as the coroutine is kept running.
        while (true)
        {
            InputType cur_input = InputsHelper.getInputType(player_input);
            if (last_input != cur_input)
            {
                last_input = cur_input;
                setToolTipText();
            }

            yield return null;
        }
    }

    string checkTransalte ()
    {
        if (BraleRo.BraleRoHandler.needs_translation &&
            BraleRo.BraleRoHandler.instance.translate(localisation_asset, loc_tuto_key, out string translated, true))
        {
            return translated;
        }
        return tooltip;
    }

    /// <summary>
    /// The lookup key is localisation_key with " [tooltip]" appended, searched in the UI
    /// localisation asset.
    /// </summary>
    string loc_tuto_key => localisation_key + " [tooltip]";
    BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
}
