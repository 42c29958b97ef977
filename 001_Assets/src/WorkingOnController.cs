/*
 * On Awake, hands the pen and eraser tools the same canvas and player input, so both work from one
 * shared setup.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Visual;
using Visual.Drawing;

public class WorkingOnController : MonoBehaviour
{
    [SerializeField] private PenManager pen = null;
    [SerializeField] private RubberManager rubber = null;
    [SerializeField] private Canvas canvas = null;
    [SerializeField] private PlayerInput input = null;

    private void Awake()
    {
        pen.setUpReferences(canvas, input);
        rubber.setUpReferences(canvas, input);
    }
}
