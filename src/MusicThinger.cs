/*
 * Plays a shuffled list of tracks on this object's AudioSource, starting the next track whenever
 * playback stops and wrapping after the last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Utils
{
    private static System.Random rng = new System.Random();

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        // Fisher–Yates shuffle in place: each pass swaps position n with a random index from 0 to
        // n inclusive.
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}

public class MusicThinger : MonoBehaviour
{
    public AudioClip[] tracks;
    int idx;

    void Start()
    {
        if (tracks.Length == 0)
        {
            enabled = false;
            return;
        }
        tracks.Shuffle();
        // Starting at -1 makes the first PlayNext play track 0.
        idx = -1;
        PlayNext();
    }

    public void PlayNext()
    {
        idx = (idx + 1) % tracks.Length;
        AudioSource source = GetComponent<AudioSource>();
        source.clip = tracks[idx];
        source.Play();
    }

    void Update()
    {
        if (!GetComponent<AudioSource>().isPlaying)
            PlayNext();
    }

}
