/*
 * Fills one polaroid in the stasis view from either a case quirk or a role clue. Both setups set
 * the icon, title and hover text; the quirk form also keeps the quirk in data, while the clue form
 * tints the icon. getSelectable exposes the button so a parent can wire controller navigation.
 */
using GaldeRex.Coroutines;


using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StasisPolaroid : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image icon;
    [SerializeField] private TMP_Text title;
    [SerializeField] private Hover.HoveringImage hover_image;
    [SerializeField] private Button button;

    private Either<Quirks.CaseQuirkData, RoleData> data;



    public void setStasis(Sprite _sprite, Quirks.CaseQuirkData _quirk_data)
    {
        icon.sprite = _sprite;
        title.text = _quirk_data.name;

        data = new Either<Quirks.CaseQuirkData, RoleData>(_quirk_data);

        hover_image.setUp(_quirk_data);
    }

    public void setStasis(Sprite _sprite, Color _colour, Leads.RoleClue _clue)
    {
        icon.sprite = _sprite;
        icon.color = _colour;
        title.text = _clue.getName();

        hover_image.setUp(_clue.getName(), _clue.getDescription());
    }



    public Selectable getSelectable()
    {
        return button;
    }
}
