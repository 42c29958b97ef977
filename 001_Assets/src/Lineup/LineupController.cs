/*
 * Runs the lineup scene. Start builds one mastermind that conforms to every saved clue, plus
 * decoys with weaker conformity, lays them out in a row and plays an intro. nextSuspect then
 * slides the row so one suspect is centred, and onBlame ends the run by comparing the selection
 * with the mastermind. Row movement goes through one CoroutineRunner, whose running state doubles
 * as the input lock, while has_blamed locks input for good once a suspect is accused. Shadows,
 * fades and the clipboard jiggle are started alongside and are not tracked by that runner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using TMPro;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.String;
using System.Linq;
using BraleRo;
using Audio;

namespace Lineup {
    public class LineupController : MonoBehaviour, IAmLocalised {

		[Header("References")]
		[SerializeField] private TMP_Text clipboard_text;
		[SerializeField] private TMP_Text top_text;

		[SerializeField] private DialogueBox top_box;

		[SerializeField] private RectTransform suspect_parent_transform;
		[SerializeField] private RectTransform suspect_parent_wobble_transform;
		[SerializeField] private RectTransform clipboard_transform;
		[SerializeField] private RectTransform clipboard_wobble_transform;
		[SerializeField] private RectTransform blame_transform;
		[SerializeField] private RectTransform gun_transform;
		[SerializeField] private RectTransform hard_cut_transform;

		[SerializeField] private LineupArrow left_arrow;
		[SerializeField] private LineupArrow right_arrow;

		[Header("Prefabs")]
		[SerializeField] private LineupSuspect suspect_prefab;

		[Header("Settings")]
		[SerializeField] private float distance_between_suspects = 1500f;
		[SerializeField, Range(3,10)]private int number_suspects = 8;
		[SerializeField, Range(0, 5)] private int all_wrong_suspects = 2;
		[SerializeField, Range(0, 5)] private int partially_true_suspects = 2;

        /// <summary>
        /// Created in Awake so that Start can use it; it drives every random choice for this
        /// lineup.
        /// </summary>
        System.Random random;
		LineupSuspectInfo mastermind_info;
		List<LineupSuspect> suspects = new List<LineupSuspect>();
		/// <summary>
		/// Index into suspects of the centred suspect; nextSuspect keeps it in
		/// 0..number_suspects-1.
		/// </summary>
		int current_selected_suspect = 0;
		/// <summary>
		/// Index of the suspect built from mastermind_info, picked in Start.
		/// </summary>
		int correct_mastermind;

		bool has_blamed = false;

		/// <summary>
		/// Runs the intro and each slide; its is_running blocks nextSuspect until the current move
		/// ends.
		/// </summary>
		GaldeRex.Coroutines.CoroutineRunner move_to_runner;

		void Awake() {
			move_to_runner = new GaldeRex.Coroutines.CoroutineRunner(this);
			random = GaldeRex.Extensions.Random.RandomExtensions.freshRandom();
		}

        // Start is called before the first frame update
        void Start() {
            var clues = GameHandler.State.lineup_clues;
			mastermind_info = new LineupSuspectInfo(random, clues, LineupSuspectInfo.ClueConformType.CONFORM_ALL);
			clipboard_text.text = (Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_clipboard_key, englishCliboard)).bold().sizeRelative(125);
			foreach(LineupClue clue in clues) {
				clipboard_text.text += "\n\n" + clue.clue_text;
			}
			correct_mastermind = random.Next(0, number_suspects);
			// Decoy indices exclude the mastermind, and at most number_suspects-1 can be fully
			// wrong. For example, with 8 suspects and mastermind 3, two of {0,1,2,4,5,6,7} become
			// fully wrong, two of the remaining five become partly wrong, and the last three get
			// CONFORM_SOME.
			List<int> completely_wrong = StaticHelper.addUntil(new List<int>(), 0, number_suspects, false).remove(correct_mastermind)
			.getRandomElementsFromList(random, Mathf.Min(all_wrong_suspects, number_suspects - 1));
			List<int> partially_wrong = StaticHelper.addUntil(new List<int>(), 0, number_suspects, false)
			.removeAll(_i => _i == correct_mastermind || completely_wrong.Contains(_i))
			.getRandomElementsFromList(random, Mathf.Min(partially_true_suspects, number_suspects - 1 - all_wrong_suspects));
			// A random base plus the loop index gives each suspect a distinct number; for example,
			// base 400 gives 400..407 for eight suspects.
			int stop_name_dupl = random.Next(0,990);
			for(int i = 0; i < number_suspects; i++) {
				if(i == correct_mastermind) {
					createAndConfigureSuspect(mastermind_info, stop_name_dupl+i);
				}else {
					var conform_type = completely_wrong.Contains(i) ? LineupSuspectInfo.ClueConformType.CONFORM_NONE : (partially_wrong.Contains(i) ? LineupSuspectInfo.ClueConformType.RANDOM_NOT_ALL : LineupSuspectInfo.ClueConformType.CONFORM_SOME);
					createAndConfigureSuspect(new LineupSuspectInfo(random, clues, conform_type), stop_name_dupl+i);
				}
			}
			// All suspects start at fade value 1, the end that the _to_black path of fadeCharacter
			// reaches; only the selected suspect is later faded to 0.
			suspects.ForEach((_e) => _e.setFadeColour(1f));
			// Run through move_to_runner so that navigation stays locked until the intro finishes.
			move_to_runner.runIfNot(moveToSuspectIntro());
			AudioHandler.Music.playMusic(Music.F, new System.Collections.Generic.List<(string, float)>(), 0f, 1f, true);
		}

		private void createAndConfigureSuspect(LineupSuspectInfo _clue, int _suspect_number) {
			LineupSuspect new_sus = Instantiate(suspect_prefab, suspect_parent_transform);
			// Position is set before Add, so suspects.Count equals the new suspect's index and
			// suspect i sits at x = i*distance_between_suspects, e.g. 3000 for index 2 at the
			// default spacing.
			new_sus.transform.localPosition = new Vector3(distance_between_suspects*suspects.Count, new_sus.transform.localPosition.y);
			new_sus.createSuspect(_clue,_suspect_number);
			suspects.Add(new_sus);
		}

		public void nextSuspect(bool _right) {
			// Ignored while a slide or the intro is running, and permanently after a blame.
			if(move_to_runner.is_running || has_blamed) { return; }
			int prev = current_selected_suspect;
			current_selected_suspect += _right ? 1 : -1;
			if(current_selected_suspect < 0) { current_selected_suspect = 0; }
			if(current_selected_suspect > number_suspects-1)  { current_selected_suspect = number_suspects-1; }
			// Each arrow hides at its own end of the row, so neither can push the index past the
			// clamp.
			left_arrow.gameObject.SetActive(current_selected_suspect != 0);
			right_arrow.gameObject.SetActive(current_selected_suspect != number_suspects-1);
			move_to_runner.runIfNot(moveToSuspect(current_selected_suspect, prev));
			AudioHandler.Sfx.playSfx(Sfx.LINEUP_MOVE);
		}

		private IEnumerator jiggleClipboard(bool _right) {
			clipboard_transform.rotateTransformSmart(_right ? -5 : 5, 0.2f, CoroutineExtensions.easeInOutFunc).start(this);
			// -377.7195 is the clipboard's resting x, the same one the intro moves it to. Each
			// swing goes 100 units toward the move direction and back, twice, at 0.2s per leg.
			yield return clipboard_transform.anchoredMove(new Vector3(-377.7195f + (_right ? 100 : -100), clipboard_transform.anchoredPosition.y),0.2f, CoroutineExtensions.easeInOutFunc);
			clipboard_transform.rotateTransformSmart(0, 0.2f, CoroutineExtensions.easeInOutFunc).start(this);
			yield return clipboard_transform.anchoredMove(new Vector3(-377.7195f, clipboard_transform.anchoredPosition.y),0.2f, CoroutineExtensions.easeInOutFunc);
			clipboard_transform.rotateTransformSmart(_right ? -5 : 5, 0.2f, CoroutineExtensions.easeInOutFunc).start(this);
			yield return clipboard_transform.anchoredMove(new Vector3(-377.7195f + (_right ? 100 : -100), clipboard_transform.anchoredPosition.y),0.2f, CoroutineExtensions.easeInOutFunc);
			clipboard_transform.rotateTransformSmart(0, 0.2f, CoroutineExtensions.easeInOutFunc).start(this);
			yield return clipboard_transform.anchoredMove(new Vector3(-377.7195f, clipboard_transform.anchoredPosition.y),0.2f, CoroutineExtensions.easeInOutFunc);
		}

		private IEnumerator moveToSuspect(int _index, int _old) {
			// Sliding the row to -index*spacing puts the chosen suspect at the parent's origin.
			suspect_parent_transform.anchoredMove(new Vector3(_index * -distance_between_suspects, 0f, 0f), 1f, CoroutineExtensions.easeInOutFunc).start(this);
			moveShadow(suspects[_index], new Vector2(100f, -20f)).start(this);
			moveShadow(suspects[_old], new Vector2(0f,0f)).start(this);
			fadeCharacter(suspects[_index], false).start(this);
			fadeCharacter(suspects[_old], true).start(this);
			jiggleClipboard(_index > _old).start(this);
			// Only the four 0.25s wobble legs are awaited, so the runner stays busy for about one
			// second, matching the one-second slide, fade and shadow started above.
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 20f, 0f), 0.25f, CoroutineExtensions.easeInOutFunc);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 0f, 0f), 0.25f, CoroutineExtensions.easeInOutFunc);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 20f, 0f), 0.25f, CoroutineExtensions.easeInOutFunc);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 0f, 0f), 0.25f, CoroutineExtensions.easeInOutFunc);
		}

		private IEnumerator moveToSuspectIntro() {
			top_text.text = "";
			clipboard_wobble_transform.anchoredMove(new Vector3(-1354.73f, 0f,0f), 1f, CoroutineExtensions.easeInOutFunc).start(this);
			clipboard_transform.anchoredMove(new Vector3(-377.7195f, -1400.5f, 0f), 1.2f, CoroutineExtensions.easeInOutFunc).start(this);
			top_box.writeDialogue(TextHelper.animateLink(Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_title_key, englishTitle), TextAnimationType.LINEUP_TITLE_WIGGLE));
			// Waits for the title to finish typing before the row enters.
			while(top_box.is_writing) { yield return null; }
			yield return CoroutineLibrary.wait(1f);
			jiggleClipboard(false).start(this);
			// Slides the row to 0 so suspect 0 ends centred, matching the starting value of
			// current_selected_suspect.
			suspect_parent_transform.anchoredMove(new Vector3(0f,0f,0f), 2f, CoroutineExtensions.easeOutFunc).start(this);
			moveShadow(suspects[0], new Vector2(100f, -20f)).start(this);
			fadeCharacter(suspects[0], false).start(this);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 20f, 0f), 0.5f, CoroutineExtensions.easeInOutFunc);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 0f, 0f), 0.5f, CoroutineExtensions.easeInOutFunc);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 20f, 0f), 0.5f, CoroutineExtensions.easeInOutFunc);
			yield return suspect_parent_wobble_transform.anchoredMove(new Vector3(0f, 0f, 0f), 0.5f, CoroutineExtensions.easeInOutFunc);
			// Only the right arrow appears, because the intro always leaves suspect 0 selected.
			right_arrow.gameObject.SetActive(true);
			blame_transform.anchoredMove(new Vector3(1007f, -16f, 0f), 1f, CoroutineExtensions.easeInOutFunc).start(this);
			yield return CoroutineLibrary.wait(0.15f);
		}

		private IEnumerator moveShadow(LineupSuspect _sus, Vector2 _new_loc) {
			yield return _sus.shadow.GetComponent<RectTransform>().anchoredMove(new Vector2(_new_loc.x, _new_loc.y), 1f);
		}

		private IEnumerator fadeCharacter(LineupSuspect _sus, bool _to_black) {
			float e_time = 0f;
			float duration = 1f;
			// Lerps the fade value once per frame over one second: from 0 to 1 when going to
			// black, and from 1 to 0 otherwise.
			while(e_time <= duration) {
				_sus.setFadeColour(Mathf.Lerp(_to_black ? 0 : 1, (float)(_to_black ? 1 : 0), e_time/duration));
				e_time += Time.deltaTime;
				yield return null;
			}
		}

		public void onBlame() {
			// Set first so that nextSuspect stops responding during the gun sequence.
			has_blamed = true;
			blame_transform.gameObject.SetActive(false);
			bool first_success = false;
			if(current_selected_suspect == correct_mastermind) {
				// Read before finishRunSuccess is called, so it reflects the region's count of
				// succeeded runs before this run is recorded. A true value sends the player to the
				// credits instead of the summary.
				first_success = GameHandler.MetaData
							.getProgressionUnserialized()
							.getOrCreate(Regions.SYNDICATE, () => new Save.RegionProgressionSaveData(1, 0)).runs_succeeded < 1;
				GameHandler.instance.finishRunSuccess();
			} else {
				GameHandler.instance.runLost();
			}

			gunMove(first_success).start(this);
		}

		private IEnumerator gunMove(bool _first_success) {
			// The scene change waits until after the gun slide, the pause, the gunshot and the
			// hard-cut overlay.
			yield return gun_transform.anchoredMove(new Vector3(1395f, -612f), 2f, CoroutineExtensions.easeInOutBackFunc);
			yield return CoroutineLibrary.wait(0.5f);
			AudioHandler.Sfx.playSfx(Sfx.GUNSHOT);
            yield return CoroutineLibrary.wait(0.1f);
            AudioHandler.Music.stopMusic(false);
            AudioHandler.Atmo.stopAllAtmo();
			hard_cut_transform.gameObject.SetActive(true);
			GameHandler.instance.moveToScene(_first_success ? "CreditsScene" : "SummaryScene", false);
		}

		/// <summary>
		/// Localised label for the convict button, paired with englishConvict as its English text.
		/// </summary>
		public string getConvictString() { return Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_convict_key, englishConvict);}

		private string englishTitle() { 			return "Find the Syndicate Leader"; }
		private string englishCliboard() { 			return "MASTERMIND CLUES:"; }
		private string englishConvict() {			return "Convict Suspect"; }

		private string loc_clipboard_key { 			get { return "Lineup [clip]"; } }
		private string loc_title_key { 				get { return "Lineup [title]"; } }
		private string loc_convict_key{ 			get { return "Lineup [blame]"; } }

		private BraleRo.AssetKey localisation_asset { get { 		return Localisation.LocalisationHelper.lineup_asset; } }
	}
}
