/*
 * Names controller inputs: face buttons 10 to 13, shoulders and triggers 20 to 23, then stick,
 * select and a keyboard space key at 1000.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ControllerSupport{
    public enum ControllerActions{
        SOUTH = 10,
        EAST = 11,
        NORTH = 12,
        WEST = 13,
        SHOULDER_EAST = 20,
        SHOULDER_WEST = 21,
        TRIGGER_EAST = 22,
        TRIGGER_WEST = 23,

        RIGHT_JOYSTICK = 30,

        SELECT = 40,
        
        K_SPACE = 1000,
    }
}
