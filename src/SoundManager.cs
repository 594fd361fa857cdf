/*
 * Holds the game's audio sources behind a static instance that other scripts use to play them, and
 * picks one of five collector sounds from a consecutive count.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    public static SoundManager instance { get; private set; }

    //Level sounds
    public AudioSource LevelWonSound;
    public AudioSource StartSound;
    public AudioSource ambientSong;

    //Gameplay sounds
    public AudioSource collector1Sound;
    public AudioSource collector2Sound;
    public AudioSource collector3Sound;
    public AudioSource collector4Sound;
    public AudioSource collector5Sound;
    public AudioSource cityHitSound;
    public AudioSource reflectorSound;
    public AudioSource scoreSound;
    public AudioSource UFOSound;
    public AudioSource weaponFiredSound;

    public float nearEndLevelStartTime;

    void Awake()
    {
        // Only the first SoundManager to wake registers itself; later ones stay in the scene but
        // cannot be reached through instance.
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {

    }

    public void PlayCollectorSound(int consecutiveCount)
    {
        // Counts 0 to 4 map to the five collector sources; any other value, including a negative
        // one, plays nothing.
        switch (consecutiveCount)
        {
            case 0:
                collector1Sound.Play();
                break;
            case 1:
                collector2Sound.Play();
                break;
            case 2:
                collector3Sound.Play();
                break;
            case 3:
                collector4Sound.Play();
                break;
            case 4:
                collector5Sound.Play();
                break;
            default:
                break;
        }
    }

}
