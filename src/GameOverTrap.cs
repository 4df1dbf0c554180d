using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class GameOverTrap : MonoBehaviour
{

    public GameObject fly;
    public TiltInput fly1, fly2;
    public GameObject blast, fire;

    void OnTriggerEnter(Collider col)
    {

        if (col.CompareTag("Player"))
        {

            if (this.gameObject.CompareTag("Flystart"))
            {

                fly.SetActive(true);
                fly1.enabled = true;
                fly2.enabled = true;
                Destroy(fly, 2f);
                PlaneController.instance.allowFlying = true;
            }
            else if (this.gameObject.CompareTag("Complete"))
            {

                // A level already won is not won again. Objectives is zeroed before OnLevelCheck
                // so the check reads the cleared value.
                if (FindObjectOfType<LevelManager>().Objectives <= 0) return;
                FindObjectOfType<LevelManager>().Objectives = 0;
                FindObjectOfType<LevelManager>().OnLevelCheck();
            }
            else
            {
                // Skips the level check if the game is already lost or won.
                if (GameManager.Instance.GameStatus != "Loose" && FindObjectOfType<LevelManager>().Objectives > 0)
                {

                    GameManager.Instance.GameStatus = "Loose";
                    FindObjectOfType<LevelManager>().OnLevelCheck();
                }
            }
        }
    }
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            // Effects spawn only when both prefabs are assigned.
            if (blast != null && fire != null)
            {
                Instantiate(blast, col.contacts[0].point, Quaternion.identity);
                Instantiate(fire, col.contacts[0].point, Quaternion.identity);
            }
            // Requires a scene object named "BlastSFX" with an AudioSource.
            GameObject.Find("BlastSFX").GetComponent<AudioSource>().Play();

            // The "Loose" check makes OnLevelCheck run once per loss, even when a trigger and a
            // collision both hit the player; a won level is not lost afterwards.
            if (GameManager.Instance.GameStatus != "Loose" && FindObjectOfType<LevelManager>().Objectives > 0)
            {

                GameManager.Instance.GameStatus = "Loose";
                FindObjectOfType<LevelManager>().OnLevelCheck();
            }
        }
    }
}
