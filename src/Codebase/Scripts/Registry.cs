/*
 * Holds the game's shared state as a singleton table of named long values with change listeners,
 * and runs the table's mode rules on top of it. Every SetValue or ChangeValue fires that name's
 * listeners synchronously, so one counter change can start a mode, which sets more values and
 * fires more listeners within the same call. Timers run on the OnUpdate event, which Update raises
 * on each frame while the game is not over, and every timer also ends early when BallNum changes.
 * Awake must run before other scripts use current, because it creates the table and wires the mode
 * listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class Registry : MonoBehaviour {
    /// <summary>
    /// Ball objects held in each scoop, keyed by scoop name; LockBall looks a ball up here and
    /// destroys it.
    /// </summary>
    public Dictionary<string, GameObject> BallInScoop;
    /// <summary>
    /// One named value; assigning Value always notifies the listeners, even when the new value
    /// equals the old one.
    /// </summary>
    class RegistryItem {
        public event System.Action listeners;
        private long _value;
        public long Value {
            get { return _value; }
            set {
                _value = value;
                if (listeners != null) listeners();
            }
        }
    }
    /// <summary>
    /// The last Registry to run Awake; current returns it and is null before that.
    /// </summary>
    private static Registry _instance;
    public static Registry current {
        get { return _instance; }
    }
    private Dictionary<string, RegistryItem> registry;
    private List<System.Action> modeExpirers;
    /// <summary>
    /// Set by GameOver; while it is true Update stops raising OnUpdate, which freezes every timer,
    /// and UI_Lives shows the game-over text.
    /// </summary>
    public bool IsGameOver = false;
    void Awake() {
        _instance = this;
        registry = new Dictionary<string, RegistryItem>();
        SetupModeListeners();
        BallInScoop = new Dictionary<string, GameObject>();
        modeExpirers = new List<System.Action>();
    }

    /// <summary>
    /// Per-frame hook that carries Time.deltaTime; SetupTimer subscribes its countdowns here.
    /// </summary>
    public event System.Action<float> OnUpdate;

    void Update() {
        // R is checked before the IsGameOver return, so reloading the scene still works after game
        // over.
        if (Input.GetKeyDown(KeyCode.R)) Reset();

        if (IsGameOver) 
            return;

        if (OnUpdate != null) OnUpdate(Time.deltaTime);
    }

    public void Reset() {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
    /// <summary>
    /// Saves Points as the high score when it beats the stored one, then destroys every
    /// Player-tagged object. PlayerPrefs.GetInt returns 0 when nothing is stored yet.
    /// </summary>
    public void GameOver() {
        IsGameOver = true;
        int HighScore = PlayerPrefs.GetInt("High Score");
        if (GetValue("Points", 0) > HighScore) {
            PlayerPrefs.SetInt("High Score", (int)GetValue("Points", 0));
        }
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject gameObject in gameObjects) {
            Destroy(gameObject);
        }
    }

    //
    // Basic Accessor Methods
    //

    public long GetValue(string name, long def = 0) {
        // A missing name returns def without creating an entry, so reading never registers or
        // triggers anything.
        if (registry.ContainsKey(name)) {
            return registry[name].Value;
        } else {
            return def;
        }
    }

    /// <summary>
    /// Creates the entry on first use; the assignment always fires its listeners.
    /// </summary>
    public void SetValue(string name, int value) {
        if (!registry.ContainsKey(name)) registry[name] = new RegistryItem();
        registry[name].Value = value;
    }

    /// <summary>
    /// A new name is first set to def, which fires the listeners once, and is then set to def +
    /// amount, which fires them again. Example: ChangeValue("GlobalPointMult", 1, 1) on an unset
    /// name stores 1 and then 2.
    /// </summary>
    public void ChangeValue(string name, long amount, long def = 0) {
        if (!registry.ContainsKey(name)) {
            registry[name] = new RegistryItem();
            registry[name].Value = def;
        }
        registry[name].Value = GetValue(name, def) + amount;
    }

    /// <summary>
    /// Scales the award by GlobalPointMult (1 when unset), queues the chime for the scaled amount,
    /// then adds it to Points. Example: 1000 points at multiplier 10 chime and add 10000.
    /// </summary>
    public void AddPoints(long amount) {
        amount *= GetValue("GlobalPointMult", 1);
        SoundManager._instance.ScoreChime(amount);
        ChangeValue("Points", amount);
    }

    //
    // Mode Listeners Setup
    //

    string[] MEATPIE = new string[] { "MEAT-M", "MEAT-E", "MEAT-A", "MEAT-T", "PIE-P", "PIE-I", "PIE-E" };

    /// <summary>
    /// The four modes whose .INDICATOR values gate wizard mode; each indicator is 2 while its mode
    /// runs and 1 once it has expired.
    /// </summary>
    string[] MODES = new string[] { "MODE.MEATPIE", "MODE.MEATBALL_MULTIBALL", "MODE.SUPER_SOUP", "MODE.SALT" };

    /// <summary>
    /// Some keys carry more than one handler, and the handlers run in the order they are added
    /// here. For example, a left ramp count change checks super soup before salt.
    /// </summary>
    void SetupModeListeners() {
        AddListener("RAMP.LEFT.COUNT", OnRampCountChanged);
        AddListener("RAMP.LEFT.COUNT", OnLeftRampChanged);
        AddListener("RAMP.RIGHT.COUNT", OnRampCountChanged);
        AddListener("SCOOP.SINK", OnScoopSinkChanged);
        AddListener("LOOP.RIGHT.COUNT", OnRightLoopChanged);
        AddListener("SCOOP.OVEN", OnWizardProgress_OvenScoop);
        AddListener("SCOOP.OVEN", OnMeatballProgress_OvenScoop);
        AddListener("RAMP.RIGHT.COUNT", OnMeatballProgress_RightRamp);
        AddListener("SCOOP.CUTTING_BOARD", OnMeatballProgress_CuttingBoard);

        // All seven letter targets share one handler, and that handler checks all of them.
        foreach (var item in MEATPIE) {
            AddListener(item, OnMeatpieTrigger);
        }
        foreach (var mode in MODES) {
            AddListener(mode + ".INDICATOR", OnModeChanged);
        }
    }

    /// <summary>
    /// Creates an empty entry when needed so handlers can be attached before the value is ever set.
    /// From then on GetValue returns the stored 0 rather than the caller's default.
    /// </summary>
    void AddListener(string name, System.Action action) {
        if (!registry.ContainsKey(name))
            registry[name] = new RegistryItem();
        registry[name].listeners += action;
    }

    /// <summary>
    /// Unknown names are ignored, and removing a handler that is not attached leaves the list as it
    /// was.
    /// </summary>
    void RemoveListener(string name, System.Action action) {
        if (!registry.ContainsKey(name))
            return;
        registry[name].listeners -= action;
    }

    //
    // Mode Functionality
    //

    System.Action SetupTimer(float seconds, System.Action<float> updateAction, System.Action expireAction) {
        // Adds up unpaused frame time through OnUpdate and calls expireWrapper once the total
        // reaches seconds; any BallNum change calls it earlier. expireWrapper detaches from both
        // hooks before running expireAction, so neither hook calls it again. The returned delegate
        // lets a caller end the timer at once, and doing so still runs expireAction.
        float timer = 0;
        // Declared as null first so that updateWrapper can capture the variable before the expiry
        // lambda is assigned below.
        System.Action expireWrapper = null;
        System.Action<float> updateWrapper = (dt) => {
            timer += dt;
            if (updateAction != null) updateAction(dt);
            if (timer >= seconds) expireWrapper();
        };
        OnUpdate += updateWrapper;

        expireWrapper = () => {
            OnUpdate -= updateWrapper;
            RemoveListener("BallNum", expireWrapper);
            if (expireAction != null) expireAction();
        };
        // Linking the timer to BallNum ends it, and runs its action, whenever the ball number
        // changes.
        AddListener("BallNum", expireWrapper);
        return expireWrapper;
    }

    /// <summary>
    /// The lock sound plays even when the scoop is unknown or empty; a ball is destroyed and taken
    /// off BallsInPlay only when one is stored.
    /// </summary>
    void LockBall(string ScoopName) {
        SoundManager._instance.Play(SoundManager._instance.locked);
        if (!BallInScoop.ContainsKey(ScoopName)) {
            Debug.LogError("No scoop named: " + ScoopName);
            return;
        }
        if (BallInScoop[ScoopName] == null) {
            Debug.LogError("Scoop is empty: " + ScoopName);
            return;
        }
        Destroy(BallInScoop[ScoopName]);
        ChangeValue("BallsInPlay", -1);
    }

    /// <summary>
    /// Runs for MODE.SUPER_SOUP.TIME_LIMIT seconds, or 60 when that is unset. It clears both ramp
    /// counts, raises rampCountTarget by one (3 becomes 4 the first time) and adds 19 to
    /// POP.POINT_MULTIPLIER (1 becomes 20). Every 10 pop hits past the count at the start pays a
    /// 1,000,000 jackpot.
    /// </summary>
    void StartMode_SuperSoup() {
        if (GetValue("MODE.SUPER_SOUP") > 0) return;
        // announce
        if (GetValue("MODE.WIZARD.SILENCER") == 0) {
            SoundManager._instance.Play(SoundManager._instance.souper_pops);
        }
        Debug.Log("Starting SUPER SOUP mode");
        // put mode in effect
        SetValue("MODE.SUPER_SOUP", 1);
        SetValue("MODE.SUPER_SOUP.INDICATOR", 2);
        // The mode flag is already set at this point, so the ramp-count listeners that these
        // resets fire do not start the mode again.
        SetValue("RAMP.LEFT.COUNT", 0);
        SetValue("RAMP.RIGHT.COUNT", 0);
        ChangeValue("rampCountTarget", 1, 3);
        ChangeValue("POP.POINT_MULTIPLIER", 19, 1);
        // setup secondary rewards
        long initPophits = GetValue("POP.NUM_HITS", 0);

        // initPophits is captured by the lambda and moves up by 10 after each jackpot, so the next
        // jackpot needs ten more hits.
        System.Action popJackpot = () => {
            if (GetValue("POP.NUM_HITS") >= initPophits + 10) {
                Debug.Log("SUPER SOUP:  Jackpot!");
                AddPoints(1000000);
                initPophits += 10;
            }
        };
        AddListener("POP.NUM_HITS", popJackpot);
        // revert cleanly at the end
        System.Action expire = () => {
            SetValue("MODE.SUPER_SOUP", 0);
            SetValue("MODE.SUPER_SOUP.INDICATOR", 1);
            // The 19 is taken back only while the multiplier is at least 20, so this step cannot
            // take it below 1.
            if (GetValue("POP.POINT_MULTIPLIER") >= 20) {
                ChangeValue("POP.POINT_MULTIPLIER", -19);
            }
            RemoveListener("POP.NUM_HITS", popJackpot);
        };
        SetupTimer(GetValue("MODE.SUPER_SOUP.TIME_LIMIT", 60), null, expire);
    }

    /// <summary>
    /// Adds 1 to GlobalPointMult (1 becomes 2) and kicks a ball out of the sink after 2.5 s. When
    /// BallsInPlay falls to 1 or less, it takes the bonus back, resets the sink count and raises
    /// the sink target by one (3 becomes 4 the first time).
    /// </summary>
    void StartMode_SinkQuickball() {
        if (GetValue("MODE.SINK_QUICKBALL") > 0) return;

        Debug.Log("Starting SINK QUICKBALL mode");
        // put mode in effect
        SetValue("MODE.SINK_QUICKBALL", 1);
        // setup rewards
        SoundManager._instance.Play(SoundManager._instance.multiball);
        SetupTimer(2.5f, null, () => {
            GameObject.Find("SCOOP.SINK").GetComponent<Kickout>().SpawnBall(true);
        });
        ChangeValue("GlobalPointMult", 1L, 1L);
        // Declared as null first so the lambda can remove itself after it has fired once.
        System.Action ballListener = null;
        ballListener = () => {
            if (GetValue("BallsInPlay") <= 1L) {
                if (GetValue("GlobalPointMult") > 1L) {
                    ChangeValue("GlobalPointMult", -1, 2);
                }
                SetValue("MODE.SINK_QUICKBALL", 0);
                SetValue("SCOOP.SINK", 0);
                ChangeValue("MODE.SINK_QUICKBALL_TARGET", 1, 3L);
                RemoveListener("BallsInPlay", ballListener);
            }
        };
        AddListener("BallsInPlay", ballListener);
    }

    /// <summary>
    /// Adds two balls to BallsInPlay and spawns them from the oven after 2.5 s and 4 s, raises both
    /// ramp multipliers by 19 (1 becomes 20) and lights the ramp arrows. The mode ends when
    /// BallsInPlay falls to 1 or less, which undoes the multipliers and arrows and clears the oven
    /// count.
    /// </summary>
    void StartMode_MeatballMultiball() {
        if (GetValue("MODE.MEATBALL_MULTIBALL") > 0) return;
        Debug.Log("StartMode_MeatballMultiball");
        // announce
        if (GetValue("MODE.WIZARD.SILENCER") == 0) {
            SoundManager._instance.Play(SoundManager._instance.meatball_multiball);
        }
        // turn on mode & add balls
        SetValue("MODE.MEATBALL_MULTIBALL", 1);
        // Clears the progress, the lock lamp and the lock count that led here, so the next
        // multiball must be earned again from scratch.
        SetValue("MEATBALL_PROGRESS", 0);
        SetValue("LOCK", 0);
        SetValue("MEATBALL.LOCKED", 0);
        ChangeValue("BallsInPlay", 2);

        // Add a couple balls
        SetupTimer(2.5f, null, () => {
            GameObject.Find("SCOOP.OVEN").GetComponent<Kickout>().SpawnBall(false);
        });
        SetupTimer(4f, null, () => {
            GameObject.Find("SCOOP.OVEN").GetComponent<Kickout>().SpawnBall(false);
        });

        // add multiplier for multiply ramps
        ChangeValue("MULT.RAMP.LEFT", 19L, 1L);
        ChangeValue("MULT.RAMP.RIGHT", 19L, 1L);
        // setup indicator(s)
        ChangeValue("Arrow-Left-Ramp", 2);
        ChangeValue("Arrow-Right-Ramp", 2);
        SetValue("MODE.MEATBALL_MULTIBALL.INDICATOR", 2);

        // expire after 2 balls
        System.Action ballListener = null;
        ballListener = () => {
            if (GetValue("BallsInPlay") <= 1L) {
                SetValue("MODE.MEATBALL_MULTIBALL", 0);
                SetValue("MODE.MEATBALL_MULTIBALL.INDICATOR", 1);
                // The 19 is removed only while at least 20 remains, which keeps the multiplier at
                // 1 or higher.
                if (GetValue("MULT.RAMP.LEFT") >= 20L) {
                    ChangeValue("MULT.RAMP.LEFT", -19L, 20L);
                }
                if (GetValue("MULT.RAMP.RIGHT") >= 20L) {
                    ChangeValue("MULT.RAMP.RIGHT", -19L, 20L);
                }
                SetValue("SCOOP.OVEN", 0);
                RemoveListener("BallsInPlay", ballListener);
                SetValue("Arrow-Left-Ramp", 0);
                SetValue("Arrow-Right-Ramp", 0);
            }
        };
        AddListener("BallsInPlay", ballListener);
    }


    /// <summary>
    /// Closes any open left-ramp window, then raises SALT.MULT by 249 (1 becomes 250) for
    /// MODE.SALT.TIME_LIMIT seconds, or 30 when that is unset.
    /// </summary>
    void StartMode_Salt() {
        if (GetValue("MODE.SALT") > 0) return;

        Debug.Log("StartMode_Salt");

        // put mode in effect
        SetValue("MODE.SALT", 1);
        // announce
        if (GetValue("MODE.WIZARD.SILENCER") == 0) {
            SoundManager._instance.Play(SoundManager._instance.salty);
        }
        // Running the window's expiry clears MODE.SALT.LEFT_RAMP_ACTIVE and the left ramp arrow,
        // and detaches that timer.
        if (saltRampTimerExpirer != null)
            saltRampTimerExpirer();

        ChangeValue("SALT.MULT", 249, 1L);
        SetValue("MODE.SALT.INDICATOR", 2);
        // expire after XX seconds
        System.Action expire = () => {
            SetValue("MODE.SALT", 0);
            if (GetValue("SALT.MULT") >= 250L) {
                ChangeValue("SALT.MULT", -249, 250L);
            }
            SetValue("MODE.SALT.INDICATOR", 1);
        };
        SetupTimer(GetValue("MODE.SALT.TIME_LIMIT", 30), null, expire);
    }

    /// <summary>
    /// Lights the three scoop arrows and adds 24 to each scoop multiplier (1 becomes 25) for
    /// MODE.MEATPIE.TIME_LIMIT seconds, or 30 when that is unset. On expiry it also clears all
    /// seven letter targets, so the mode must be earned again.
    /// </summary>
    void StartMode_Meatpie() {
        if (GetValue("MODE.MEATPIE") > 0) return;

        // announce
        if (GetValue("MODE.WIZARD.SILENCER") == 0) {
            SoundManager._instance.Play(SoundManager._instance.meatpie_ready);
        }
        // put mode in effect
        SetValue("MODE.MEATPIE", 1);
        SetValue("MODE.MEATPIE.INDICATOR", 2);
        SetValue("Arrow-Oven", 2);
        SetValue("Arrow-Sink", 2);
        SetValue("Arrow-Cutting-Board", 2);
        ChangeValue("MULT.SCOOP.OVEN", 24, 1L);
        ChangeValue("MULT.SCOOP.SINK", 24, 1L);
        ChangeValue("MULT.SCOOP.CUTTING_BOARD", 24, 1L);
        // expire after XX seconds
        System.Action expire = () => {
            SetValue("MODE.MEATPIE", 0);
            SetValue("MODE.MEATPIE.INDICATOR", 1);
            SetValue("Arrow-Oven", 0);
            SetValue("Arrow-Sink", 0);
            SetValue("Arrow-Cutting-Board", 0);
            if (GetValue("MULT.SCOOP.OVEN") >= 25L) {
                ChangeValue("MULT.SCOOP.OVEN", -24, 25L);
            }
            if (GetValue("MULT.SCOOP.SINK") >= 25L) {
                ChangeValue("MULT.SCOOP.SINK", -24, 25L);
            }
            if (GetValue("MULT.SCOOP.CUTTING_BOARD") >= 25L) {
                ChangeValue("MULT.SCOOP.CUTTING_BOARD", -24, 25L);
            }
            foreach (var item in MEATPIE) {
                SetValue(item, 0);
            }
        };
        SetupTimer(GetValue("MODE.MEATPIE.TIME_LIMIT", 30), null, expire);
    }

    /// <summary>
    /// Raises GlobalPointMult by 9 (1 becomes 10), adds one ball and spawns it from the oven after
    /// 7.5 s. When BallsInPlay falls to 1 or less, it takes the 9 back and sets every mode
    /// indicator to 0. OnModeChanged then cannot re-arm wizard mode until each indicator is back at
    /// 1.
    /// </summary>
    void StartMode_Wizard() {
        Debug.Log("StartMode_Wizard");

        if (GetValue("MODE.WIZARD") > 0) return;
        // announce
        SoundManager._instance.Play(SoundManager._instance.wizard_mode);
        // put mode in effect
        SetValue("MODE.WIZARD", 1);
        // start all 4
        SetValue("MODE.WIZARD.SILENCER", 1);
        // The silencer is on while these run, so each sub-mode skips its own announcement; a
        // sub-mode that is already running returns early and keeps its existing timer.
        StartMode_MeatballMultiball();
        StartMode_Salt();
        StartMode_SuperSoup();
        StartMode_Meatpie();
        SetValue("MODE.WIZARD.SILENCER", 0);
        SetValue("MODE.WIZARD.INDICATOR", 2);
        ChangeValue("GlobalPointMult", 9L, 1L);
        ChangeValue("BallsInPlay", 1L);

        // add a ball
        SetupTimer(7.5f, null, () => {
            GameObject.Find("SCOOP.OVEN").GetComponent<Kickout>().SpawnBall(false);
        });

        // expire after losing a ball
        System.Action expireAction = null;
        expireAction = () => {
            if (GetValue("BallsInPlay") <= 1L) {
                SetValue("MODE.WIZARD", 0);
                ChangeValue("GlobalPointMult", -9L, 10L);
                SetValue("MODE.WIZARD.INDICATOR", 0);
                foreach (var mode in MODES) {
                    SetValue(mode + ".INDICATOR", 0);
                }
                RemoveListener("BallsInPlay", expireAction);
            }
        };
        AddListener("BallsInPlay", expireAction);
    }

    /// <summary>
    /// Both ramps must reach rampCountTarget (3 when unset) while super soup is off. Example: with
    /// left at 3 and right at 2 nothing happens; the next right ramp makes the counts 3 and 3 and
    /// starts the mode.
    /// </summary>
    void OnRampCountChanged() {
        Debug.Log("OnRampCountChanged");
        long TargetCount = GetValue("rampCountTarget", 3);
        if (GetValue("RAMP.LEFT.COUNT", 0) >= TargetCount &&
            GetValue("RAMP.RIGHT.COUNT", 0) >= TargetCount &&
            GetValue("MODE.SUPER_SOUP", 0) == 0) {
            //Both ramps have been hit the required number of times.  start Soup Mode.
            StartMode_SuperSoup();
        }
    }

    /// <summary>
    /// With a target of 3, the second sink hit locks the ball, sets CLOGGED and spawns a
    /// replacement after 1 s, and the third hit starts sink quickball. The first hit does nothing.
    /// </summary>
    void OnScoopSinkChanged() {
        Debug.Log("OnScoopSinkChanged");
        long TargetHits = GetValue("MODE.SINK_QUICKBALL_TARGET", 3);
        if (GetValue("SCOOP.SINK", 0) >= TargetHits) {
            //Sink "Mode" has been completed.  Start Mode, reset counters
            SetValue("CLOGGED", 0);
            StartMode_SinkQuickball();
        } else if (GetValue("SCOOP.SINK", 0) == TargetHits - 1) {
            LockBall("SCOOP.SINK");
            SetValue("CLOGGED", 2);
            SetupTimer(1, null, () => {
                FindObjectOfType<BallSpawner>().SpawnBall(true);
            });
        }
    }


    /// <summary>
    /// Cancel handles for the current 30 s arrow windows; calling one runs its expiry, which turns
    /// that arrow off, and detaches its timer.
    /// </summary>
    System.Action expireMB_Ramp = null;
    System.Action expireMB_CuttingBoard = null;

    /// <summary>
    /// The right ramp and the cutting board each light the other's arrow for 30 s. Hitting a shot
    /// while its own arrow is lit adds one to MEATBALL_PROGRESS and lights LOCK once progress
    /// reaches 3. Example: the cutting board lights the right ramp arrow; a right ramp shot then
    /// clears that arrow for progress 1 and lights the cutting board arrow.
    /// </summary>
    void OnMeatballProgress_RightRamp() {
        if (GetValue("MODE.MEATBALL_MULTIBALL") > 0) return;

        // Restarting the window first runs the old timer's expiry, which turns the arrow off, and
        // the arrow is relit just below.
        if (expireMB_CuttingBoard != null)
            expireMB_CuttingBoard();

        SetValue("Arrow-Cutting-Board", 2);
        expireMB_CuttingBoard = SetupTimer(30, null, () => {
            SetValue("Arrow-Cutting-Board", 0);
        });
        if (GetValue("Arrow-Right-Ramp") > 0) {
            SetValue("Arrow-Right-Ramp", 0);
            ChangeValue("MEATBALL_PROGRESS", 1);
            if (GetValue("MEATBALL_PROGRESS") >= 3) {
                SetValue("LOCK", 2);
            }
        }
    }

    void OnMeatballProgress_CuttingBoard() {
        if (GetValue("MODE.MEATBALL_MULTIBALL") > 0) return;

        if (expireMB_Ramp != null)
            expireMB_Ramp();

        SetValue("Arrow-Right-Ramp", 2);
        expireMB_Ramp = SetupTimer(30, null, () => {
            SetValue("Arrow-Right-Ramp", 0);
        });
        if (GetValue("Arrow-Cutting-Board") > 0) {
            SetValue("Arrow-Cutting-Board", 0);
            ChangeValue("MEATBALL_PROGRESS", 1);
            if (GetValue("MEATBALL_PROGRESS") >= 3) {
                SetValue("LOCK", 2);
            }
        }
    }

    /// <summary>
    /// Counts only while LOCK is lit. Locks 1 and 2 hold the ball and spawn a replacement after 1
    /// s, and the third lock starts meatball multiball instead.
    /// </summary>
    void OnMeatballProgress_OvenScoop() {
        if (GetValue("LOCK") > 0) {
            ChangeValue("MEATBALL.LOCKED", 1);
            if (GetValue("MEATBALL.LOCKED") >= 3) {
                StartMode_MeatballMultiball();
            } else {
                LockBall("SCOOP.OVEN");
                SetupTimer(1, null, () => {
                    FindObjectOfType<BallSpawner>().SpawnBall(true);
                });
            }
        }
    }


    /// <summary>
    /// Opens a 30 s window that lights the left ramp arrow; a left ramp shot during the window
    /// starts salt. A repeated loop shot closes the old window and opens a fresh one, and loop
    /// shots are ignored while salt is running.
    /// </summary>
    void OnRightLoopChanged() {
        Debug.Log("OnRightLoopChanged");
        if (GetValue("MODE.SALT") > 0) {
            return;
        }
        if (GetValue("MODE.SALT.LEFT_RAMP_ACTIVE") > 0) {
            saltRampTimerExpirer();
        }
        SetValue("MODE.SALT.LEFT_RAMP_ACTIVE", 1);
        SetValue("Arrow-Left-Ramp", 2);
        System.Action expire = null;
        expire = () => {
            SetValue("MODE.SALT.LEFT_RAMP_ACTIVE", 0);
            SetValue("Arrow-Left-Ramp", 0);
        };

        saltRampTimerExpirer = SetupTimer(30, null, expire);
    }
    /// <summary>
    /// Cancel handle for the current salt window; StartMode_Salt calls it to close the window.
    /// </summary>
    System.Action saltRampTimerExpirer = null;

    void OnLeftRampChanged() {
        Debug.Log("OnLeftRampChanged");
        if (GetValue("MODE.SALT.LEFT_RAMP_ACTIVE") > 0) {
            StartMode_Salt();
        }
    }

    /// <summary>
    /// Runs on any letter change and starts meatpie only when every one of the seven letters reads
    /// above 0.
    /// </summary>
    void OnMeatpieTrigger() {
        //- if all 7 targets are active, start mode
        foreach (var item in MEATPIE) {
            if (GetValue(item) <= 0)
                return;
        }
        StartMode_Meatpie();
    }

    /// <summary>
    /// Runs on each mode indicator change. Once all four read 1, meaning each has finished and none
    /// is running, it arms wizard mode by setting its indicator to 1 and lighting the oven arrow.
    /// </summary>
    void OnModeChanged() {
        if (GetValue("MODE.WIZARD") > 0) return;
        foreach (var item in MODES) {
            var key = item + ".INDICATOR";
            if (GetValue(key) != 1) {
                Debug.Log(key + " isn't ready for wizard mode. " + GetValue(key));
                return;
            }
        }
        SetValue("MODE.WIZARD.INDICATOR", 1);
        SetValue("Arrow-Oven", 2);
    }

    /// <summary>
    /// An oven scoop starts wizard mode when it is armed (indicator not 0) and not already running;
    /// this handler runs before the meatball lock handler on the same scoop.
    /// </summary>
    void OnWizardProgress_OvenScoop() {
        if (GetValue("MODE.WIZARD") > 0
            || GetValue("MODE.WIZARD.INDICATOR") == 0) {
            return;
        }
        StartMode_Wizard();
    }





}
