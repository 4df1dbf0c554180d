/*
 * Serializable data holders for LevelManager's fields: one level's settings, the gameplay dialogs
 * and their texts, and the sound objects and clips. They carry no behaviour; the host's scene
 * builder fills them and scripts read them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gameplay level. LevelTime is in whole seconds and counts only when isTimeBased.
/// </summary>
[System.Serializable]
public class Level_Data
{
    public bool isTimeBased;
    public Transform SpawnPoint;
    public GameObject LevelObject;
    public int Objective;
    public float LevelTime;
    public string Instruction;
}

[System.Serializable]
public class Game_Dialogues
{
    public GameObject Timer;
    public Text Timer_txt;
    public Text InstructionText;
    public GameObject Instruction_Panel;
    public GameObject GameExit;
    public GameObject LevelFailed;
    public GameObject LevelComplete;
    public GameObject FinalComplete;
    public GameObject LoadingScreen;
    public GameObject ScoreUploadDilod;
}

[System.Serializable]
public class SFX_Objects
{
    public GameObject CoundDownSFX;
    public GameObject Background_SFX;
    public AudioSource FXAudioSource;
    public AudioClip LevelCompleteSFX;
    public AudioClip LevelFailedSFX;
}
