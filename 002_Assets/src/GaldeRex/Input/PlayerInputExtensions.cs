using UnityEngine.InputSystem;

namespace GaldeRex.Input
{
    public static class PlayerInputExtensions
    {
        /// <summary> Whether the player is playing with a controller (any gamepad control scheme) rather than keyboard and mouse. </summary>
        public static bool usingController(this PlayerInput _input)
        {
            // A missing input or no active control scheme counts as keyboard and mouse.
            if (_input == null || string.IsNullOrEmpty(_input.currentControlScheme))
            {
                return false;
            }

            // Case-sensitive substring match on the scheme name: any scheme containing either word
            // counts as a controller.
            return _input.currentControlScheme.Contains("Gamepad") || _input.currentControlScheme.Contains("Controller");
        }
    }
}
