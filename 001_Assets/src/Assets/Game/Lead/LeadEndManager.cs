/*
 * Holds serialized references to a lead facade and the regions data for its scene.
 */
using UnityEngine;

using Save;

public class LeadEndManager : MonoBehaviour
{
    [SerializeField] LeadFacade facade;
    [SerializeField] RegionsSO regions_data;

    void Start()
    {
    }
}
