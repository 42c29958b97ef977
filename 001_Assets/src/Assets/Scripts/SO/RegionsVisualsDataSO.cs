/*
 * Maps each case type to the world visual manager prefab for its region, with no fallback entry
 * for a missing type.
 */
using GaldeRex.Serializable;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Region Visuals Data SO")]
public class RegionsVisualsDataSO : ScriptableObject
{
    [Header("Settings")]
    [SerializeField] private SerializableDictionary<CaseType, Visual.WorldVisualManager> region_world_managers;

    public Visual.WorldVisualManager getWorldManagerPrefab(CaseType _type) => region_world_managers[_type];
}
