/*
 * Abstract component base whose subclasses configure themselves from a RegionDataGraphNavigator
 * through setUp.
 */
using UnityEngine;

namespace RegionEvents
{
    public abstract class RegionEventBaseManager : MonoBehaviour
    {
        public abstract void setUp(RegionDataGraphNavigator _navigator);
    }
}
