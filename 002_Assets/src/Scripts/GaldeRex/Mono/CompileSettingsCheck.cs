/*
 * Removes, hides or swaps in content depending on the build flags set in remove_on. checkDelete
 * runs from Awake when on_awake is set and asks checkSettings whether this object counts as
 * removed. It then destroys the object or deactivates it. For CREATE, it destroys the object when
 * removed and otherwise instantiates prefab as a child.
 */
using UnityEngine;
using GaldeRex.PropertyDrawers;

namespace GaldeRex.Mono
{
    [AddComponentMenu("GaldeRex/Misc/CompileSettingsCheck")]
    public class CompileSettingsCheck : MonoBehaviour
    {
        /// <summary>
        /// When cleared, nothing happens until something else calls checkDelete.
        /// </summary>
        [SerializeField] private bool on_awake = true;

        [SerializeField, Tooltip("true = destory, false = inactive")] private CompileSettingsBehaviour behaviour;
        [SerializeField, ConditionalField("behaviour", false, CompileSettingsBehaviour.CREATE)] private GameObject prefab;

        [SerializeField] private CompileSettings remove_on;

        /// <summary>
        /// Each flag has its own bit, so several can be combined in remove_on; for example DEMO |
        /// STEAM is 9.
        /// </summary>
        [System.Flags]
        public enum CompileSettings
        {
            NONE = 0,
            DEMO = 1,
            BETA = 2,
            FULL_GAME = 4,
            STEAM = 8,
            NOT_STEAM = 16
        }

        public enum CompileSettingsBehaviour
        {
            DESTROY,
            INACTIVE,
            [InspectorName("CREATE (when not removed)")]
            CREATE
        }

        public void Awake()
        {
            if (on_awake)
            {
                checkDelete();
            }
        }

        public void checkDelete()
        {
            switch (behaviour)
            {
                default:
                    break;
                case CompileSettingsBehaviour.DESTROY:
                    {
                        // A false check leaves the object untouched; this case acts only when the
                        // flags mark it as removed.
                        if (!checkSettings())
                        {
                            break;
                        }

                        Destroy(gameObject);
                    }
                    break;
                case CompileSettingsBehaviour.INACTIVE:
                    {
                        if (!checkSettings())
                        {
                            break;
                        }

                        gameObject.SetActive(false);
                    }
                    break;
                case CompileSettingsBehaviour.CREATE:
                    {
                        if (checkSettings())
                        {
                            Destroy(gameObject);
                        }
                        else
                        {
                            GameObject.Instantiate(prefab, transform);
                        }
                    }
                    break;
            }
        }

        public bool checkSettings()
        {
            // Only the FULL_GAME and STEAM bits are tested. With remove_on = DEMO | STEAM (9), 9 &
            // 8 equals STEAM, so this returns true; DEMO | BETA (3) returns false.
            if ((remove_on & CompileSettings.FULL_GAME) == CompileSettings.FULL_GAME)
            {
                return true;
            }

            if ((remove_on & CompileSettings.STEAM) == CompileSettings.STEAM)
            {
                return true;
            }

            return false;
        }
    }
}
