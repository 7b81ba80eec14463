/*
 * Changes this object's sprite at randomized intervals, either stepping through the sprites in
 * order or picking one at random.
 */
using System;
using UnityEngine;

public class SuperSpriteSwapper : MonoBehaviour
{

    public Sprite[] sprites;
    public enum SwapMode
    {
        Sequence,
        Random
    }
    public SwapMode swapMode = SwapMode.Sequence;
    public AnimationCurve swapCurve;
    public float addSwapCurve;
    public float multSwapCurve;
    public bool flipAtEnd = false;

    private float t;
    private int i;

    public void Start()
    {
        // A random fraction of the first wait and a random starting sprite keep copies of this
        // object out of step with each other.
        t = GetNextTimer() * UnityEngine.Random.value;
        i = UnityEngine.Random.Range(0, sprites.Length);
    }

    private float GetNextTimer()
    {
        // The interval is addSwapCurve plus the curve sampled at a random point times
        // multSwapCurve.
        return addSwapCurve + swapCurve.Evaluate(UnityEngine.Random.value) * multSwapCurve;
    }

    public void SwapSprite()
    {
        switch (swapMode)
        {
            case SwapMode.Sequence:
                i = (i + 1) % sprites.Length;
                GetComponent<SpriteRenderer>().sprite = sprites[i];
                // With flipAtEnd, each wrap back to sprite 0 toggles flipX; three sprites play 1,
                // 2, then 0 mirrored.
                if (i == 0 && flipAtEnd)
                {
                    GetComponent<SpriteRenderer>().flipX = !GetComponent<SpriteRenderer>().flipX;
                }
                break;
            case SwapMode.Random:
                GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
                break;
        }
    }

    public void Update()
    {
        t -= Time.deltaTime;
        if (t <= 0)
        {
            t = GetNextTimer();
            SwapSprite();
        }
    }
}
