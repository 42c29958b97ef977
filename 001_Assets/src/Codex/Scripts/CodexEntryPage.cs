/*
 * Base for codex pages that show one entry. It holds an icon, a name, a main description, any
 * number of extra styled descriptions and an optional credit line. setUp fills these, then starts
 * a delayed sizing pass. That pass measures all description blocks and, if they are taller than
 * max_text_height, shrinks the ones that can shrink by amounts proportional to their slack. The
 * same description blocks are also handed to the controller keyword search so their linked words
 * can be inspected.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using BraleRo;
using Localisation;
using GaldeRex.Coroutines;

namespace Codex {
    public abstract class CodexEntryPage : CodexPage, IAmLocalised
    {
        [SerializeField]
        protected CodexVisualDataSO codex_visuals;
        [Space, SerializeField]
        protected UnityEngine.UI.Image  icon_image;
        [SerializeField]
        protected TMPro.TMP_Text        name_text;
        [SerializeField]
        protected CodexPageText         main_description;
        [SerializeField]
        protected TMPro.TMP_Text        credit_text;
        [SerializeField]
        protected UnityEngine.UI.Image  credit_star;
        [Header("Prefabs"), SerializeField]
        protected CodexPageText page_text_prefab;

        protected List<CodexPageText> extra_texts = new List<CodexPageText>();

        /// <summary>
        /// Shared by every page. Text stacks taller than this, in the units returned by sizeText,
        /// are shrunk during setTextSizes.
        /// </summary>
        public static float max_text_height = 1100;


        protected virtual void setUp(Sprite _icon, string _name, string _desc, List<(DescriptionType,string)> _extra_descriptions, Maybe<(string,Color)> _credits)
        {
            icon_image.sprite   = _icon;
            name_text.text      = _name;

            main_description.setUp(_desc, codex_visuals[DescriptionType.MAIN]);
            // Each extra block is created as a child of the block before it, so the blocks form a
            // chain under main_description, not a set of siblings.
            CodexPageText last_text = main_description;
            for (int _i = 0; _i < _extra_descriptions.Count; _i++)
            {
                CodexPageText text = Instantiate(page_text_prefab, last_text.transform);
                text.setUp(_extra_descriptions[_i].Item2, codex_visuals[_extra_descriptions[_i].Item1]);
                extra_texts.Add(text);
                last_text = text;
            }
            
            setUpCreditation(_credits);

            setTextSizes();
        }
        protected void setUpCreditation(Maybe<(string,Color)> _credits)
        {
            if (_credits.is_some)
            {
                credit_text.gameObject.SetActive(true);
                credit_star.color       = _credits.value.Item2;
                credit_text.text        = getCreditText(_credits.value.Item1);
                credit_text.ForceMeshUpdate();
                // ForceMeshUpdate makes renderedWidth reflect the new text, so the box is resized
                // to fit the credit exactly while keeping its height.
                credit_text.rectTransform.sizeDelta = new Vector2(credit_text.renderedWidth, credit_text.rectTransform.sizeDelta.y);
            }
            else
            {
                credit_text.gameObject.SetActive(false);
                credit_text.text        = "";
            }
        }
        protected void setTextSizes()
        {
            const float DELAY = 0.01f;
            // Sizing runs in a coroutine after a short wait on this component, not during setUp.
            CoroutineLibrary.start(CoroutineLibrary.wait(DELAY, () => 
            {
                float total_height = main_description.sizeText(0f);
                for (int _i = 0; _i < extra_texts.Count; _i++)
                    total_height = extra_texts[_i].sizeText(total_height)+50; // Spacing

                if (total_height > max_text_height)
                {
                    float reduce_by = (total_height - max_text_height);
                    float changeable_height = 0;

                    // Collects only the extra blocks that can still shrink, with the most each can
                    // give. The total is kept in changeable_height.
                    List<(CodexPageText, float)> changeable_texts = extra_texts.Aggregate(new List<(CodexPageText,float)>(), (_a,_e) => 
                        {
                            float diff = _e.calculateMaxHeightChange();
                            if(diff > 0f)
                            {
                                changeable_height += diff;
                                _a.Add((_e,diff));
                            }
                            return _a;
                        });
                    // The main description is only offered for shrinking when the extras together
                    // cannot cover the excess.
                    if (changeable_height < reduce_by)
                    {
                        float diff = main_description.calculateMaxHeightChange();
                        if(diff > 0f)
                        {
                            changeable_height += diff;
                            changeable_texts.Add((main_description,diff));
                        }
                    }
                    // Each block gives up the same fraction of its slack, capped at all of it.
                    // Example: a total of 1400 gives reduce_by 300, and slack of 200 and 400 gives
                    // a multiplier of 0.5, so the blocks shrink by 100 and 200. When nothing can
                    // shrink, the list is empty and nothing changes.
                    float reduce_multi = UnityEngine.Mathf.Min(1f, reduce_by / changeable_height);
                    changeable_texts.ForEach(_t => _t.Item1.reduceTextHeightBy(_t.Item2*reduce_multi));
                }
            }), this);
        }
        public void setUpControllerInspect(Hover.ControllerKeySearchHandler _key_search)
        {
            _key_search.setUpPageKeywordsLinks(getAllHoverableTexts());
        }
        /// <summary>
        /// Returns the main description's text first, then each extra block's text in creation
        /// order.
        /// </summary>
        protected virtual List<TMPro.TMP_Text> getAllHoverableTexts()
        {
            var hoverables = new List<TMPro.TMP_Text>();
            hoverables.Add(main_description.getText());
            return hoverables.addRange(extra_texts.Select(_t => _t.getText()));
        }

        protected string loc_credit_key { get { return "Codex [creditation]"; } }
        protected string loc_temp_key { get { return "Codex [demo_temp]"; } }
        protected AssetKey loc_asset_key { get { return LocalisationHelper.misc_asset; } }

        /// <summary>
        /// Uses the translated credit line only when translation is needed and the lookup succeeds.
        /// Otherwise it uses the English "Idea from ..." wording.
        /// </summary>
        private string getCreditText(string _data)
        {
            if (BraleRoHandler.needs_translation)
            {
                string translated_text;
                if (BraleRoHandler.instance.translateAndReplace(loc_asset_key, loc_credit_key, out translated_text, _data))
                    return translated_text;
            }
            return englishCredit(_data);
        }
        protected string englishCredit(string _data)
        {
            return $"Idea from {_data}";
        }
        protected string tempDemoRoleEnglish()
        {
            return "Temporary Role!";
        }
    }
}
