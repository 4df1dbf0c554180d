/*
 * Level picker: when Locked is set it disables buttons beyond the saved progress, and on a pick it
 * stores the level in GameManager, waits one second, then loads the "BusSelection" scene
 * asynchronously while the fill bar tracks progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour {
    public GameObject Load_Screen;
    public bool Locked = false;
    AsyncOperation async;
    public Slider FillBar;

    [Header ("Level Buttons")]

    public List<Button> LevelButtons = new List<Button>();
    
    private void Start () {
        FillBar.value = 0;
        LevelStatus();

		if(Preferences.Instance.RemoveAds==0)
		{
            	ConsoliAds.Instance.ShowInterstitial(1);
				ConsoliAds.Instance.LogScreen("LevelSelection");
		}
    }

    void Update () {
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKey (KeyCode.Escape)) {
                Application.LoadLevel(1);
            }
        }

		
		if(async!=null)
        {
		    FillBar.value = async.progress;
		    if (async.progress >= 0.9f)
			    FillBar.value = 1;
        }
    }

    void LevelStatus () {
        for (int i = 0; i < LevelButtons.Count; i++) {
            // With Preferences.Level at 3, buttons at index 3 and above become non-interactive;
            // with Locked false all stay usable.
            if (i >= Preferences.Instance.Level && Locked) {
                LevelButtons[i].interactable = false;
            }
        }
    }

    public void PlayLevel (int level) 
    {
        GameManager.Instance.CurrentLevel = level;
        // The flag of 1 tells LevelManager.Awake to keep this level rather than its StartLevel.
        GameManager.Instance.SessionStatus = 1;
        Load_Screen.SetActive (true);
		StartCoroutine(AdWait());

    }

    IEnumerator AdWait()
    {
        yield return new WaitForSeconds(1);
        // Update reads async from here on to drive the fill bar.
        async = Application.LoadLevelAsync("BusSelection");
    }

    public void BackBtn()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex-1);
    }

    public void GameQuit()
    {
        Application.Quit();
    }
}
