/*
 * Runs the credits screen: on Start it fills six credit blocks with text built from a fixed table
 * of names and titles, and sets up three character visuals. Each visual's two sound callbacks mark
 * that character as interacted with, and once all three are marked the credits begin. playCredits
 * fades the blocks in and scrolls credit_obj upward in three timed legs, then invokes the stored
 * callback, which moves to the next scene. Holding the skip input fills a circle whose completion
 * stops the scroll and invokes the same callback early, while releasing drains it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Audio;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.String;
using GaldeRex.Extensions.Unity;
using BraleRo;
using Localisation;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Visual;

namespace Credits {
    public class CreditsManager : MonoBehaviour, IAmLocalised {

        /// <summary>
        /// The three character visuals whose interaction gates the start of the credits; each is
        /// set up in Start and reports back through its sound callbacks.
        /// </summary>
        [SerializeField] private CreditCharacterVisual fenlanix_vis, dalbedex_vis, zenrodor_vis;
        [SerializeField] private RoleVisualDataSO role_vis_data_so;
        
        /// <summary>
        /// The transform scrolled upward by playCredits; its starting y is read once, so each leg
        /// targets a fixed offset from that start.
        /// </summary>
        [SerializeField] private Transform credit_obj;

        [Header("Credit Blocks")]
        [SerializeField] private CanvasGroup cb_cg;
        [SerializeField] private CreditBlock telvato_cb, 
                                             zalrilin_games_cb, 
                                             zalrilin_cb, 
                                             contractor_cb, 
                                             special_thanks_cb, 
                                             beta_testers_cb;

        [Header("Skip references")]
        [SerializeField] private GameObject skip_button;
        /// <summary>
        /// Fill image that acts as the hold-to-skip progress circle.
        /// </summary>
        [SerializeField] private Image skip_circle;

        /// <summary>
        /// Interaction flags keyed 0, 1 and 2, one per character, seeded false in Start; the
        /// credits start only when every value is true.
        /// </summary>
        private Dictionary<int, bool> roles_interacted_with = new Dictionary<int, bool>();
        
        /// <summary>
        /// Ordered name and title pairs per block, filled by setAttribution; list order is the
        /// order lines appear in the block.
        /// </summary>
        private Dictionary<CreditBlocks, List<(string, Titles)>> attribution = new Dictionary<CreditBlocks, List<(string, Titles)>>();

        /// <summary>
        /// One random source created in Start and passed to all three character visuals.
        /// </summary>
        private System.Random rnd;

        private void Awake () {
            // Created in Awake, so the skip circle can be animated independently of the credits
            // scroll.
            this.skip_circle_runner = new CoroutineRunner(this);
        }

        private CoroutineRunner skip_circle_runner;

        public void startCredits (Action _callback) {
            this.callback = _callback;
            this.credits_runner.run(this.playCredits());
            this.skip_button.SetActive(true);
        }
        
        /// <summary>
        /// Set by startCredits before the scroll runs; both the natural end of playCredits and
        /// onSkip invoke it.
        /// </summary>
        private Action callback;

        private IEnumerator playCredits () {
            // The fade is started as a separate coroutine, so the scroll below begins at once
            // instead of waiting for the fade.
            CoroutineLibrary.start<CreditsManager>(CoroutineLibrary.fade(this.cb_cg, 1f, 1f), this);
            float starting_pos = this.credit_obj.transform.localPosition.y;
            // First leg: 3000 units eased in over 42 seconds. The x is reread each leg, so only y
            // changes.
            yield return CoroutineLibrary.moveTransform(this.credit_obj.transform, new Vector3(this.credit_obj.transform.localPosition.x, starting_pos + 3000f), 42f, CoroutineExtensions.easeInFunc);
            // Second leg: a further 3000 units at constant speed over 30 seconds, reaching
            // starting_pos + 6000.
            yield return CoroutineLibrary.moveTransform(this.credit_obj.transform, new Vector3(this.credit_obj.transform.localPosition.x, starting_pos + 6000f), 30f, CoroutineExtensions.noEaseFunc);
            // Last leg: 800 units eased out over 12 seconds; the full scroll is 6800 units in 84
            // seconds, then a 2 second pause before the callback.
            yield return CoroutineLibrary.moveTransform(this.credit_obj.transform, new Vector3(this.credit_obj.transform.localPosition.x, starting_pos + 6800f), 12f, CoroutineExtensions.easeOutFunc);
            yield return CoroutineLibrary.wait(2.0f);
            this.callback.Invoke();
        }

        private CoroutineRunner credits_runner;

        public void startSkip (InputAction.CallbackContext _context) {
            // Skip input is ignored unless the scroll is running, so holding it before the credits
            // start does nothing.
            if (!this.credits_runner.is_running) return;
            if (_context.performed) {
                this.onSkipStart();
            }

            if (_context.canceled) {
                this.onSkipEnd();
            }
        }

        public void onSkipStart () {
            // Fills the circle to full over 1.5 seconds; onSkip is attached to this fill through
            // addCallback.
            this.skip_circle_runner.run(CoroutineLibrary.fill(this.skip_circle, 1f, 1.5f, CoroutineExtensions.easeInOutFunc).addCallback(this.onSkip));
        }
        
        public void onSkipEnd () {
            // Releasing drains the circle back to empty over 0.35 seconds on the same runner as
            // the fill.
            this.skip_circle_runner.run(CoroutineLibrary.fill(this.skip_circle, 0f, 0.35f, CoroutineExtensions.easeInOutFunc));
        }
        
        private void onSkip () {
            // Stopping the scroll first keeps playCredits from reaching its own callback call
            // after the skip has already invoked it.
            this.credits_runner.stop();
            this.callback.Invoke();
        }
        
        

        private string getEnglishTitle (Titles _title) {
            // BLANK and any value without a case map to an empty string.
            return _title switch {
                Titles.LEAD_ARTIST              => "Lead Artist",
                Titles.PROGRAMMER_COMPOSER      => "Developer & Composer",
                Titles.PROGRAMMER_WRITER        => "Developer & Writer",
                Titles.COMPOSER                 => "Composer",
                Titles.SPECIAL_THANKS           => "Special Thanks To",
                Titles.LEAD_PRODUCER            => "Lead Producer",
                Titles.PRODUCER                 => "Producer",
                Titles.PRODUCTION_COORDINATOR   => "Production Coordinator",
                Titles.PRODUCT_MANAGER          => "Product Manager",
                Titles.ASSOCIATE_PM             => "Associate Product Manager",
                Titles.COMMUNITY_MANAGER        => "Community Manager",
                Titles.SOCIAL_MEDIA_EXECUTIVE   => "Social Media Executive",
                Titles.VIDEO_EDITOR             => "Video Editor",
                Titles.PR_INFLUENCE             => "PR and Influencer Manager",
                Titles.PUBLISHING_COORDINATOR   => "Publishing Coordinator",
                Titles.PUBLISHING_EXECUTIVE     => "Publishing Executive",
                Titles.FINANCIAL_CONTROLLER     => "Financial Controller",
                Titles.FINANCE_DIRECTOR         => "Finance Director",
                Titles.DIRECTOR                 => "Director",
                Titles.MANAGING_DIRECTOR        => "Managing Director",
                Titles.ARTIST                   => "Artist",
                Titles.HEAD_OF_STUDIO           => "Head of Studio",
                Titles.SOCIAL_MEDIA_MANAGER_PM  => "Social Media Manager & Production Manager",
                Titles.LEAD_ARTIST_HEAD_OF_NETWORK => "Lead Artist & Head of Network",
                Titles.CO_FOUNDER               => "Co-Founder",
                Titles.BLANK or _              => "",
            };
        }
        
        /// <summary>
        /// Assigns each key rather than adding, so calling this again replaces the lists. It must
        /// run before getStringFromAttribution, which indexes attribution directly.
        /// </summary>
        private void setAttribution () {
            this.attribution[CreditBlocks.GALTERIO] = new List<(string, Titles)> {
                ("Nora Whitfield", Titles.LEAD_ARTIST),
                ("Owen Calloway", Titles.PROGRAMMER_COMPOSER),
                ("Felix Harrow", Titles.PROGRAMMER_WRITER),
            };
            this.attribution[CreditBlocks.ZALRILIN_GAMES] = new List<(string, Titles)> {
                ("Arthur Pennick", Titles.LEAD_PRODUCER),
                ("Dana Holloway", Titles.PRODUCER),
                ("Jordan Ashby", Titles.PRODUCTION_COORDINATOR),
                ("Peter Lyle", Titles.PRODUCT_MANAGER),
                ("Mira Castell", Titles.ASSOCIATE_PM),
                ("Beth Farrow", Titles.COMMUNITY_MANAGER),
                ("Clara Dunmore", Titles.SOCIAL_MEDIA_EXECUTIVE),
                ("Toby Wrenfield", Titles.VIDEO_EDITOR),
                ("Amelia Hart", Titles.PR_INFLUENCE),
                ("Amelia Quill", Titles.PUBLISHING_COORDINATOR),
                ("Sam Kettering", Titles.PUBLISHING_EXECUTIVE),
                ("Elena Vask", Titles.FINANCIAL_CONTROLLER),
                ("Ruth Penrose", Titles.FINANCE_DIRECTOR),
                ("Colin Marsh", Titles.DIRECTOR),
                ("Gareth Lowell", Titles.MANAGING_DIRECTOR),
            };
            this.attribution[CreditBlocks.ZALRILIN] = new List<(string, Titles)> {
                ("Anna-Rose", Titles.ARTIST),
                ("Tom Fenwick", Titles.ARTIST),
                ("Rhys T", Titles.HEAD_OF_STUDIO),
                ("Kate M", Titles.SOCIAL_MEDIA_MANAGER_PM),
                ("Oliver Brandt", Titles.LEAD_ARTIST_HEAD_OF_NETWORK),
                ("Neil Ashcombe", Titles.CO_FOUNDER),
                ("Gareth Thorne", Titles.CO_FOUNDER)
            };
            this.attribution[CreditBlocks.CONTRACTORS] = new List<(string, Titles)> {
                ("Henry Calloway", Titles.COMPOSER)
            };
            // Special thanks and beta testers use BLANK, so these blocks show names only.
            this.attribution[CreditBlocks.SPECIAL_THANKS] = new List<(string, Titles)> {
                ("Grace Harrow", Titles.BLANK),
                ("Joan Merritt", Titles.BLANK),
                ("Sophie Calloway", Titles.BLANK),
                ("Iris Kettering", Titles.BLANK),
                ("Duncan Oakhurst", Titles.BLANK),
                ("Frankie Dorsey", Titles.BLANK),
                ("Ingrid Fairley", Titles.BLANK),
                ("Lucas Tremayne", Titles.BLANK),
            };
            this.attribution[CreditBlocks.BETA_TESTERS] = new List<(string, Titles)> {
                ("qx", Titles.BLANK),
                ("NightOwl42", Titles.BLANK),
                ("Wanderer77", Titles.BLANK),
                ("PixelComet", Titles.BLANK),
                ("moonbrook", Titles.BLANK),
                ("Breeze", Titles.BLANK),
                ("Tidewalker", Titles.BLANK),
                ("QuietFox", Titles.BLANK),
                ("pebblet", Titles.BLANK),
            };
        }

        /// <summary>
        /// Keys of attribution; Start maps each value to one CreditBlock field.
        /// </summary>
        private enum CreditBlocks {
            GALTERIO,
            ZALRILIN_GAMES,
            ZALRILIN,
            CONTRACTORS,
            SPECIAL_THANKS,
            BETA_TESTERS,
        }

        /// <summary>
        /// BLANK marks an entry shown without a title. The integer values also feed getLocKey, so
        /// reordering members changes those keys.
        /// </summary>
        private enum Titles {

            LEAD_ARTIST,
            PROGRAMMER_COMPOSER,
            PROGRAMMER_WRITER,
            COMPOSER,
            SPECIAL_THANKS,
            
            //Zalrilin Games
            LEAD_PRODUCER,
            PRODUCER,
            PRODUCTION_COORDINATOR,
            PRODUCT_MANAGER,
            ASSOCIATE_PM,
            COMMUNITY_MANAGER,
            SOCIAL_MEDIA_EXECUTIVE,
            VIDEO_EDITOR,
            PR_INFLUENCE,
            PUBLISHING_COORDINATOR,
            PUBLISHING_EXECUTIVE,
            FINANCIAL_CONTROLLER,
            FINANCE_DIRECTOR,
            DIRECTOR,
            MANAGING_DIRECTOR,
            
            //Zalrilin
            ARTIST,
            HEAD_OF_STUDIO,
            SOCIAL_MEDIA_MANAGER_PM,
            LEAD_ARTIST_HEAD_OF_NETWORK,
            CO_FOUNDER,
            BLANK
        }

        private string getStringFromAttribution (CreditBlocks _cb) {
            // Concatenates one line per entry: a bare name for BLANK, otherwise the name followed
            // by the English title wrapped in an indent tag so titles line up at 35%. A one-entry
            // list with COMPOSER gives "<name> <indent=35%>Composer</indent>\n". Every line ends
            // with a newline, so removeFromEnd(1) is handed that final newline.
            return attribution[_cb].Aggregate("", (_a, _b) => _a + (_b.Item2 == Titles.BLANK ? $"{_b.Item1}\n" : $"{_b.Item1} <indent=35%>{this.getEnglishTitle(_b.Item2)}</indent>\n")).removeFromEnd(1);
        }

        private void Start () {
            // Seeds all three flags so the All check in updateCreditStartedState sees every
            // character, not only those already interacted with.
            this.roles_interacted_with[0] = false;
            this.roles_interacted_with[1] = false;
            this.roles_interacted_with[2] = false;
            
            // Created before the callbacks below are registered, since updateCreditStartedState
            // reads credits_runner.is_running.
            credits_runner = new CoroutineRunner(this);
            
            AudioHandler.Music.playMusic(Music.A_MT);
            // Blocks start hidden and are faded in by playCredits.
            this.cb_cg.putOn(false);
            // Must precede the updateBlock calls, which read attribution.
            this.setAttribution();
            
            this.rnd = RandomExtensions.freshRandom();
            
            this.telvato_cb.updateBlock(this.getStringFromAttribution(CreditBlocks.GALTERIO));
            this.zalrilin_games_cb.updateBlock(this.getStringFromAttribution(CreditBlocks.ZALRILIN_GAMES));
            this.zalrilin_cb.updateBlock(this.getStringFromAttribution(CreditBlocks.ZALRILIN));
            this.contractor_cb.updateBlock(this.getStringFromAttribution(CreditBlocks.CONTRACTORS));
            this.special_thanks_cb.updateBlock(this.getStringFromAttribution(CreditBlocks.SPECIAL_THANKS));
            this.beta_testers_cb.updateBlock(this.getStringFromAttribution(CreditBlocks.BETA_TESTERS));
            
            // Two visuals get roles with a set alignment; the third gets a plain GHOST role.
            RoleData fenlanix_role = CaseHelper.createEmptyRole(Roles.ARTIST);
            fenlanix_role.setAlignment(Alignments.EVIL);
            RoleData zenrodor_role = CaseHelper.createEmptyRole(Roles.JELLYFISH);
            zenrodor_role.setAlignment(Alignments.GOOD);
            this.fenlanix_vis.setUp(fenlanix_role, "*Pop pop pop*", "Nora", this.role_vis_data_so, 1, this.fenlanix_vis.transform.localPosition, this.rnd);
            this.zenrodor_vis.setUp(zenrodor_role, "*Blub Blub*", "Owen", this.role_vis_data_so, 2, this.zenrodor_vis.transform.localPosition, this.rnd);
            this.dalbedex_vis.setUp(CaseHelper.createEmptyRole(Roles.GHOST), "Hi!", "Felix", this.role_vis_data_so, 3, this.dalbedex_vis.transform.localPosition, this.rnd);
            
            // Both callbacks for a character play its own sound and mark the same flag, so either
            // one counts as interacting with it.
            this.fenlanix_vis.setupCreditSoundCallbacks(
                _int => {
                    AudioHandler.Sfx.playSfx(Sfx.FENLANIX_INV, 1f);
                    updateState(0);
                },
                _int => {
                    AudioHandler.Sfx.playSfx(Sfx.FENLANIX_ARR, 1f);
                    updateState(0);
                }
            );
            this.zenrodor_vis.setupCreditSoundCallbacks(
                _int => {
                    AudioHandler.Sfx.playSfx(Sfx.ZENRODOR_INV, 1f);
                    updateState(1);
                },
                _int => {
                    AudioHandler.Sfx.playSfx(Sfx.ZENRODOR_ARR, 1f);
                    updateState(1);
                }
            );
            this.dalbedex_vis.setupCreditSoundCallbacks(
                _int => {
                    AudioHandler.Sfx.playSfx(Sfx.DALBEDEX_INV, 1f);
                    updateState(2);
                },
                _int => {
                    AudioHandler.Sfx.playSfx(Sfx.DALBEDEX_ARR, 1f);
                    updateState(2);
                }
            );
        }

        private void updateState (int _id) {
            // Marking an already true flag changes nothing, so repeated interactions are harmless.
            this.roles_interacted_with[_id] = true;
            this.updateCreditStartedState();
        }

        private void updateCreditStartedState () {
            // Guards against restarting the credits when a character is interacted with during the
            // scroll.
            if (this.credits_runner.is_running) return;
            if (!this.roles_interacted_with.Values.All(_e => _e)) return;
            this.startCredits(() => {
                    // A replay of the credits returns to the main menu; otherwise the game
                    // continues to the summary scene.
                    GameHandler.instance.moveToScene(GameHandler.instance.is_credits_replay ? "MainMenuScene" : "SummaryScene", false);
                }
            );
        }

        private AssetKey localisation_asset => LocalisationHelper.misc_asset;

        private string getLocKey (Titles _titles) {
            // Key built from the enum's integer value; for example Titles.PRODUCER, value 6, gives
            // "Credits [t6]".
            return $"Credits [t{(int)_titles}]";
        }
    }
}
