/*
 * Lists each region's data asset, finds one by region or by case type, and hands out an empty
 * prime suspect set built on the mystery graph.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using Nodes.Logic;
using UnityEngine;
using Leads;

[CreateAssetMenu(menuName = "ScriptableObject/Regions/Regions!")]
public class RegionsSO : ScriptableObject
{
    [Header("Settings")]
    [SerializeField] private List<RegionDataSO> region_data;
    [SerializeField] private RoleSetsGraph mystery_graph;

    /// <summary>
    /// List.Find returns the first match, or null when no asset has that region.
    /// </summary>
    public RegionDataSO this[Regions _region] => region_data.Find(_r => _r.region == _region);
    public RegionDataSO this[CaseType _type] => region_data.Find(_r => _r.region == _type.fromType());

    public RoleSetInfoStruct getEmptyPrimeSuspectSet() => new RoleSetInfoStruct(mystery_graph);
}
