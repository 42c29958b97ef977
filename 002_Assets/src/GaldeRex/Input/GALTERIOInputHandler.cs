using System.Collections.Generic;
using GaldeRex.Menus;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GaldeRex.Input
{
    /// <summary>
    /// <para>The one input handler of a scene: knows whether the player uses a controller, and keeps the registered
    /// selectable menus.</para>
    /// </summary>
    [AddComponentMenu("GaldeRex/Input/GALTERIO Input Handler")]
    public class GALTERIOInputHandler : MonoBehaviour
    {
        public static GALTERIOInputHandler instance { get; private set; }

        [SerializeField, Header("References")] private PlayerInput input;

        private readonly List<ISelectables> selectables = new List<ISelectables>();

        private void Awake()
        {
            // A second handler destroys its whole GameObject and returns before claiming instance,
            // so the first handler in the scene stays the one registered.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
        }

        private void OnDestroy()
        {
            // Only the registered handler clears the static, so destroying a rejected duplicate
            // leaves the live handler reachable.
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary> Whether menus should be navigated by selecting their buttons (true when playing with a controller). </summary>
        public bool useSelectables()
        {
            return input.usingController();
        }

        public void addSelectable(ISelectables _selectable)
        {
            // Adding a menu that is already registered does nothing, so each menu is held once.
            if (!selectables.Contains(_selectable))
            {
                selectables.Add(_selectable);
            }
        }
    }
}
