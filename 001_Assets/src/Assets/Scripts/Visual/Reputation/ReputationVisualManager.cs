/*
 * Shows reputation changes as newspapers that move, rotate and scale from a start pose to an end
 * pose, keeping at most three on screen. setReputation adds a paper only when the total changes
 * and reputation is not hidden. hideReputation adds one covered paper and blocks updates until
 * unhideReputation is called. When no headline is given, a translated or English default is used.
 */
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using BraleRo;
using System.Collections.Generic;
using UnityEngine;

namespace Visual
{
    public class ReputationVisualManager : MonoBehaviour, IAmLocalised
    {
        [Header("References")]
        [SerializeField] private RectTransform newspaper_parent;

        [Header("Prefabs")]
        [SerializeField] private Newspaper newspaper_prefab;

        [SerializeField] private Vector2 starting_news_pos;
        [SerializeField] private float starting_rotation;
        [SerializeField] private Vector2 end_news_pos;
        [SerializeField] private float end_rotation;
        [Header("Settings")]
        [SerializeField] private float animation_duration = 1.1f;

        /// <summary>
        /// Starts at -1, so the first setReputation with any total other than -1 counts as a
        /// change; a total of 0 or more is shown as a gain.
        /// </summary>
        public int reputation { get; private set; } = -1;

        public bool reputation_hidden { get; private set; }

        private Queue<Newspaper> newspaper_stack = new Queue<Newspaper>();

        public void hideReputation(Maybe<string> _headline)
        {
            if (reputation_hidden) return;

            reputation_hidden = true;

            // The hidden paper is set up with marker value 1 and gain true, and then hide covers
            // the marker.
            addNewspaperToStack(1, _headline.is_some ? _headline.value : getDefaultHeadlineText(), true).hide();
        }

        public void unhideReputation()
        {
            // Nothing is redrawn here. reputation was not updated while hidden, so the next
            // setReputation compares against the value from before hiding.
            reputation_hidden = false;
        }

        public void setReputation(int _total_reputation, Maybe<string> _headline)
        {
            if (reputation == _total_reputation || reputation_hidden) return;

            // Going from 3 to 2 gives gain false, so the new paper shows the loss line.
            bool gain = _total_reputation > reputation;

            reputation = _total_reputation;

            addNewspaperToStack(reputation, _headline.is_some ? _headline.value : getDefaultHeadlineText(), gain);
        }

        private Newspaper addNewspaperToStack(int _rep, string _headline, bool _up)
        {
            Newspaper new_newspaper = Instantiate(newspaper_prefab, newspaper_parent);

            new_newspaper.setUp(_rep, _headline, _up);

            // With three papers already queued, the oldest is destroyed before the new one is
            // added, so the count stays at three.
            if (newspaper_stack.Count > 2) Destroy(newspaper_stack.Dequeue().gameObject);

            newspaper_stack.Enqueue(new_newspaper);

            new_newspaper.transform.localPosition = starting_news_pos;
            new_newspaper.transform.localEulerAngles = new Vector3(0f, 0f, starting_rotation);

            // Move, rotation and scale run as three separate coroutines on this component for the
            // same duration; scale ends at 1 with a bounce easing.
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(new_newspaper.transform, end_news_pos, animation_duration, CoroutineExtensions.easeOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.rotateTransformSmart(new_newspaper.transform, end_rotation, animation_duration, CoroutineExtensions.easeOutFunc), this);
            CoroutineLibrary.start(CoroutineLibrary.scaleTransform(new_newspaper.transform, 1f, animation_duration, CoroutineExtensions.easeOutBounceFunc), this);

            return new_newspaper;
        }

        private string getDefaultHeadlineText()
        {
            if (BraleRoHandler.needs_translation)
            {
                if (BraleRoHandler.instance.translate(localisation_asset, loc_headline_default_key, out string translation, true)) return translation;
            }

            return default_headline_english;
        }

        private string default_headline_english => "DETECTIVE HARD AT WORK!";
        private string loc_headline_default_key => "Headline [default]";

        private AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;

    }
}
