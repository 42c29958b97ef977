/*
 * Posts a bug report as URL-encoded form fields to a form endpoint and reports the outcome to the
 * caller through a callback.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using BraleRo;
using UnityEngine;
using UnityEngine.Rendering;

public static class BugReporterHelper
{
    // the environment variable BUG_REPORT_FORM_URL, when set, points the report at another form receiver
    private static string form_url => Environment.GetEnvironmentVariable("BUG_REPORT_FORM_URL") ?? "https://docs.google.com/forms/d/e/FORM_ID_PLACEHOLDER/formResponse";
    
    private static string version_nb_entry_id   = "entry.971459854";
    private static string steam_id_entry_id     = "entry.154525905";
    private static string os_entry_id           = "entry.748589519";
    private static string screensize_entry_id   = "entry.1285064353";
    private static string input_entry_id        = "entry.1761180678";
    private static string main_message_entry_id = "entry.1866200198";
    private static string log_entry_id          = "entry.1937127967";
    private static string save_entry_id         = "entry.862375495";

    /// <summary>
    /// Each field is keyed by its form entry id; the caller's message, log, save text and input
    /// string are sent alongside the version, Steam user id, OS (or "SteamDeck") and a resolution
    /// such as "1920x1080".
    /// </summary>
    public static async void Send(string _main_message, string _log, string _save, string _input_device, Action<bool> _on_send)
    {
        var attributes = new Dictionary<string, string>();

        attributes.Add(version_nb_entry_id, "v" + Application.version);
        attributes.Add(steam_id_entry_id, SteamHandler.getUser64BitID());
        attributes.Add(os_entry_id, SteamHandler.onSteamDeck() ? "SteamDeck" : SystemInfo.operatingSystem);
        attributes.Add(screensize_entry_id, $"{Screen.width}x{Screen.height}");
        attributes.Add(input_entry_id, _input_device);
        attributes.Add(main_message_entry_id, _main_message);
        attributes.Add(log_entry_id, _log);
        attributes.Add(save_entry_id, _save);

        try
        {
            using (var httpClient = new HttpClient())
            {
                var form_content = new FormUrlEncodedContent(attributes);
                
                // form_url is a property, so the environment variable is read again on every send.
                var response = await httpClient.PostAsync(form_url, form_content);

                // The callback gets true only for a success status code; a failure status, or any
                // exception thrown inside the try such as a network error, logs an error and gives
                // false.
                if (response.IsSuccessStatusCode) {
                    Debug.Log("Send Debug Message Success");
                    _on_send.Invoke(true);
                } 
                else {
                    Debug.LogError("Failed to send debug message!");
                    _on_send.Invoke(false);
                }
            }
        }
        catch (Exception _e)
        {
            Debug.LogError($"Something went wrong sending bug report! \n{_e}");
            _on_send.Invoke(false);
        }
    }
}
