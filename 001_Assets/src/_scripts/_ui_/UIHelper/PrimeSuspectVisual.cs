/*
 * Fills a suspect panel from role visual data. A known role gets its icon, its classification's
 * colour and its name, while setUpEmpty shows the unknown icon in white with "???".
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PrimeSuspectVisual : MonoBehaviour
{
    // -- REFERENCES --
    [Header("References")]
        [SerializeField] Image icon;
        [SerializeField] TMP_Text role_name;


    // -- FUNCTIONS --
    public void setUp(Roles _role, RoleVisualDataSO _role_data)
    {
        icon.sprite = _role_data[_role];
        icon.color = _role_data[CaseHelper.getClassificationFromRoleType(_role)].class_colour;
        role_name.text = _role.toString();
    }

    public void setUpEmpty(RoleVisualDataSO _role_data)
    {
        icon.sprite = _role_data.getUnknownRoleIcon();
        icon.color = Color.white;
        role_name.text = "???";
    }
}
