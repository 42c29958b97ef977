/*
 * Animates one slot reel made of three images that scroll through a vertical range and wrap, each
 * swapping its sprite whenever it wraps. spin picks or accepts the target symbol index, returns it
 * at once, and starts runSpinner on the spinner's coroutine runner. The movement eases out over
 * the given duration, so the reel slows towards the end.
 */
namespace CaseSelection {
  using System;
  using System.Collections;
  using System.Collections.Generic;

  using UnityEngine;
  using UnityEngine.UI;

  using GaldeRex.Coroutines;
  using GaldeRex.Generic;
  using GaldeRex.Maybe;
  using GaldeRex.Extensions.Random;

  public class CasinoSlotMachineSpinner : MonoBehaviour {
    #region Inner
    #region References
    [Header("References")]
    [SerializeField] Image image_1 = default;
    [SerializeField] Image image_2 = default;
    [SerializeField] Image image_3 = default;

    [Header("Settings")]
    [SerializeField] MinMaxFloat y_movement = default;
    [SerializeField] MinMaxFloat rotation = default;
    #endregion

    #region Internal Data
    List<Sprite> image_sprites = default;

    CoroutineRunner spin_runner = default;
    #endregion
    #endregion

    #region External
    private void Awake() {
      spin_runner = new CoroutineRunner(this);
    }

    public int spin (List<Sprite> _sprites, System.Random _rng, float _duration) {
      return spin (_sprites, _rng, _duration, new Maybe<int>());
    }

    /// <summary>
    /// The sprite list needs at least three entries, since the three images show indices 0 to 2
    /// before moving. A forced outcome is used as given; otherwise the target is drawn from 0 to
    /// Count - 1.
    /// </summary>
    public int spin(List<Sprite> _sprites, System.Random _rng, float _duration, Maybe<int> _outcome) {
      image_sprites = _sprites;
      image_1.sprite = image_sprites[0];
      image_2.sprite = image_sprites[1];
      image_3.sprite = image_sprites[2];

      int target = _outcome.is_some ? _outcome.value : _rng.Next(0, image_sprites.Count);
      spin_runner.run (runSpinner (target, _rng, _duration));

      return target;
    } 
    #endregion

    #region Internal
    private IEnumerator runSpinner(int _target, System.Random _rng, float _duration) {
      float cycle_y = y_movement.max - y_movement.min;
      // Next(8, 12) gives 8 to 11, so the starting count is 24, 27, 30 or 33 steps.
      int iterations = _rng.Next(8, 12) * 3;

      // Shifts the step count so that, modulo the sprite count, it equals the target. With 5
      // sprites, 27 steps and target 3: 27 % 5 is 2, so one step is added to make 28.
      iterations += _target - (iterations % image_sprites.Count);

      // Each step is a third of the movement range, matching the spacing of the three images.
      float max_value = iterations * (cycle_y / 3.0f);
      float cur_val = max_value;

      Dictionary<Image, float> value_offset = new Dictionary<Image, float> {
        { image_1, y_movement.estimate(0.833f) },
        { image_2, y_movement.average },
        { image_3,  y_movement.estimate (0.167f)}
      };

      Dictionary<Image, int> cycle_count = new Dictionary<Image, int> {
        { image_1, 0 },
        { image_2, 0 },
        { image_3, 0 }
      };

      // One sprite index is shared by all three images and advances on every wrap, so the images
      // take consecutive sprites in turn.
      int sp_index = image_sprites.Count - 1;

      float t = 0.0f;
      while (t < _duration) {
        t += Time.deltaTime;
        cur_val = CoroutineExtensions.easeOutFunc(t / _duration) * max_value;

        foreach (KeyValuePair<Image, float> item in value_offset) {
          // actual_value falls from about max_value plus the image's offset down to the offset
          // alone, as cur_val eases up to max_value.
          float actual_value = (max_value - cur_val + item.Value) - y_movement.min;

          // A change in the whole number of ranges covered marks one wrap. cycle_count starts at
          // zero, so each image also swaps its sprite on the first frame.
          int cycle_number = Mathf.FloorToInt(actual_value / cycle_y);

          if (cycle_number != cycle_count[item.Key]) {
            cycle_count[item.Key] = cycle_number;
            item.Key.sprite = image_sprites[sp_index];
            sp_index = (sp_index + 1) % image_sprites.Count;
          }

          // The modulo keeps the image inside the range, and the rotation follows its normalised
          // position in it.
          float y = (actual_value % cycle_y) + y_movement.min;
          item.Key.transform.localPosition = new Vector3 (item.Key.transform.localPosition.x, y, 0.0f);
          item.Key.transform.localEulerAngles = new Vector3(rotation.estimate((y - y_movement.min) / (y_movement.max - y_movement.min)), 0, 0);
        }
        yield return null;
      }

      // After the loop each image is placed from its offset alone.
      foreach (KeyValuePair<Image, float> item in value_offset) {
        item.Key.transform.localPosition = new Vector3 (item.Key.transform.localPosition.x, item.Value % cycle_y, 0.0f);
        item.Key.transform.localEulerAngles = new Vector3(rotation.estimate((item.Value % cycle_y - y_movement.min) / (y_movement.max - y_movement.min)), 0, 0);
      }
    } 
    #endregion
  }
}
