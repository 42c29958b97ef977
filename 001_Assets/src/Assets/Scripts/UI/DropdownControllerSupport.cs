/*
 * Keeps the gamepad-selected option of a TMP dropdown inside the visible list area. Each frame
 * Update calls checkSelectable, which does nothing unless gamepad use is reported and the event
 * system's selection is a Toggle under the dropdown that differs from the last one handled. It
 * then animates the content transform over 0.2 s so that toggle sits inside a band inset by
 * upper_diff from the zone's top and bottom.
 */
using GaldeRex.Coroutines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropdownControllerSupport : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TMP_Dropdown dropdown;
    [SerializeField] private RectTransform dropdown_zone;
    [SerializeField] private RectTransform content;

    private Toggle last_selected;

    private CoroutineRunner content_mover;

    private void Awake()
    {
        content_mover = new CoroutineRunner(this);
    }

    void Update()
    {
        checkSelectable();
    }

    [Header("Settings")]
    [SerializeField] private float upper_diff = 30;

    public void checkSelectable()
    {
        if (!GameHandler.instance.using_gamepad) 
            return;
            
        GameObject o = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if (o == null || !o.transform.IsChildOf(dropdown.transform))
            return;

        Toggle t = o.GetComponent<Toggle>();

        if (t == null || t == last_selected)
            return;

        last_selected = t;

        // The band is in content-relative depth, where a toggle's depth is its negated local y.
        // With content y 0, zone height 300 and upper_diff 30, it spans 30 to 270.
        Vector2 boundary = new Vector2(content.localPosition.y + upper_diff, content.localPosition.y + dropdown_zone.sizeDelta.y - upper_diff);

        if (-t.transform.localPosition.y < boundary.x)
            content_mover.run(CoroutineLibrary.moveTransform(content, new Vector3(content.localPosition.x, -t.transform.localPosition.y - upper_diff, content.localPosition.z), 0.2f, CoroutineExtensions.easeInOutFunc, CoroutineExtensions.getUnscaledDeltaTime));
        else if (-t.transform.localPosition.y > boundary.y)
            content_mover.run(CoroutineLibrary.moveTransform(content, new Vector3(content.localPosition.x, boundary.x - upper_diff - t.transform.localPosition.y - boundary.y, content.localPosition.z), 0.2f, CoroutineExtensions.easeInOutFunc, CoroutineExtensions.getUnscaledDeltaTime));
    }
}
