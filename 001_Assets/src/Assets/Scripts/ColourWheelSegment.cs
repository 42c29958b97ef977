/*
 * Animates one colour wheel segment's scale with eased coroutines and exposes its image colour.
 * Each direction has its own runner, and starting one stops the other so only the latest direction
 * drives the scale.
 */
using GaldeRex.Coroutines;

using UnityEngine;
using UnityEngine.UI;

public class ColourWheelSegment : MonoBehaviour {
   [SerializeField] private Image image;

   private CoroutineRunner scale_down_runner;
   private CoroutineRunner scale_up_runner;

   /// <summary>
   /// forceReset checks this flag, so a call made before Awake, while both runners are still null,
   /// does nothing.
   /// </summary>
   private bool set_up;

   public Color color {
      get => image.color;
      set => image.color = value;
   }

   private void Awake() {
      scale_down_runner = new CoroutineRunner(this);
      scale_up_runner = new CoroutineRunner(this);

      set_up = true;
   }

   /* PUBLIC INTERFACE */
   public void scaleUp() {
      scale_down_runner.stop();
      // Grows to 1.05 over 0.35 seconds.
      scale_up_runner.runIfNot(CoroutineLibrary.scaleTransform(transform, 1.05f, 0.35f, CoroutineExtensions.easeOutBackFunc));
   }

   public void scaleDown() {
      scale_up_runner.stop();
      scale_down_runner.runIfNot(CoroutineLibrary.scaleTransform(transform, 1f, 0.35f, CoroutineExtensions.easeInBackFunc));
   }

   /// <summary>
   /// Forces the scale down with no animation.
   /// </summary>
   public void forceReset() {
      if (!set_up) return;

      scale_down_runner.stop();
      scale_up_runner.stop();

      // Snaps straight back to the resting scale of 1 after both animations are halted.
      transform.localScale = new Vector3(1f, 1f, 1f);
   }

   private void Reset() {
      image = GetComponent<Image>();
   }
}
