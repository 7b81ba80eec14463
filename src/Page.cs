/*
 * When the player touches this page, it is recorded in the book, its collect animation and sound
 * play, and the object is destroyed three seconds later.
 */
using UnityEngine;

public class Page : MonoBehaviour {

    public string bookId;
    public int pageNum;
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            Book.instance.AddPage(bookId, pageNum);
            Destroy(gameObject, 3);
            GetComponent<Animator>().SetTrigger("Collect");
            GetComponent<AudioSource>().Play();
        }
    }
}
