/*
 * Component that replaces the text of one credits block when updateBlock is called.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using TMPro;
using UnityEngine;

public class CreditBlock : MonoBehaviour
{
    [SerializeField] TMP_Text block_text;

    public void updateBlock(string _new_text)
    {
        block_text.text = _new_text;
    }
}
