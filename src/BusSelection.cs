/*
 * Lets the player cycle through a row of vehicles, shows each one's lock state, price and spec
 * panel, buys locked ones with coins, and loads the gameplay scene for owned ones. Ownership is
 * kept in PlayerPrefs under "Vehicle" plus the 1-based vehicleNumber, where 1 means owned. LeftFun
 * and RightFun move the index, then SetLock and SetSpecs refresh the UI and
 * GameManager.CurrentPlayer is updated. Update eases the main camera toward the selected vehicle
 * and mirrors the async load progress on the fill bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Vehicle picker. activeObjectIdx is 0-based and vehicleNumber is the same choice plus 1.
/// </summary>
public class BusSelection : MonoBehaviour
{

	/// <summary>
	/// buses, specs and prices are parallel arrays: the vehicle at activeObjectIdx uses specs and
	/// prices at vehicleNumber - 1, the same slot.
	/// </summary>
	public GameObject[] buses;
    public GameObject[] specs;
	public int[] prices;

	public GameObject lockImage;
	public GameObject buyButton;
	public GameObject playBtn;

	public Text totalEarning;
	public Text price;
	public GameObject dialog;

	public GameObject loadingScreen;



	/// <summary>
	/// Static so that LevelManager.SpawnPlayer can still read the choice after the gameplay scene
	/// has loaded.
	/// </summary>
	public static int vehicleNumber = 0;
	public int activeObjectIdx = 0;
	public Vector3 cameraOffset;

	public GameObject leftButton;
	public GameObject RightButton;

	/// <summary>
	/// Set by LevelStart; while it is null, Update leaves the fill bar alone.
	/// </summary>
	AsyncOperation async;

	public Slider FillBar;

	void Update()
	{
        if(async!=null)
        {
		FillBar.value = async.progress;
		// Unity reports 0.9 once loading is done and only activation remains, so the bar is
		// snapped to full at that point.
		if (async.progress >= 0.9f)
			FillBar.value = 1;
        }
		totalEarning.text = string.Empty + Preferences.Instance.Coins.ToString();

		// Each frame the camera covers deltaTime*5 of the remaining gap to a point 15 units behind
		// the vehicle along the camera's forward axis, plus cameraOffset; at 60 fps that is about
		// 8% per frame, so it glides after a switch.
		Camera.main.transform.position=Vector3.Lerp(Camera.main.transform.position,buses[activeObjectIdx].transform.position +
                                           -Camera.main.transform.forward * 15f + cameraOffset,Time.deltaTime*5);
	}

	void OnEnable()
	{
		vehicleNumber = 1;
		GameManager.Instance.CurrentPlayer = activeObjectIdx;
		// Marks the first vehicle as owned on every enable, so it never needs buying.
		PlayerPrefs.SetInt("Vehicle1", 1);
		
		SetLock();
	}

    void Start()
    {
		if(Preferences.Instance.RemoveAds==0)
		{
            	ConsoliAds.Instance.ShowInterstitial(2);
				ConsoliAds.Instance.LogScreen("BusSelection");
		}
    print(activeObjectIdx);
    }

	void SetLock()
	{
		// A key that was never saved reads 0, so unbought vehicles take the locked branch.
		if (PlayerPrefs.GetInt("Vehicle" + vehicleNumber) == 1)
		{
			lockImage.SetActive(false);
			playBtn.SetActive(true);
			buyButton.SetActive(false);
			price.text = "Owned";
		}
		else if (PlayerPrefs.GetInt("Vehicle" + vehicleNumber) == 0)
		{
			// For vehicleNumber 3 this shows prices[2].
			price.text = string.Empty + prices[vehicleNumber - 1].ToString();
			lockImage.SetActive(true);
			buyButton.SetActive(true);
			playBtn.SetActive(false);
		}
	}

	void SetSpecs(){
		for (int i = 0; i < buses.Length; i++)
		{
			specs[i].SetActive(false);
		}
		specs[vehicleNumber - 1].SetActive(true);
	}

    public void BackButton()
    {
        loadingScreen.SetActive(true);
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex-1);
    }

	public void BuyButton()
	{
		// Buys only when coins cover the price and the vehicle is still unowned; an owned vehicle
		// also falls to the dialog. Example: 1200 coins and a price of 1000 leave 200, save the
		// key as 1, and SetLock then shows "Owned".
		if (Preferences.Instance.Coins >= prices[vehicleNumber - 1]&& PlayerPrefs.GetInt("Vehicle" + vehicleNumber)==0)
		{
			buyButton.SetActive(false);
			Preferences.Instance.Coins -= prices[vehicleNumber - 1];
			PlayerPrefs.SetInt("Vehicle" + vehicleNumber, 1);
			SetLock();
		}
		else 
		{
			dialog.SetActive(true);
			Debug.Log("YOU DON'T HAVE ENOUGH  CASH");
		}
	}

	public void SelectVehicle()
	{
		if (PlayerPrefs.GetInt("Vehicle" + vehicleNumber) == 1)
		{
            loadingScreen.SetActive(true);
			ConsoliAds.Instance.HideBanner();
            StartCoroutine(LevelStart());
		}
		else
		{
			Debug.Log("Please buy the Bus first");
		}
	}

	IEnumerator LevelStart()
	{
		// Build index 4 loads in the background; Update reads async to fill the bar.
		async = Application.LoadLevelAsync(4);
		yield return async;
	}

	public void LeftFun()
	{
        activeObjectIdx--;
		// Wraps around: with 3 buses, moving left from 0 gives 2 and vehicleNumber 3.
		if (activeObjectIdx == -1)
			activeObjectIdx = buses.Length - 1;

			print(activeObjectIdx);
		vehicleNumber = activeObjectIdx + 1;
		SetLock();
		SetSpecs();
		GameManager.Instance.CurrentPlayer = activeObjectIdx;
		print("CurrentPlayer: "+GameManager.Instance.CurrentPlayer);
	}

	public void RightFun()
	{
		activeObjectIdx++;
		if (activeObjectIdx == buses.Length)
			activeObjectIdx = 0;
		print(activeObjectIdx);

		vehicleNumber = activeObjectIdx + 1;
		SetLock();
		SetSpecs();
		GameManager.Instance.CurrentPlayer = activeObjectIdx;
		print("CurrentPlayer: "+GameManager.Instance.CurrentPlayer);
	}
}
