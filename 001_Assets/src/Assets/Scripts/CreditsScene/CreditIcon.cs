/*
 * Rocks a credits icon back and forth forever: after a random delay it swings to 15 degrees on
 * either side of its starting angle in a random first direction, rotating toward each target in
 * turn with ease-in-out.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using System.Collections;
using UnityEngine;

public class CreditIconSpinner : MonoBehaviour
{
    System.Random rand;

    void Start()
    {
        rand = RandomExtensions.freshRandom();
        StartCoroutine(creditIconSpinAnim());
    }

    IEnumerator creditIconSpinAnim()
    {
        yield return CoroutineLibrary.wait(rand.nextFloat(0f, 8f));

        float starting_rot = transform.eulerAngles.z;
        // Angles above 180 become negative, e.g. 350 turns into -10, so both targets stay near the
        // starting angle.
        starting_rot = starting_rot > 180f ? (starting_rot -= 360f) : starting_rot;

        // Picks the first swing direction at random: one chance in two for each side.
        float diff = rand.Next(0, 2) == 1 ? 15 : -15;

        while (true)
        {
            yield return CoroutineLibrary.rotateTransformSmart(transform, starting_rot + diff, 7f, CoroutineExtensions.easeInOutFunc);
            yield return CoroutineLibrary.rotateTransformSmart(transform, starting_rot - diff, 7f, CoroutineExtensions.easeInOutFunc);
        }
    }
}
