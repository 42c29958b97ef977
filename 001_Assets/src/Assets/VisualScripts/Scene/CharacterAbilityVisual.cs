/*
 * Shows whether a role's ability can still be used, by making one of two overlaid icons visible
 * and keeping the available flag in step with them. onInvestigate reveals the group, or hides it
 * when the role has no ability; onUseAbility crossfades the icons; restoreAbility and
 * revealAbility repaint the icons from the current state.
 */
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
public class CharacterAbilityVisual : MonoBehaviour
{
    [Header("References"), SerializeField] private CanvasGroup group = null;

    [SerializeField] private Image ability_available = null;
    [SerializeField] private Image ability_used = null;

    /// <summary>
    /// Starts true and is set false when the role has no ability or the ability has been used.
    /// revealAbility reads it to decide which icon shows.
    /// </summary>
    public bool available { get; private set; } = true;

    public void onInvestigate(RoleData _data)
    {
        if (!_data.getHasAnyAbility())
        {
            group.alpha = 0;
            available = false;
            return;
        }
        available = !_data.getIsAbilityExhausted();

        ability_available.color = new Color(1, 1, 1, available ? 1 : 0);
        ability_used.color = new Color(1, 1, 1, available ? 0 : 1);

        group.blocksRaycasts = true;

        group.alpha = 1;
    }

    public void onUseAbility()
    {
        available = false;

        // Both fades run together over 0.35 seconds, so the available icon fades out while the
        // used icon fades in.
        CoroutineLibrary.fade(ability_available, 0, 0.35f, CoroutineExtensions.easeInOutFunc).start(this);
        CoroutineLibrary.fade(ability_used, 1, 0.35f, CoroutineExtensions.easeInOutFunc).start(this);
    }

    public void restoreAbility(RoleData _data) 
    {
        if (!_data.getHasAnyAbility())
        {
            Debug.LogError("Cannot restore ability or role that does not have an ability!");
            return;
        }

        available = !_data.getIsAbilityExhausted();

        ability_available.color = new Color(1, 1, 1, available ? 1 : 0);
        ability_used.color = new Color(1, 1, 1, available ? 0 : 1);
    }
    public void revealAbility()
    {
        ability_available.color = new Color(1, 1, 1, available ? 1 : 0);
        ability_used.color = new Color(1, 1, 1, available ? 0 : 1);

        group.blocksRaycasts = true;

        group.alpha = 1;
    }
}
}
