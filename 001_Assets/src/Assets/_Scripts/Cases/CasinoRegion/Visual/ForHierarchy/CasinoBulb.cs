/*
 * Animates a casino light bulb by fading the alpha of its on image, unless the casino_lights
 * setting fixes it always on or always off. setUp creates the coroutine runner and must run before
 * any other method. checkSettings stops any animation and sets alpha to 1 for ALWAYS_ON and 0 for
 * ALWAYS_OFF, while DEFAULT leaves the current state alone. putOnOff chains fade-in, wait and
 * fade-out through callbacks on the same runner.
 */
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.UI;

namespace Visual {
  public class CasinoBulb: MonoBehaviour {
    [Header("References")]
    [SerializeField] private Image off;
    [SerializeField] private Image on;

    private CoroutineRunner bulb_state_runner;

    public enum Settings {
      DEFAULT,
      ALWAYS_ON,
      ALWAYS_OFF
    }

    public void setUp() {
      this.bulb_state_runner = new CoroutineRunner(this);
      this.checkSettings();
    }

    public void checkSettings() {
      if(SettingsHandler.casino_lights != Settings.DEFAULT) {
        this.bulb_state_runner.stop();
        this.on.color = new Color(1f,1f,1f, SettingsHandler.casino_lights == Settings.ALWAYS_ON ? 1 : 0);
      }
    }

    public void putOn(bool _on, float _time=0.15f) {
      if(SettingsHandler.casino_lights != Settings.DEFAULT) {
        return;
      }
      this.bulb_state_runner.run(CoroutineLibrary.fade(this.on, _on ? 1 : 0, _time, CoroutineExtensions.easeInOutFunc));
    }

    public void putOnOff(float _switch_time, float _wait_time=0.1f) {
      if(SettingsHandler.casino_lights != Settings.DEFAULT) {
        return;
      }
      this.bulb_state_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.fade(this.on, 1, _switch_time, CoroutineExtensions.easeInOutFunc), () => {
        this.bulb_state_runner.run(CoroutineLibrary.wait(_wait_time, () => {
          this.bulb_state_runner.run(CoroutineLibrary.fade(this.on, 0, _switch_time,
          CoroutineExtensions.easeInOutFunc));
        }));
      }));
    }

    public void putOnOffContinuous(float _switch_time=0.15f) {
      if(SettingsHandler.casino_lights != Settings.DEFAULT) {
        return;
      }
      this.bulb_state_runner.run(CoroutineLibrary.fadeInOutContinuous(this.on, 1, 0, _switch_time, _switch_time, CoroutineExtensions.easeInOutFunc));
    }
  }
}
