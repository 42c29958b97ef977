using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.InputSystem;
using FMODUnity;
using XNode;
using System.Linq;
using Leads;
using AlternateModes;
#if STEAM_BUILD
using Steamworks;
#endif

public partial class GameHandler : MonoBehaviour
{
	public static GameHandler instance { get; private set; }
	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		onGameBoot();

		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private string last_control_scheme = "";

    #region [Scenes]

    public const string main_menu_scene = "MainMenuScene";
	public const string intro_cutscene = "IntroCutscene";
	public const string transition_scene = "LevelTransitionScene";
	public const string lead_selection_scene = "LeadSelectionScene";
	public const string game_scene = "GameScene";
	public const string events_scene = "EventScene";
	public const string lead_stasis_scene = "StasisScene";
	public const string summary_scene = "SummaryScene";
	public const string lineup_scene = "LineupScene";
	public const string credits_scene = "CreditsScene";

    public const string level_editor_scene = "LevelEditorScene";

    [SerializeField]
	private GameTextHandler m_text_handler;
	[SerializeField]
	public RegionsSO regions_data;

	public bool is_first_scene { get; private set; } = true;
	public bool is_credits_replay { get; private set; }
	public string current_scene { get; private set; }

	[Header("References")]
	[SerializeField]
	private TransitionHandler transition_handler;

	private UniversalInputHandler m_universal_input;
	private Hover.TextLinksHandler m_links_handler;

	GaldeRex.Coroutines.CoroutineRunner scene_mover;

    private void OnSceneLoaded(UnityEngine.SceneManagement.Scene _scene, UnityEngine.SceneManagement.LoadSceneMode _mode)
    {
        if(last_control_scheme == null || last_control_scheme == "") { return; }
        PlayerInput input = GameObject.FindObjectOfType<PlayerInput>();
        input.SwitchCurrentControlScheme(last_control_scheme, input.devices.ToArray());
		Debug.Log("Set control scheme to " + last_control_scheme + " [Scene Start]");
    }

    public bool moveToSceneWhenPossible(string _scene_name, bool _save = false)
	{
		if (scene_mover.is_running)
		{
			return false;
		}
		scene_mover.run(transition_handler.waitForLoading(() => moveToScene(_scene_name, _save)));
		return true;
	}

	public bool moveToScene(string _scene_name, bool _save = false)
	{
		if (transition_handler.is_loading)
		{
			return false;
		}
		current_scene = _scene_name;
		is_first_scene = false;
		TransitionHandler.instance.moveToScene(_scene_name, true);
		if (_save)
		{
			saveGame(true, _scene_name);
		}
		onNewScene(_scene_name);
		return true;
	}
	#endregion

	#region [Anytime]
	private void onGameBoot()
	{
		current_scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		scene_mover = new GaldeRex.Coroutines.CoroutineRunner(this);
	}
	#endregion

	public void playCreditsFromMainMenu()
	{
		is_credits_replay = true;
		moveToSceneWhenPossible(credits_scene, false);
	}
}
