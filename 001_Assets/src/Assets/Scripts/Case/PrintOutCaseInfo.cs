/*
 * Empty component with no fields or methods, so attaching it adds no behavior.
 */
using GaldeRex.Extensions.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PrintOutCaseInfo : MonoBehaviour {
}
