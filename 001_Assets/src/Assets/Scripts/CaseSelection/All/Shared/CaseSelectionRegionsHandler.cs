/*
 * Creates the region-specific part of the case selection screen. setUp looks up the prefab for the
 * region, instantiates it under this object, and passes it the region state and the scene's input
 * handler.
 */
namespace CaseSelection {
  using GaldeRex.Serializable;
  using UnityEngine;
  using ControllerSupport;

  public class CaseSelectionRegionsHandler : MonoBehaviour {
    #region Inner
    #region References
    [Header ("References")]
    [SerializeField] CaseSelectionInputHandler input_handler = default;
    [Header("Prefabs")]
    [SerializeField] SerializableDictionary<Regions, CaseSelectionRegionSpecificManager> region_prefabs = default;
    #endregion
    #region Internal Data
    CaseSelectionRegionSpecificManager region_specific_part = default;
    #endregion
    #endregion
    #region External
    private void Start() {
    }

    public void setUp(Regions _region, _dep_RegionState _state) {
      // A region with no prefab logs an error and creates nothing.
      if (!region_prefabs.ContainsKey (_region)) {
        Debug.LogError($"No Region specific part for region {_region} set!");
        return;
      }

      // Each call instantiates a new copy and keeps only the latest one in region_specific_part.
      region_specific_part = Instantiate(region_prefabs[_region], transform);
      region_specific_part.setUp (_state, input_handler);
    }
    #endregion
  }
}
