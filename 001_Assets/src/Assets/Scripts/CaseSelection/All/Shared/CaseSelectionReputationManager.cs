/*
 * Shows reputation by moving a clip along preset x positions, either instantly with setReputation
 * or animated over 0.45 s with changeReputation. setUp must run before changeReputation, since it
 * creates the coroutine runner that changeReputation uses.
 */
namespace CaseSelection {
  using System.Collections.Generic;

  using UnityEngine;
  using GaldeRex.Maybe;
  using GaldeRex.Coroutines;
  using GaldeRex.Extensions.Random;

  public class CaseSelectionReputationManager : MonoBehaviour {
    #region Inner
    #region References
    [Header("References")]
    [SerializeField] RectTransform clip = default;

    [Header("Settings")]
    [SerializeField] List<float> clip_positions = default;
    #endregion

    #region Internal Data
    CoroutineRunner rep_runner = default;
    #endregion
    #endregion

    #region External
    public void setUp() {
      rep_runner = new CoroutineRunner(this);
    }

    public void setReputation (int _reputation) {
      // Reputation 1 maps to index 0, and indices are clamped to 0 to 5. So 0 or less uses the
      // first position and 7 uses the sixth, which means clip_positions needs at least six
      // entries.
      var clip_index = Mathf.Clamp (_reputation - 1, 0, 5);
      clip.anchoredPosition = new Vector3(clip_positions[clip_index], clip.anchoredPosition.y, 0.0f);
    }

    public void changeReputation (int _reputation) {
      var clip_index = Mathf.Clamp (_reputation - 1, 0, 5);
      rep_runner.run (
        CoroutineLibrary.anchoredMove (clip, new Vector3(clip_positions[clip_index], clip.anchoredPosition.y, 0.0f), 0.45f, CoroutineExtensions.easeInOutFunc)
      );
    } 
    #endregion
  }
}
