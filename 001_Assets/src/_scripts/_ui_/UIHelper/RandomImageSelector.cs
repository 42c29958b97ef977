/*
 * On Awake, gives the image one sprite picked at random from the list, using a new random source
 * each time the component wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.PropertyDrawers;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;

public class RandomImageSelector : MonoBehaviour
{
    // -- REFERENCES --
    [Header("References")]
        [SerializeField] Image image;

    // -- PROPERTIES
    [Header("Settings")]
        [SerializeField] List<Sprite> sprites;


    // -- FUNCTIONS --
    public void Awake ()
    {
        image.sprite = sprites.getRandomElementFromList(RandomExtensions.freshRandom());
    }
}
