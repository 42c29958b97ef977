/*
 * Points the hour and minute hands at the local clock time when the scene starts, then again every
 * second. It also plays a bell sound that ignores repeat calls for 0.25 s.
 */
using Audio;
using GaldeRex.Coroutines;
using System.Collections;
using UnityEngine;

namespace MainMenu
{
    public class BackgroundClockTower : MonoBehaviour
    {
        [SerializeField][Header("References")]
        private RectTransform hour_hand;
        [SerializeField]
        private RectTransform minute_hand;

        private bool ringing;

        private void Start()
        {
            setTime();
            CoroutineLibrary.start(checkTime(), this);
        }

        private IEnumerator checkTime()
        {
            while (true)
            {
                yield return CoroutineLibrary.wait(1f);
                setTime();
            }
        }

        private void setTime()
        {
            var date = System.DateTime.Now;
            // Minutes since the last 12-hour mark; 15:30 gives (15 * 60 + 30) % 720 = 210.
            int real_seconds = (date.Hour * 60 + date.Minute) % 720;
            // Uses integer division, so the hour hand moves one degree per two minutes downward
            // from 90; 210 gives 90 - 105 = -15.
            hour_hand.localEulerAngles = new Vector3(0, 0, ((90 - real_seconds / 2) % 360));
            // The minute hand turns 6 degrees per minute in the negative z direction; 210 % 60 =
            // 30 gives -180.
            minute_hand.localEulerAngles = new Vector3(0, 0, (real_seconds % 60) * -6);
        }

        public void playClockTowerBell()
        {
            // Calls made while the lockout is active are ignored.
            if (ringing)
            {
                return;
            }

            ringing = true;

            AudioHandler.Sfx.playSfx(Sfx.MAIN_MENU_CLOCKTOWER, 1f);
            CoroutineLibrary.start(CoroutineLibrary.wait(0.25f, () =>
            {
                ringing = false;
            }), this);
        }
    }
}
