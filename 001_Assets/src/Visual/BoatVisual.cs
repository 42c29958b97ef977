/*
 * Shows a boat piece with a fuel counter. setUp records the fuel and cell, places the boat and a
 * mini board marker at separate offsets from the converted cell position, fades the marker in and
 * creates the runners. renew counts the fuel and moves the boat to the new snapshot, while the
 * marker jumps straight there. setUp must precede renew, because the runners exist only after it.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.String;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Visual
{
    public class BoatVisual : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TMP_Text fuel_counter;
        [SerializeField]
        private Image mini_board_boat;
        [Header("Settings")]
        [SerializeField]
        private Vector2 tile_offset = new Vector2(50, 0);
        [SerializeField]
        private Vector2 board_boat_offset = new Vector2(200, 100);

        //For position
        private Vector2Int last_pos;
        private int last_fuel;

        private CoroutineRunner movement_runner;
        private CoroutineRunner rotation_runner;
        private CoroutineRunner fuel_count_runner;

        private Func<Vector2Int, Vector2> get_true_pos;

        public void setUp(DocksBoat _boat, Func<Vector2Int, Vector2> _get_real_pos)
        {
            fuel_counter.text = _boat.fuel.ToString();
            last_fuel = _boat.fuel;

            last_pos = _boat.position;

            get_true_pos = _get_real_pos;
            // The boat and the mini marker use different offsets from the same converted cell
            // point.
            transform.localPosition = get_true_pos(_boat.position) + tile_offset;
            mini_board_boat.transform.localPosition = get_true_pos(_boat.position) + board_boat_offset;

            CoroutineLibrary.start(CoroutineLibrary.fade(mini_board_boat, 1f, 0.25f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc), this);

            movement_runner = new CoroutineRunner(this);
            rotation_runner = new CoroutineRunner(this);
            fuel_count_runner = new CoroutineRunner(this);
        }

        public void renew(DocksBoat _boat)
        {
            // Counts from the last renewed fuel value to the new one.
            fuel_count_runner.run(CoroutineLibrary.countDown(fuel_counter, last_fuel, _boat.fuel, 0.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
            movement_runner.run(CoroutineLibrary.moveTransform(transform, get_true_pos(_boat.position) + tile_offset, 0.65f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));

            // Unlike the boat, the mini marker is placed instantly, without animation.
            mini_board_boat.transform.localPosition = get_true_pos(_boat.position) + board_boat_offset;

            // Stored after the animations start, so the counter began from the old value.
            last_pos = _boat.position;
            last_fuel = _boat.fuel;
        }

        public int estimateFuelCost(Vector2Int _position)
        {
            // The cost equals CaseHelper.cardinalDistance from the last renewed cell to the given
            // cell.
            return CaseHelper.cardinalDistance(last_pos, _position);
        }
    }
}
