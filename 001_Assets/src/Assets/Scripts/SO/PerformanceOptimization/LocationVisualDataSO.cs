/*
 * Maps each location type to its visual data, with one backup visual for types that have no entry.
 */
using GaldeRex.Serializable;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using Visual;

[CreateAssetMenu(menuName = "ScriptableObject/Location Visual Data SO")]
public class LocationVisualDataSO : ScriptableObject
{
    [Header("Settings")]
    [SerializeField] private SerializableDictionary<LocationTypes, LocationVisual> locations;
    [SerializeField] private LocationVisual backup_locations;

    /// <summary>
    /// Looks up through getOrDefault, with backup_locations as the fallback and no logging.
    /// getLocation below checks ContainsKey itself and logs an error before it returns the backup.
    /// </summary>
    public LocationVisual this[LocationTypes _location] =>
        locations.getOrDefault(_location, backup_locations);

    private LocationVisual getLocation(LocationTypes _location)
    {
        if (!locations.ContainsKey(_location))
        {
            Debug.LogError(string.Format("Could not find visual for location type {0}!", _location));
            return backup_locations;
        }

        return locations[_location];
    }
}
