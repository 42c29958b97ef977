/*
 * Base for each region's case selection component, which is set up from the region state and the
 * shared input handler.
 */
namespace CaseSelection  {
  using GaldeRex.Coroutines;
  using GaldeRex.Maybe;
  using GaldeRex.Serializable;
  using GaldeRex.UI;
  using UnityEngine;
  using ControllerSupport;

  using GaldeRex.Extensions.Collections;

  public abstract class CaseSelectionRegionSpecificManager : MonoBehaviour {
    public abstract void setUp(_dep_RegionState _region, CaseSelectionInputHandler _input_handler);
  }
}
