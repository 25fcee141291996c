/*
 * Plays short announcer animations on the Animator of the same GameObject. Start hides the
 * announcer with OUT. Each CallAnnounce method starts a coroutine by name, and that coroutine
 * plays IN, waits 0.2 seconds, shows a pose, holds it and then plays OUT. Running sequences are
 * never stopped, so calls that overlap interleave their Play calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnnounceAnimationManager : MonoBehaviour
{
    public static AnnounceAnimationManager Instance { get; set; }

    public Animator anim;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        // Replaces any Animator assigned in the inspector with the one on this GameObject; Start
        // and every sequence play through it.
        anim = GetComponent<Animator>();
    }

    private void Start()
    {
        anim.Play("OUT");
    }

    public void CallAnnounceIN()
    {
        anim.Play("IN");
    }

    public void CallAnnounceOUT()
    {
        anim.Play("OUT");
    }

    public void CallAnnounceIdle()
    {
        // The string must match the coroutine's method name exactly, or no sequence runs.
        StartCoroutine("AnnounceIdle");
    }

    public void CallAnnounceSurpise()
    {
        StartCoroutine("AnnounceSurpise");
    }

    public void CallAnnounceLaugther()
    {
        StartCoroutine("AnnounceLaugther");
    }

    public void CallAnnounceTalking()
    {
        StartCoroutine("AnnounceTalking");
    }

    IEnumerator AnnounceIdle()
    {
        anim.Play("IN");
        yield return new WaitForSeconds(0.2f);
        anim.Play("Idle");
        yield return new WaitForSeconds(2f);
        anim.Play("OUT");
    }

    IEnumerator AnnounceSurpise()
    {
        anim.Play("IN");
        yield return new WaitForSeconds(0.2f);
        anim.Play("Surpise");
        // The surprise pose holds for 1 second, half as long as the other poses.
        yield return new WaitForSeconds(1f);
        anim.Play("OUT");
    }

    IEnumerator AnnounceLaugther()
    {
        anim.Play("IN");
        yield return new WaitForSeconds(0.2f);
        anim.Play("laughter");
        yield return new WaitForSeconds(2f);
        anim.Play("OUT");
    }

    IEnumerator AnnounceTalking()
    {
        anim.Play("IN");
        yield return new WaitForSeconds(0.2f);
        anim.Play("Talking");
        yield return new WaitForSeconds(2f);
        anim.Play("OUT");
    }
}
