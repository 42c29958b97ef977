/*
 * On Start, switches the atmosphere audio to the rain-window loop and then saves the game through
 * GameHandler. The serialized fields hold the player input and a map from event type to an event
 * manager prefab.
 */
using System.Linq;
using Audio;
using GaldeRex.Coroutines;
using GaldeRex.Serializable;
using GaldeRex.UI;
using UnityEngine;
using UnityEngine.InputSystem;

namespace RegionEvents
{
    public class RegionEventHandler : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private PlayerInput player_input;

        [Header("Prefabs")]
        [SerializeField] private SerializableDictionary<RegionEventsType, RegionEventBaseManager> event_prefabs;

        private void Start()
        {
            setUp();
            GameHandler.instance.saveGame(false); //save game on load from event
        }
        #region SetUp
        public void setUp()
        {
            AudioHandler.Atmo.stopAllAtmoAndStart(Atmo.RAIN_WINDOW, 1f);
        }
        #endregion
    }
}
