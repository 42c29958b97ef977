/*
 * Places a bullet hole and a blood splatter at one random point inside a target rect, then plays
 * the splatter's scale-in animations. The call order is kill first, then destroySelf. kill picks
 * every random value from one fresh generator and hands the scaling to coroutines. It then moves
 * the hole and the main splatter under the target. destroySelf tears these down along with this
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Vector;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Random = System.Random;

namespace Visual {
public class CharacterDeathAnimationController : MonoBehaviour {
    #region FIELDS
    [Header("References")]
    [SerializeField] private Image bullet_hole;
    [SerializeField] private Image blood_splatter_main;
    [SerializeField] private Image blood_splatter_drip;

    [Header("Settings")]
    [SerializeField] private List<Sprite> bullet_hole_sprites;
    [SerializeField] private List<Sprite> blood_splatter_sprites;
    [SerializeField] private List<Sprite> blood_drips_sprites;
    [SerializeField] private float blood_splatter_max_diff = 10;
    [SerializeField] private float blood_mat_speed = 0.5f;
    #endregion

    public void kill(RectTransform _ref) {
        Random random = RandomExtensions.freshRandom();
        // Setting Frag Position.
        Vector2 bottomLeft = -_ref.sizeDelta / 2;
        Vector2 topRight = _ref.sizeDelta / 2;
        Vector2 wanted_pos = (Vector2) _ref.transform.localPosition.addVector2(new Vector2(
            random.nextFloat(bottomLeft.x, topRight.x), random.nextFloat(bottomLeft.y, topRight.y)));
        // Bullet hole
        bullet_hole.sprite = bullet_hole_sprites.getRandomElementFromList(random);
        bullet_hole.SetNativeSize();
        bullet_hole.transform.localPosition = wanted_pos;
        bullet_hole.enabled = true;
        // This one angle is shared: the main splatter turns by it and the drip by its negative.
        float rotation = random.nextFloat(-90, 90);
        // Blood
        blood_splatter_main.transform.localPosition = wanted_pos + new Vector2(
            random.nextFloat(-blood_splatter_max_diff, blood_splatter_max_diff),
            random.nextFloat(-blood_splatter_max_diff, blood_splatter_max_diff));
        blood_splatter_main.sprite = blood_splatter_sprites.getRandomElementFromList(random);
        blood_splatter_main.SetNativeSize();
        blood_splatter_main.transform.localEulerAngles = new Vector3(0, 0, rotation);
        // The splatter starts fully collapsed, while the drip below keeps x and z at 1, so only
        // its height grows.
        blood_splatter_main.transform.localScale = new Vector3(0, 0, 0);
        CoroutineLibrary.start(
            CoroutineLibrary.scaleTransform(blood_splatter_main.transform, 1f, 0.25f, CoroutineExtensions.easeOutFunc),
            this);
        blood_splatter_drip.sprite = blood_drips_sprites.getRandomElementFromList(random);
        blood_splatter_drip.SetNativeSize();
        blood_splatter_drip.transform.localEulerAngles = new Vector3(0, 0, -rotation);
        blood_splatter_drip.transform.localScale = new Vector3(1, 0, 1);
        CoroutineLibrary.start(
            CoroutineLibrary.scaleTransform(blood_splatter_drip.transform, 1f, 3.5f, CoroutineExtensions.easeOutFunc),
            this);

        // SetParent keeps the world position by default, so the placement made above stays on
        // screen.
        blood_splatter_main.transform.SetParent(_ref);
        bullet_hole.transform.SetParent(_ref);
    }

    private IEnumerator bloodMaterialTimeAscent(Material _mat) {
        float wanted_max_value = _mat.GetFloat("_MaxSplatter");
        wanted_max_value *= wanted_max_value;
        float current = 0;
        while (current < wanted_max_value) {
            current += Time.deltaTime * blood_mat_speed;
            _mat.SetFloat("_AnimationTime", current);
            yield return null;
        }
    }

    public void destroySelf() {
        StopAllCoroutines();
        // After kill, these images sit under the target, so destroying this object alone would
        // leave them behind.
        Destroy(bullet_hole.gameObject);
        Destroy(blood_splatter_main.gameObject);
        Destroy(gameObject);
    }
}
}
