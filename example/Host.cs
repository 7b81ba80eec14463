// The host's part, which the engine plays in a real build: it builds the scene as the inspector
// would fill it, runs the frames and feeds in the typed commands that the README lists.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Seconds per simulated frame. wait S runs Math.Round(S / step) frames, so wait 2.9 runs 145
    /// frames and wait 0.02 runs one.
    /// </summary>
    public const float step = 0.02f;
    /// <summary>
    /// Set by Build and passed as the other collider on every walk, so the target's scripts see the
    /// player entering their trigger.
    /// </summary>
    private static Collider playerCollider;

    /// <summary>
    /// Reads commands until standard input ends or Application.Quit sets Engine.quit. The check
    /// comes before each read, so no line after a quit ever runs.
    /// </summary>
    public static void Main()
    {
        Build();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Build()
    {
        // Reset comes first so that a second Build, which each test runs, starts from an empty
        // scene at time 0. Otherwise it would add duplicates that GameObject.Find could hit first.
        Engine.Reset();
        Player player = Add<Player>("Player");
        player.gameObject.tag = "Player";
        player.animator = player.gameObject.AddComponent<Animator>();
        playerCollider = player.gameObject.AddComponent<Collider>();

        Book book = Add<Book>("Book");
        book.gameObject.AddComponent<AudioSource>().clip = Clip("pageturn", 0.5f);
        book.animator = book.gameObject.AddComponent<Animator>();
        book.showAnimator = Add<Animator>("BookShow");
        book.thisPage = Add<Image>("ThisPage");
        book.previousPage = Add<Image>("PreviousPage");
        book.backImage = Add<Image>("BackIcon");
        book.forwardImage = Add<Image>("ForwardIcon");
        book.iconGroup = Add<CanvasGroup>("Icons");
        // No book is open yet, so the book starts with no page sprites.
        book.pages = new Sprite[0];
        string[] books = { "seargorge", "fish" };
        int[] pageCounts = { 3, 2 };
        book.icons = new Book.BookIcon[books.Length];
        for (int b = 0; b < books.Length; b++)
        {
            book.icons[b] = new Book.BookIcon { bookId = books[b], group = Add<CanvasGroup>(books[b] + "Icon"), star = Add<Image>(books[b] + "Star") };
            for (int num = 1; num <= pageCounts[b]; num++)
            {
                // Each page is named by its book id plus its number: seargorge1 to seargorge3,
                // then fish1 and fish2. These are the names that walk takes.
                Page page = Add<Page>(books[b] + num);
                page.bookId = books[b];
                page.pageNum = num;
                page.gameObject.AddComponent<Animator>();
                page.gameObject.AddComponent<AudioSource>().clip = Clip("collect", 1);
                page.gameObject.AddComponent<Collider>();
            }
        }

        Dialog dialog = Add<Dialog>("Dialog");
        dialog.gameObject.AddComponent<AudioSource>();
        dialog.gameObject.AddComponent<Collider>();
        dialog.talkers = new Dialog.Talker[2];
        for (int t = 0; t < 2; t++)
        {
            Text box = Add<Text>("Box" + t);
            dialog.talkers[t] = new Dialog.Talker { textBox = box, boxAnimator = box.gameObject.AddComponent<Animator>(), voice = t == 0 ? Dialog.Voice.Alex : Dialog.Voice.Karen };
        }
        // Each line is a talker index, a closing parenthesis and the text. Index 0 is the Alex
        // talker and index 1 is the Karen one.
        dialog.longSegment = "0)Hello there\n1)A banana for you\n0)Thank you";

        MusicThinger music = Add<MusicThinger>("Music");
        music.gameObject.AddComponent<AudioSource>();
        // Through Clip, the three tracks last 3, 4 and 2 seconds.
        music.tracks = new[] { Clip("track1", 3), Clip("track2", 4), Clip("track3", 2) };

        SuperSpriteSwapper swapper = Add<SuperSpriteSwapper>("Swapper");
        swapper.gameObject.AddComponent<SpriteRenderer>();
        // The sprites come from the files in Resources/Swapper beside the program, sorted by name.
        // With no such folder the array is empty.
        swapper.sprites = Resources.LoadAll<Sprite>("Swapper");
        swapper.flipAtEnd = true;
        swapper.swapCurve = AnimationCurve.Linear(0, 0, 1, 1);
        swapper.addSwapCurve = 0.8f;
        swapper.multSwapCurve = 0.4f;
        // This one frame runs every script's Start before any command, leaving Time.time at 0.02.
        Engine.Step(step);
    }

    /// <summary>Runs one typed command: walk NAME, key K, click B or wait S.</summary>
    public static void Command(string line)
    {
        // Only two words separated by a single space give an argument. Any other shape leaves arg
        // null and ends at the Can't read message.
        string[] words = line.Trim().Split(' ');
        string arg = words.Length == 2 ? words[1] : null;
        float seconds;
        if (arg != null && words[0] == "walk")
        {
            GameObject target = GameObject.Find(arg);
            if (target == null)
            {
                Console.WriteLine("There is no " + arg + " here");
                return;
            }
            // Trigger calls OnTriggerEnter at once without stepping a frame, so anything the
            // handler delays only shows after a later wait.
            Engine.Trigger(target, playerCollider);
        }
        else if (arg != null && (words[0] == "key" || words[0] == "click" && (arg == "0" || arg == "1")))
        {
            // Pressing and then stepping once keeps the input down for exactly that frame. click 1
            // becomes "mouse 1".
            Engine.Press(words[0] == "key" ? arg : "mouse " + arg);
            Engine.Step(step);
        }
        else if (arg != null && words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            for (int i = 0; i < Math.Round(seconds / step); i++)
            {
                Engine.Step(step);
            }
        }
        else
        {
            Console.WriteLine("Can't read: " + line);
        }
    }

    private static T Add<T>(string name) where T : Component, new()
    {
        // The new GameObject adds itself to the scene, so GameObject.Find can reach it by name at
        // once.
        return new GameObject(name).AddComponent<T>();
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // The clip is mono at 44100 samples per second, so its length comes out in seconds.
        // Clip("track1", 3) makes 132300 samples, which is 3 seconds.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}
