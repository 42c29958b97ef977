/*
 * Close action that switches straight to the main menu scene through moveToScene.
 */
using GaldeRex;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using TMPro;
using GaldeRex.Extensions;

public class DemoWhatWeAreWorkingOn : MonoBehaviour
{
    public void closeDemoWhatWeAreWorkingOn()
    {
        GameHandler.instance.moveToScene("MainMenuScene");
    }
}
