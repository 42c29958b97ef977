/*
 * Shows a pile of chip images sized to a quantity: each update either hides the pile or works out
 * a chip count, then adds or removes chips until the stack matches. Each new chip sits 15 units
 * above the previous one with a random sideways shift. last_chip_loc always tracks the top chip,
 * so a removal puts the next chip back on the right anchor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Coroutines;

public class ChipStackController : MonoBehaviour
{
    #region Variables
    private Vector2 last_chip_loc = new Vector2(0, 8.3f);
    private Stack<GameObject> chip_stack = new Stack<GameObject>();

    [SerializeField] private GameObject chip = null;
    [SerializeField] private RectTransform stack_rt = null;
    [SerializeField] private int min = 0;
    private System.Random rnd;
    #endregion

    private void Awake()
    {
        rnd = RandomExtensions.freshRandom();
    }

    public void updateStack(int _chip_quant, bool _should_hide)
    {
        if (min >= _chip_quant || _should_hide)
        {
            stack_rt.gameObject.SetActive(false);
            return;
        }

        // Caps the surplus at 100 and gives one chip per whole 20, so 0 to 5 chips. With min 0, a
        // quantity of 75 gives 3 and 500 gives 5, and a surplus under 20 shows an empty pile.
        int chips_needed = Mathf.Min(_chip_quant - min, 100) / 20;
        balanceStack(chips_needed);

        stack_rt.gameObject.SetActive(true);
    }

    private void balanceStack(int _req_chips)
    {
        int chip_count = chip_stack.Count;
        if (chip_count == _req_chips) { return; }

        while (chip_count != _req_chips)
        {
            if (chip_count < _req_chips)
            {
                stackChip();
            }
            else
            {
                removeChip();
            }
            chip_count = chip_stack.Count;
        }

        // The shake runs only when the count changed, because equal counts return early above.
        CoroutineLibrary.start(CoroutineLibrary.shake(transform, 0.25f, 5), this);
    }

    private void stackChip()
    {
        GameObject new_chip = Instantiate(chip);
        new_chip.transform.SetParent(stack_rt, false);
        new_chip.GetComponent<RectTransform>().anchoredPosition = last_chip_loc + new Vector2(rnd.nextFloat(-20f, 20f), 15);
        last_chip_loc = new_chip.GetComponent<RectTransform>().anchoredPosition;

        chip_stack.Push(new_chip);
    }

    private void removeChip()
    {
        if (chip_stack.Count > 0) { Destroy(chip_stack.Pop()); }
        if (chip_stack.Count > 0)
        {
            last_chip_loc = (chip_stack.Peek().GetComponent<RectTransform>().anchoredPosition);
            return;
        }

        // An empty pile goes back to the same base anchor the field starts with.
        last_chip_loc = new Vector2(0, 8.3f);
    }
}
