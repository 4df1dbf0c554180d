/*
 * Start menu: it caps the frame rate at 60, activates Play Games, undoes any frozen time or paused
 * audio left by a level, and shows the banner and an interstitial unless remove-ads was bought.
 * Its buttons load scene 2, quit, open a link from the ad service, show the leaderboard, or hand
 * purchases to PurchaseController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainMenu: MonoBehaviour {

	[Header ("UI Panels")]
	public GameObject RateUs;
	public GameObject ExitDialog;


	bool ifScene = false;
    string sceneName = "BusSelection";
	void Start () {
		Application.targetFrameRate = 60;
		GooglePlayGames.PlayGamesPlatform.Activate();

		// LevelManager leaves timeScale at 0 and can leave audio paused, so both are reset here.
		Time.timeScale = 1;
        AudioListener.pause = false;
        ConsoliAds.Instance.HideBanner();
        // Ads start hidden and are switched back on only while remove-ads is not owned.
        ConsoliAds.Instance.hideAds = true;

		if(Preferences.Instance.RemoveAds==0)
		{
			ConsoliAds.Instance.hideAds = false;
            ConsoliAds.Instance.ShowBanner(0);
            ConsoliAds.Instance.ShowInterstitial(0);
			ConsoliAds.Instance.LogScreen("MainMenu");
		}
	}

    void Update(){
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Escape)) {
				ExitDialog.SetActive (true);
	
			}
		}
	}

		public void PlayBtn()
		{
			SceneManager.LoadScene(2);
		}

		public void Exit(){
			Application.Quit();
		}

		public void MoreFunBtn()
		{
			Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
		}

		public void RemoveAdsUp()
	{
            	// The result arrives through PurchaseController's purchase event, which treats
            	// PurchaseId[0] as remove-ads.
            	PurchaseController.Instance.BuyProduct(0);
	        ConsoliAds.Instance.LogEvent("ButtonClick", "MainMenu", "RemoveAdsBtn",0);
	}

	public void RestorePurchases()
	{
		PurchaseController.Instance.RestoreProduct();
	}

    public void OnShowLeaderBoard()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GameManager.Instance.leaderBoardID);
        }
    }
}
