/*
 * Records which pages of each book the player has found, and shows one book at a time as a raised
 * view whose pages flip. Pickups call AddPage, which stores the page number and lights the book's
 * icon and star. A number key picks a found book, and SetBook loads its pages as sprites in
 * page-number order. Mouse buttons then flip through them, with the arrow images hidden at either
 * end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Book : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until this object's Start has run; Page reaches the book
    /// through it.
    /// </summary>
    public static Book instance;

    [Serializable]
    public class BookIcon
    {
        public string bookId;
        public CanvasGroup group;
        public Image star;
    }
    public CanvasGroup iconGroup;
    public BookIcon[] icons;
    public Image backImage;
    public Image forwardImage;
    public Sprite[] pages;

    /// <summary>
    /// Maps a book id to the page numbers found so far; AddPage keeps each array sorted ascending
    /// and free of duplicates.
    /// </summary>
    public Dictionary<string, int[]> foundPages = new Dictionary<string, int[]>();
    public Animator showAnimator;
    public Animator animator;
    public int page;
    public string bookId;
    public Image thisPage;
    public Image previousPage;

    private bool raised = false;

    public void Start()
    {
        instance = this;
        UpdateMouseIcons();
        // Icons stay hidden until AddPage records the first page of their book.
        foreach (BookIcon icon in icons)
        {
            icon.group.alpha = 0;
        }
    }

    public void Update()
    {
        // Pages flip only while the book is raised; guards keep page inside 0..pages.Length-1, so
        // NextPage and PreviousPage never index past either end.
        if (raised && Input.GetMouseButtonDown(0) && page < pages.Length - 1)
        {
            NextPage();
        }
        if (raised && Input.GetMouseButtonDown(1) && page > 0)
        {
            PreviousPage();
        }
        // A book key does nothing until a page of that book is found, and choosing a book always
        // restarts at its first found page.
        if (Input.GetKeyDown("1") && HasPages("seargorge"))
        {
            page = 0;
            SetBook("seargorge");
            ShowBook();
            SetPageTextures(0, 0);
        }
        if (Input.GetKeyDown("2") && HasPages("fish"))
        {
            page = 0;
            SetBook("fish");
            ShowBook();
            SetPageTextures(0, 0);
        }
        if (Input.GetKeyDown("q"))
        {
            HideBook();
        }
        if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }
    }

    public bool HasPages(string bookId)
    {
        return foundPages.ContainsKey(bookId);
    }

    public void ShowBook()
    {
        showAnimator.SetBool("BookRaised", true);
        // Opening a book clears the star that AddPage lit when a new page was found.
        GetBookIcon(bookId).star.color = Color.clear;
        iconGroup.alpha = 0.0f;
        raised = true;
        UpdateMouseIcons();
    }
    public void HideBook()
    {
        showAnimator.SetBool("BookRaised", false);
        iconGroup.alpha = 1.0f;
        raised = false;
    }

    public void SetBook(string bookId)
    {
        if (foundPages.ContainsKey(bookId))
        {
            this.bookId = bookId;
            List<Sprite> sprites = new List<Sprite>();
            foreach (int num in foundPages[bookId])
            {
                // Found pages [1, 4] of book fish load the sprites fish/1 and fish/4 as pages 0
                // and 1.
                sprites.Add(Resources.Load<Sprite>(bookId + "/" + num));
            }
            this.pages = sprites.ToArray();
        }
    }

    public BookIcon GetBookIcon(string key)
    {
        foreach (BookIcon icon in icons)
        {
            if (icon.bookId == key)
            {
                return icon;
            }
        }
        return null;
    }

    public void AddPage(string bookId, int page)
    {
        if (!foundPages.ContainsKey(bookId))
        {
            foundPages.Add(bookId, new int[0]);
            GetBookIcon(bookId).group.alpha = 1.0f;
        }
        // A duplicate pickup is ignored; otherwise the number is appended and the list is
        // re-sorted, so adding 3 to [1, 4] gives [1, 3, 4].
        if (Array.IndexOf(foundPages[bookId], page) == -1)
        {
            Debug.Log("Adding page!!");
            List<int> list = new List<int>(foundPages[bookId]);
            list.Add(page);
            list.Sort();
            foundPages[bookId] = list.ToArray();
            GetBookIcon(bookId).star.color = Color.white;
        }
    }

    /// <summary>
    /// Both flip directions pass the same lower/upper pair: going from page 2 to 3, or from 3 back
    /// to 2, shows sprite 2 on previousPage and sprite 3 on thisPage, and only the animation
    /// trigger differs.
    /// </summary>
    public void SetPageTextures(int page, int backPage)
    {
        thisPage.sprite = pages[backPage];
        previousPage.sprite = pages[page];
    }

    private void UpdateMouseIcons()
    {
        // With a one-page book, page is 0 and also pages.Length - 1, so both arrows are hidden.
        backImage.color = page == 0 ? Color.clear : Color.white;
        forwardImage.color = page == pages.Length - 1 ? Color.clear : Color.white;
    }

    public void PreviousPage()
    {
        page--;
        SetPageTextures(page, page + 1);
        animator.SetTrigger("PageLeft");
        GetComponent<AudioSource>().Play();
        UpdateMouseIcons();
    }

    public void NextPage()
    {
        page++;
        SetPageTextures(page - 1, page);
        animator.SetTrigger("PageRight");
        GetComponent<AudioSource>().Play();
        UpdateMouseIcons();
    }
}
