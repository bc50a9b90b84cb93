/*
 * Plays queued clips one at a time and turns score awards into a paced count-up of the displayed
 * score. Play and PlayRandom push clips onto a stack, so the newest waiting clip plays first.
 * ScoreChime adds to a pending amount. On each frame where the main source is idle and nothing is
 * queued, Update moves that amount into VisiblePoints in steps of 100000, 10000 or 1000, queuing a
 * chime for the two smaller steps, and adds any remainder below 1000 at once. Awards of 100000 or
 * more also start the separate Jackpot source unless it is already playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

    public AudioClip[] chime1k;
    public AudioClip[] chime10k;
    public AudioClip[] jackpots;

    public AudioClip multiball;
    public AudioClip meatball_multiball;
    public AudioClip ball_lock;
    public AudioClip meatpie;

    public AudioClip meatpie_ready;
    public AudioClip salty;
    public AudioClip souper_pops;
    public AudioClip wizard_mode;
    public AudioClip locked;

    private Stack<AudioClip> queue;
    private AudioSource audioSource;

    /// <summary>
    /// Assigned in Start, so it is still null for any caller that runs before this Start.
    /// </summary>
    public static SoundManager _instance;
    // Use this for initialization
    void Start() {
        _instance = this;
        queue = new Stack<AudioClip>();
        audioSource = GetComponent<AudioSource>();
        // Needs a child named Jackpot that has its own AudioSource.
        jackpotPlayer = transform.Find("Jackpot").GetComponent<AudioSource>();
    }

    AudioSource jackpotPlayer;

    long amountToChime = 0;

    void Update() {
        if (!audioSource.isPlaying) {
            if (queue.Count > 0) {
                var nextAudio = queue.Pop();
                audioSource.clip = nextAudio;
                audioSource.Play();
            } else if (amountToChime >= 100000) {
                amountToChime -= 100000;
                Registry.current.ChangeValue("VisiblePoints", 100000L, 0L);
            } else if (amountToChime >= 10000) {
                PlayRandom(chime10k);
                amountToChime -= 10000;
                Registry.current.ChangeValue("VisiblePoints", 10000L, 0L);
            } else if (amountToChime >= 1000) {
                PlayRandom(chime1k);
                amountToChime -= 1000;
                Registry.current.ChangeValue("VisiblePoints", 1000L, 0L);
            } else {
                Registry.current.ChangeValue("VisiblePoints", amountToChime, 0L);
                amountToChime = 0;
            }

        }
    }

    void Jackpot() {
        if (jackpotPlayer.isPlaying) return;
        jackpotPlayer.Play();
    }

    public void Play(AudioClip audio) {
        queue.Push(audio);
    }

    void PlayRandom(AudioClip[] array) {
        queue.Push(array[Random.Range(0, array.Length)]);
    }

    public void ScoreChime(long amount) {
        if (amount >= 100000) {
            Jackpot();
        }
        amountToChime += amount;
    }
}
