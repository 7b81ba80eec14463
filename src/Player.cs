/*
 * Holds an animator and a raised flag; the per-frame Update is empty.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public Animator animator;
    bool raised = false;

	void Update () {
	}
}
