/*
 * Runs one gameplay level: it turns on the vehicle chosen earlier, places it at the level's spawn
 * point, activates that level's objects and shows its instruction with time frozen until
 * HideInstruction. Current is 1-based, so every lookup uses Levels[Current - 1]. Timed levels tick
 * GameTimer once a second; OnLevelCheck, reached from the timer or from outside, stops sounds and
 * starts OnLevelStatus, which after two seconds shows the result panel, advances saved progress,
 * reports the score and freezes time. GameManager.GameStatus set to "Loose" is the failure flag
 * that the timer and the result steps share.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.Advertisements;
using System.Collections;

public class LevelManager : MonoBehaviour {

    [Header ("Main Player", order = 1)]
    public GameObject PlayerMain;

    public bl_MiniMap miniMap;
    public CameraControllerNew cameraController;

    [Header ("Game Dialogues")]
    public Game_Dialogues Game_Elements;

    [Header ("SFX Objects")]
    public SFX_Objects SFX_Elements;

    [Header ("Game Levels")]
    public Level_Data[] Levels;

    int Current;
    bool isTimerEnabled;

    GameObject player;
    public float LevelTime;
    public int Objectives;

    [Header ("Debug Values")] [Range (1, 10)]
    public int StartLevel = 1;

    public GameObject[] playerPlanes;

    public bool usingBusSelection;

    public Text coins;

    AudioSource[] allAudioSource;
    private void Awake () {
        // CurrentPlayer is the index BusSelection stored; camera and minimap follow the vehicle it
        // selects.
        GameObject player=playerPlanes[GameManager.Instance.CurrentPlayer];
        player.SetActive(true);
		cameraController.target = player.transform;
		miniMap.m_Target = player;

        // Unless LevelSelect.PlayLevel or NextLevel set the session flag to 1, the scene plays
        // StartLevel instead of the stored level.
        if (GameManager.Instance.SessionStatus != 1) {
            GameManager.Instance.CurrentLevel = StartLevel;
        }

        Current = GameManager.Instance.CurrentLevel;
    }

    private void Start () {
        // Clears the status so the timer and OnLevelCheck start from neither a loss nor a win.
        GameManager.Instance.GameStatus = null;

        if (Levels[Current - 1].isTimeBased) {
            isTimerEnabled = true;
            Game_Elements.Timer.SetActive (true);
        } else {
            isTimerEnabled = false;
            Game_Elements.Timer.SetActive (false);
        }

        // InvokeRepeating uses scaled time, so later ticks wait while ShowInstruction holds
        // timeScale at 0.
        SpawnPlayer ();
        ActivateLevel ();

        ShowInstruction ();

        if (isTimerEnabled) {
            InvokeRepeating ("GameTimer", 0.0f, 1.0f);
        }
        ConsoliAds.Instance.HideBanner();
	    ConsoliAds.Instance.HideNativeAd();

        ConsoliAds.Instance.LogScreen("Current Level"+Current);
    }

    void Update () {
        // GetKey stays true while the back key is held, so the exit dialog is reopened every frame
        // of the press.
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKey (KeyCode.Escape)) {
                Game_Elements.GameExit.SetActive (true);
            }
        }
    }

    /// <summary>
    /// Both branches move PlayerMain to the spawn point; only the bus-selection branch also turns
    /// on the chosen vehicle child.
    /// </summary>
    void SpawnPlayer () {

        if(usingBusSelection)
        {
            // vehicleNumber is 1-based, so vehicle 1 turns on child 0 of PlayerMain.
            PlayerMain.transform.GetChild(BusSelection.vehicleNumber-1).gameObject.SetActive(true);
            PlayerMain.transform.position = Levels[Current - 1].SpawnPoint.position;
            PlayerMain.transform.rotation = Levels[Current - 1].SpawnPoint.rotation;
        }

        else
        {
            PlayerMain.transform.position = Levels[Current - 1].SpawnPoint.position;
            PlayerMain.transform.rotation = Levels[Current - 1].SpawnPoint.rotation;
        }
    }

    void ActivateLevel () {

        Levels[Current - 1].LevelObject.SetActive (true);
        // Copies the level's objective count and time limit into the fields GameTimer and
        // OnLevelCheck read.
        Objectives = Levels[Current - 1].Objective;
        LevelTime = Levels[Current - 1].LevelTime;
    }

    public void ShowInstruction () {
        AudioListener.pause = true;
        Game_Elements.InstructionText.text = Levels[Current - 1].Instruction;
        Game_Elements.Instruction_Panel.SetActive (true);
        Time.timeScale = 0.0f;
    }

    public void HideInstruction () {
        AudioListener.pause = false;
        Time.timeScale = 1.0f;
        Game_Elements.Instruction_Panel.SetActive (false);
    }

    void GameTimer () {
        // The countdown halts once the level is lost or all objectives are done.
        if (LevelTime >= 0 && GameManager.Instance.GameStatus != "Loose" && Objectives > 0) {
            LevelTime--;
        }

        // Example: LevelTime 75 displays as 01:15.
        int minutes = (int)LevelTime / 60;
        int seconds = (int)LevelTime % 60;
        Game_Elements.Timer_txt.text = string.Format ("{0:00}:{1:00}", minutes, seconds);

        // From 15 down to 1 seconds the text turns red and the countdown sound plays. Example: at
        // 1 second the tick drops it to 0, status becomes "Loose" and OnLevelCheck runs; later
        // ticks skip because the status is already "Loose".
        if (LevelTime <= 15.0f && LevelTime > 0) {
            Game_Elements.Timer_txt.color = Color.red;
            SFX_Elements.CoundDownSFX.SetActive (true);
        } else if (LevelTime == 0 && GameManager.Instance.GameStatus != "Loose" && Objectives > 0) {
            GameManager.Instance.GameStatus = "Loose";
            SFX_Elements.CoundDownSFX.SetActive (false);
            OnLevelCheck ();
        }
    }

    public void OnLevelCheck () {

        // Win is tested first, so zero objectives counts as a win even when status is "Loose".
        // Random.Range with ints excludes the top, so the reward is 200 to 499; coins are added at
        // once and the message follows two seconds later.
        if (Objectives <= 0) {
            SFX_Elements.Background_SFX.SetActive (false);
            // StopAllSounds turns FXAudioSource back on, so the result sound can still play.
            StopAllSounds ();
            SFX_Elements.FXAudioSource.PlayOneShot(SFX_Elements.LevelCompleteSFX);
            StartCoroutine (OnLevelStatus ());

            int coin=Random.Range(200,500);
            Preferences.Instance.Coins += coin;
            StartCoroutine(Delay(coin.ToString()));
        }
        else if (GameManager.Instance.GameStatus == "Loose") {
            SFX_Elements.Background_SFX.SetActive (false);
            StopAllSounds ();
            SFX_Elements.FXAudioSource.PlayOneShot(SFX_Elements.LevelFailedSFX);
            StartCoroutine (OnLevelStatus ());
        }
    }

    IEnumerator Delay(string s){
        yield return new WaitForSeconds(2);
        coins.text="YOU HAVE EARNED "+s+" COINS";
        coins.gameObject.SetActive(true);
    }

    IEnumerator OnLevelStatus () {

        yield return new WaitForSeconds (2);
        // Cancels the repeating GameTimer before the panel appears.
        CancelInvoke ();
        SFX_Elements.CoundDownSFX.SetActive (false);

        if (GameManager.Instance.GameStatus == "Loose") {
            Game_Elements.LevelFailed.SetActive (true);
            ShowAds(3);
        } else 
        {
            UpdateLevel ();
            OnAddScoreToLeaderBorad();

            // Finishing the last level shows the final panel instead of the normal one.
            if (Current == Levels.Length)
                Game_Elements.FinalComplete.SetActive(true);
            else
                Game_Elements.LevelComplete.SetActive(true);

            ShowAds(4);

        }

        Time.timeScale = 0;
    }

    void UpdateLevel () {

        // Progress advances only when the highest unlocked level is beaten and it is not the last.
        // Example: Level 3 of 10 unlocked, finishing level 3 saves 4; replaying level 2 saves
        // nothing.
        if (Current == Preferences.Instance.Level && Current < Levels.Length) {
            Preferences.Instance.Level++;
        }
    }

    void ShowAds(int sequence) {
        // Interstitials show only until remove-ads is bought; the argument is passed through as
        // the interstitial sequence.
        if (Preferences.Instance.RemoveAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(sequence);
        }
    }

    public void PauseGame()
    {
        ShowAds(2);
        Time.timeScale = 0;
        AudioListener.pause = true;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

    public void RetryLevel()
    {
        {
                Game_Elements.LoadingScreen.SetActive(true);
                // Reloads this scene; whichever level was played returns only if the session flag
                // is still 1.
                Application.LoadLevel(Application.loadedLevel);
            
        }
    }

    public void NextLevel () {

        // Sets the session flag so Awake keeps the incremented level; on the last level nothing
        // happens.
        if (Current != Levels.Length) {
                GameManager.Instance.CurrentLevel++;
                GameManager.Instance.SessionStatus = 1;
                Game_Elements.LoadingScreen.SetActive(true);
                Application.LoadLevel(Application.loadedLevel);        
        }
    }

    public void MainMenu () {

                 Game_Elements.LoadingScreen.SetActive(true);
                 Application.LoadLevel(1);
    }

    void StopAllSounds () {
        // Collects every AudioSource in the scene at the moment of the call.
        allAudioSource = FindObjectsOfType<AudioSource>();
        for (int i = 0; i < allAudioSource.Length; i++) {
            allAudioSource[i].enabled = false;
        }
        SFX_Elements.FXAudioSource.enabled = true;
    }

    public void OnShowLeaderBoard () {
        // The cast assumes Play Games is the active social platform, as MainMenu activates it.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            ((PlayGamesPlatform) Social.Active).ShowLeaderboardUI (GameManager.Instance.leaderBoardID);
        }
    }

    public void OnAddScoreToLeaderBorad () {
        // Reports Preferences.Score only when online and signed in; a successful upload opens the
        // confirmation dialog.
        if (Application.internetReachability != NetworkReachability.NotReachable && Social.localUser.authenticated) {

            Social.ReportScore (Preferences.Instance.Score, GameManager.Instance.leaderBoardID, (bool success) => {
                if (success) {
                    Game_Elements.ScoreUploadDilod.SetActive (true);
                } else {
                    Debug.Log ("Update Score Fail");
                }
            });
        }
    }
}
