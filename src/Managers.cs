/*
 * The start of the Game scene. Sits on the object that holds every manager, takes them from it in
 * Awake and initializes them in order, each after the ones it needs. AudioManager comes last, so
 * that its button sound plays after the GUI's listeners have run (pause stops all sounds first).
 */
using UnityEngine;

public class Managers : MonoBehaviour
{
    public static DataManager Data { get; private set; }
    public static PlayerManager Player { get; private set; }
    public static AudioManager Audio { get; private set; }
    public static TextManager Text { get; private set; }
    public static TimeManager PauseManager { get; private set; }
    public static GameManager Game { get; private set; }
    public static MissionManager Missions { get; private set; }

    private void Awake()
    {
        Data = GetComponent<DataManager>();
        Player = GetComponent<PlayerManager>();
        Audio = GetComponent<AudioManager>();
        Text = GetComponent<TextManager>();
        PauseManager = GetComponent<TimeManager>();
        Game = GetComponent<GameManager>();
        Missions = GetComponent<MissionManager>();

        IManager[] startSequence = { Data, Player, Text, PauseManager, Game, Missions, Audio };
        for (int i = 0; i < startSequence.Length; i++)
        {
            startSequence[i].Initialize();
        }
    }
}
