/*
 * Fades every SpriteRenderer, and optionally every TMP_Text, under this GameObject together by
 * writing one alpha to all of them. The lists of affected components are gathered in Awake. If
 * check_children_on_set is set, they are gathered again on each alpha write, so newly added
 * children are included.
 */
using GaldeRex.Extensions.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace GaldeRex.Mono
{
    [AddComponentMenu("GaldeRex/Misc/SpriteAlphaGroup")]
    public class SpriteAlphaGroup : MonoBehaviour
    {
        [SerializeField, Header("Settings")] private bool check_children_on_set;
        [SerializeField] private bool also_fade_text = true;

        [SerializeField] private float starting_alpha = 1f;

        private List<SpriteRenderer> sprites;
        private List<TMP_Text> texts;

        private float m_alpha;

        public float alpha
        {
            get
            {
                return m_alpha;
            }
            set
            {
                // setAlpha runs before m_alpha is stored, so the getter still reports the previous
                // value during the write.
                setAlpha(value);
                m_alpha = value;
            }
        }

        private void Awake()
        {
            resetAffected();
            alpha = starting_alpha;
        }

        private void setAlpha(float _value)
        {
            if (check_children_on_set)
            {
                resetAffected();
            }

            foreach (var s in sprites)
            {
                // Only alpha changes; each sprite keeps its own red, green and blue.
                s.color = new Color(s.color.r, s.color.g, s.color.b, _value);
            }

            if (!also_fade_text)
            {
                return;
            }

            foreach (var t in texts)
            {
                t.alpha = _value;
            }
        }

        public void resetAffected()
        {
            sprites = gameObject.GetComponentsInChildren<SpriteRenderer>().toListSafe();

            if (!also_fade_text)
            {
                return;
            }

            // texts is gathered only when also_fade_text is set, and setAlpha returns before
            // reading it otherwise.
            texts = gameObject.GetComponentsInChildren<TMP_Text>().toListSafe();
        }
    }
}
