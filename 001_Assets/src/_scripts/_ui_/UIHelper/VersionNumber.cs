/*
 * On Awake, shows the build's platform label followed by "v" and the application version.
 */
using TMPro;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;

public class VersionNumber : MonoBehaviour
{
    // -- REFERENCES --
    [SerializeField] TMP_Text text;


    // -- FUNCTIONS --
    public void Awake ()
    {
        text.text = getCompileSettingsString() + "v" + Application.version;
    }

    string getCompileSettingsString ()
    {
        string compile_settings = "";

        compile_settings += "STEAM / ";

        if (compile_settings.Length > 2)
        {
            // Removes the trailing "/ " from "STEAM / ", so the label reads "STEAM v" followed by
            // the version.
            return compile_settings.Substring(0, compile_settings.Length - 2);
        }
        return "";
    }

    public void Reset ()
    {
        text = GetComponent<TMP_Text>();
    }
}
