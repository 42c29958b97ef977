using GaldeRex.Coroutines;
using GaldeRex.Menus;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu {

	/// <summary>
	/// Used mostly as a function container for the start main menu method that moves the menu in with the title before opening
	/// </summary>
	public class MainMenuSwipe : MonoBehaviour {

		[Header("References")]
		[SerializeField] private MenuBase main_menu;
		[SerializeField] private CanvasGroup group;
		[SerializeField] private Image title;

		private void Awake() {
			// The swipe runs only on the first scene; elsewhere the menu opens at once, the title
			// is shown fully opaque, and this object is removed.
			if(!GameHandler.instance.is_first_scene) {
				main_menu.forceOpenImmidiate(true);
				title.color = new Color(1f, 1f, 1f, 1f);
				Destroy(gameObject);
				return;
			}
		}

		private void Start() {
			CoroutineLibrary.start(	CoroutineLibrary.addCallback(CoroutineLibrary.moveTransform(transform, new Vector3(-4000, 0), 0.5f, CoroutineExtensions.easeInOutFunc), () => {
										main_menu.openMenu();
										// Started with title rather than this, since this object
										// is destroyed next.
										CoroutineLibrary.start(CoroutineLibrary.fade(title, 1f, 0.5f, CoroutineExtensions.easeInOutFunc), title);
										Destroy(gameObject);
									}), this);
		}
	}
}
