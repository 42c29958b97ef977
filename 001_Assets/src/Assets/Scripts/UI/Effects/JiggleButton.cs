/*
 * Button that jiggles a JiggleTarget on itself or a child whenever the pointer enters it or it
 * becomes selected, after the base AdvancedButton handling.
 */
using GaldeRex.Coroutines;
using GaldeRex.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class JiggleButton : AdvancedButton
{
    private CoroutineRunner jiggle_runner;

    protected override void Awake()
    {
        base.Awake();
        jiggle_runner = new CoroutineRunner(this);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        // Base handling still runs for a non-interactable button; only the jiggle is skipped.
        if (!interactable) return;

        jiggle_runner.run(Jiggler.jiggle(GetComponentInChildren<JiggleTarget>().rect_trans));
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        if (!interactable) return;
        
        jiggle_runner.run(Jiggler.jiggle(GetComponentInChildren<JiggleTarget>().rect_trans));
    }
}
