/*
 * Animates one wedge of a pie chart. setUp fills a radial image to a fraction, tints it, rotates
 * it into place and parks a hover label halfway along the wedge. close animates the fill and
 * rotation back to zero. onHover and onUnhover grow the wedge, nudge it outward along its middle
 * and fade the label in, or undo all three, and both do nothing once the slice is closed. The
 * wedge-shape tweens and the hover tweens are started on two separate runners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using TMPro;
using GaldeRex.Generic;
using GaldeRex.Extensions.Numbers;
using GaldeRex.Extensions.Collections;
using BraleRo;
using GaldeRex.UI;

public class PieSlice : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image image;

    [Header("Hover References")]
    [SerializeField] private CanvasGroup hover_group;
    [SerializeField] private TMP_Text hover_text;

    public RectTransform rect_transform => transform as RectTransform;

    public string section { get; private set; } = "";

    /// <summary>
    /// Set back to true by setUp and to false by close; while false, the hover handlers return at
    /// once.
    /// </summary>
    public bool open { get; private set; } = true;
    /// <summary>
    /// Degrees at which the wedge ends, as computed in setUp; close resets it to 0 at once, while
    /// the shrink animation is still playing.
    /// </summary>
    public float rotation_end { get; private set; }

    private MultiCoroutineRunner pie_runner;
    private MultiCoroutineRunner scale_runner;

    /// <summary>
    /// Unit vector through the middle of the wedge. Sin gives x and cos gives y, so the angle is
    /// measured from straight up toward the right.
    /// </summary>
    private Vector2 mid_angled_position => new Vector2(Mathf.Sin(mid_angle), Mathf.Cos(mid_angle));
    private float mid_angle;

    private void Awake()
    {
        pie_runner = new MultiCoroutineRunner(this);
        scale_runner = new MultiCoroutineRunner(this);
    }

    public void setUp(float _rotation, float _size, Color _colour, string _section, string _data)
    {
        open = true;
        section = _section;

        hover_text.text = _section + ": " + _data;
        // Example: rotation 0 and size 0.25 give 90; rotation 90 and size 0.25 give 360 - 90 + 90
        // = 360.
        rotation_end = _rotation == 0 ? (_size * 360) : (360 - _rotation + (_size * 360));
        // Half the wedge's span minus its rotation, in radians. Example: size 0.25 and rotation 0
        // give 45°, so mid_angled_position is about (0.707, 0.707), pointing up and to the right.
        mid_angle = ((_size * 180) - _rotation) * Mathf.Deg2Rad;

        pie_runner.run(new IEnumerator[]
        {
            CoroutineLibrary.fill(image, _size, 0.35f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.fadeToColour(image, _colour, 0.35f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.rotateTransformSmart(rect_transform, _rotation, 0.35f, CoroutineExtensions.easeInOutFunc)
        });

        // The label moves to the slice's parent so it does not inherit the wedge's rotation or
        // hover scale. Its rotation is then zeroed so the text stays upright, and it is placed 250
        // units out along the wedge's middle.
        hover_group.transform.SetParent(transform.parent);
        hover_group.transform.localEulerAngles = Vector3.zero;
        hover_group.transform.localPosition = new Vector3(Mathf.Sin(mid_angle) * 250, Mathf.Cos(mid_angle) * 250, 0);
    }

    public void close()
    {
        open = false;
        section = "";

        pie_runner.run(new IEnumerator[]
        {
            CoroutineLibrary.fill(image, 0, 0.35f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.rotateTransformSmart(rect_transform, 0, 0.35f, CoroutineExtensions.easeInOutFunc),
        });
        rotation_end = 0;
    }

    public void onHover()
    {
        if (!open)
            return;

        // Moving the label to the last sibling draws it above the other slices and their labels.
        hover_group.transform.SetAsLastSibling();
        scale_runner.run(new IEnumerator[]
        {
            CoroutineLibrary.fade(hover_group, 1, 0.35f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.scaleTransform(rect_transform, 1.05f, 0.35f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.moveTransform(rect_transform, mid_angled_position * 10, 0.35f, CoroutineExtensions.easeInOutFunc)
        });
    }
    public void onUnhover()
    {
        if (!open)
            return;

        scale_runner.run(new IEnumerator[]
        {
            CoroutineLibrary.fade(hover_group, 0, 0.25f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.scaleTransform(rect_transform, 1f, 0.25f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.moveTransform(rect_transform, Vector2.zero, 0.25f, CoroutineExtensions.easeInOutFunc)
        });
    }
}
