/*
 * Plays a scripted conversation when the player enters this object's trigger. Every talker's box
 * is activated, then segments run one after another. Each segment reveals its text word by word in
 * its talker's box, playing a voice clip for each word. Clips are loaded per talker from Resources
 * folders grouped by syllable count, and a non-empty longSegment replaces the segments array.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Dialog : MonoBehaviour
{
    public enum Voice
    {
        Agnes,
        Albert,
        Alex,
        Bruce,
        Deranged,
        Fred,
        Karen,
        Zarvox,
        Melina,
    }

    [Serializable]
    public class Talker
    {
        public Text textBox;
        public Animator boxAnimator;
        public Voice voice;
        [HideInInspector]
        public AudioClip[] clips;
        [HideInInspector]
        public AudioClip[] twoClips;
        [HideInInspector]
        public AudioClip[] threeClips;
    }
    public Talker[] talkers;
    [Serializable]
    public class Segment
    {
        public string text;
        public int talkerId;
    }
    [TextArea(1, 10)]
    public string longSegment;
    public Segment[] segments;

    private bool started = false;

    private void Start()
    {
        foreach (Talker talker in talkers)
        {
            // DoSegment uses the ones, twos and threes groups according to a word's estimated
            // syllable count.
            talker.clips = Resources.LoadAll<AudioClip>("Voices/" + talker.voice + "/ones/");
            talker.twoClips = Resources.LoadAll<AudioClip>("Voices/" + talker.voice + "/twos/");
            talker.threeClips = Resources.LoadAll<AudioClip>("Voices/" + talker.voice + "/threes/");

        }

        if (longSegment != null && longSegment != string.Empty)
        {
            List<Segment> finalSegments = new List<Segment>();

            foreach (string str in longSegment.Split('\n'))
            {
                // Each line is split at its first ')': the part before it is the talker index and
                // the rest is the text, so 1)Hello there gives talker 1 saying Hello there.
                var split = new Regex("\\)").Split(str, 2);
                Segment segment = new Segment();
                segment.talkerId = int.Parse(split[0]);
                segment.text = split[1];
                finalSegments.Add(segment);
            }

            segments = finalSegments.ToArray();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // started blocks a second run while one is still playing; once it ends, entering the
        // trigger again replays the dialog.
        if (!started && other.gameObject.tag == "Player")
        {
            StartCoroutine(DoDialog());
        }
    }

    public IEnumerator DoDialog()
    {
        foreach (Talker talker in talkers)
        {
            talker.boxAnimator.SetBool("Active", true);
        }
        started = true;
        foreach (Segment segment in segments)
        {
            // Each segment's coroutine finishes before the next one begins.
            yield return DoSegment(segment);
        }
        foreach (Talker talker in talkers)
        {
            talker.boxAnimator.SetBool("Active", false);
        }
        started = false;
    }

    public IEnumerator DoSegment(Segment segment)
    {
        Talker talker = talkers[segment.talkerId];
        talker.boxAnimator.SetBool("Talking", true);

        string[] words = segment.text.Split(' ');
        for (int i = 1; i <= words.Length; i++)
        {
            talker.textBox.text = string.Join(" ", words.Take(i).ToArray());

            // Counts the pieces left after splitting on runs of lowercase vowels: hello splits
            // into h, ll and an empty tail, giving 2, while a word with no such vowels gives 0 and
            // is clamped up to 1.
            int syllables = Mathf.Clamp(Regex.Split(words[i - 1], "[aeiouy]+").Length - 1, 1, 3);
            AudioClip[] clips = null;
            switch (syllables)
            {
                case 1:
                    clips = talker.clips;
                    break;
                case 2:
                    clips = talker.twoClips;
                    break;
                case 3:
                    clips = talker.threeClips;
                    break;
            }

            // The clip is picked from the word's hash, so the same word text selects the same clip
            // within its group.
            GetComponent<AudioSource>().PlayOneShot(clips[Mathf.Abs(words[i - 1].GetHashCode()) % clips.Length]);
            // A two-syllable word holds for 0.3 seconds before the next word appears, and the
            // finished line stays for 2 more seconds.
            yield return new WaitForSeconds(0.1f + 0.1f * syllables);
        }
        yield return new WaitForSeconds(2);
        talker.boxAnimator.SetBool("Talking", false);
    }
}
