using System.Collections.Generic;
using GaldeRex.Menus;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GaldeRex.Input
{
    /// <summary>
    /// <para>The one input handler of a scene: knows whether the player uses a controller, and tells the registered
    /// selectable menus when the controls change or the player cancels.</para>
    /// </summary>
    [AddComponentMenu("GaldeRex/Input/GALTERIO Input Handler")]
    public class GALTERIOInputHandler : MonoBehaviour
    {
        public static GALTERIOInputHandler instance { get; private set; }

        [SerializeField, Header("References")] private PlayerInput input;

        private readonly List<ISelectables> selectables = new List<ISelectables>();

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
        }

        private void OnDestroy()
        {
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
            if (!selectables.Contains(_selectable))
            {
                selectables.Add(_selectable);
            }
        }

        // Called by the PlayerInput component when the control scheme changes.
        public void onControlsChanged(PlayerInput _input)
        {
            string scheme = _input.currentControlScheme;
            forEachSelectable(_s => _s.onControlsChange(scheme));
        }

        // Bound to the cancel action of the PlayerInput component.
        public void onCancel(InputAction.CallbackContext _context)
        {
            if (!_context.performed)
            {
                return;
            }

            forEachSelectable(_s => _s.Cancel());
        }

        private void forEachSelectable(System.Action<ISelectables> _action)
        {
            // menus that were destroyed are dropped
            selectables.RemoveAll(_s => _s == null || (_s is Object obj && obj == null));
            new List<ISelectables>(selectables).ForEach(_action);
        }
    }
}
