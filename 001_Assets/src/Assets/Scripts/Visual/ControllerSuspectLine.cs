/*
 * Kinds of mark for a suspect line: cross-out, checkmark or circle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GaldeRex.Maybe;


namespace Visual{
    public enum ControllerSuspectLineTypes{
        CROSS_OUT = 0,
        CHECKMARK=1,
        CIRCLE=2
    }
}
