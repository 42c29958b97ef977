/*
 * Calls TextHelper.bakeText on the referenced text once at Start, passing false.
 */
using Localisation;
using TMPro;
using UnityEngine;

namespace Marketting
{
    public class SimpleBakeText : MonoBehaviour
    {
        [SerializeField][Header("References")]
        private TMP_Text text;

        void Start()
        {
            TextHelper.bakeText(text, false);
        }
    }
}
