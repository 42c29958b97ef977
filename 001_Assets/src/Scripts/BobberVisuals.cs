/*
 * Jiggles this object's transform and plays a short paper sound whenever the pointer enters it,
 * using a runner created in Awake.
 */
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.EventSystems;

public class BobberVisuals : MonoBehaviour, IPointerEnterHandler {
    private CoroutineRunner jiggler;
    
    private void Awake()
    {
        jiggler = new CoroutineRunner(this);
    }   

    public void OnPointerEnter(PointerEventData eventData) {
        jiggler.run(Jiggler.jiggle(this.transform));
        Audio.AudioHandler.Sfx.playSfx(Audio.Sfx.PAPER_SHORT, 0.75f);
    }
}
