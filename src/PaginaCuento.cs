/*
 * Controls one story page. Its Animator can be paused and resumed, and its AudioSource clips play
 * in order from a coroutine that can be paused and later resumed at the current clip. OnFinishAnim
 * reports idPage when SetFinishAnimTrue marks the animation done, and GetTimeAnim reports progress
 * as the layer 0 normalized time, or 1 once finished. The mute state is kept so clips started
 * later inherit it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PaginaCuento : MonoBehaviour {

    [Header("Pagina")]
    public int idPage;
    public event Action<int> OnFinishAnim;

    [Header("Animacion")]
    public bool finishAnimation;
    public Animator animator;
    bool stopAnim;
    bool pause;

    double curTimeAnim;
    double lengthAnim;
    double initStopTime;
    double stopTime;

    [Header("Audio")]
    public AudioSource[] sounds;
    int curSound = 0;
    bool muteSound = false;
    Coroutine audioRoutine;

    void Awake() {
        if (animator == null) {
            animator = GetComponent<Animator>();
        }
    }   

    void Start () {
        lengthAnim = animator.GetCurrentAnimatorStateInfo(0).length;
        SetFinishAnimFalse();
    }

    void FireOnFinishAnim() {
        if (OnFinishAnim != null)
            OnFinishAnim(idPage);
    }

    public void PlayAnimation() {
        stopAnim = false;
        // Adds the time since StopAnimation to stopTime, so it totals every pause; speed 1 resumes
        // the animator.
        stopTime += animator.GetTime() - initStopTime;
        animator.speed = 1f;
    }

    public void StopAnimation() {
        stopAnim = true;
        initStopTime = animator.GetTime();
        animator.speed = 0f;
    }

    public float GetTimeAnim() {
        if (finishAnimation)
            return 1f;
        // normalizedTime counts completed loops in its integer part, so it can exceed 1 before
        // finishAnimation is set.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    public void SetFinishAnimFalse() {
        finishAnimation = false;
    }

    public void SetFinishAnimTrue() {
        finishAnimation = true;
        FireOnFinishAnim();
    }

    public void CallPlayAudio()
    {
        pause = false;
        // Starts again from the first clip.
        audioRoutine = StartCoroutine(PlayAudio());
    }

    public void CallResumeAudio() {
        pause = false;
        audioRoutine = StartCoroutine(ResumeAudio());
    }

    public void CallPauseAudio()
    {
        // Stops the playing coroutine, so a resume does not run beside it; the pause flag also
        // stops it at its next clip.
        pause = true;

        sounds[curSound].Pause();

        if (audioRoutine != null)
            StopCoroutine(audioRoutine);
    }

    public IEnumerator PlayAudio()
    {
        if (sounds != null)
        {
            for (int i = 0; i < sounds.Length; i++)
            {
                // Checked before each clip, so a pause set while a clip is waiting ends the loop
                // at the next step.
                if(pause)
                {
                    yield break;
                }
                curSound = i;
                float lengthAudio = sounds[i].clip.length;
                sounds[i].Play();
                sounds[i].mute = muteSound;
                yield return new WaitForSeconds(lengthAudio);
            }
        }
    }

    public IEnumerator ResumeAudio() {
        if (sounds != null) {
            for (int i = curSound; i < sounds.Length; i++) {
                if (pause) {
                    yield break;
                }
                curSound = i;
                float lengthAudio = sounds[i].clip.length;
                sounds[i].Play();
                sounds[i].mute = muteSound;
                // Waits only for the rest of the clip: a 10 second clip at time 4 waits 6 seconds.
                yield return new WaitForSeconds(lengthAudio - sounds[i].time);
            }
        }
    }

    /// <summary>
    /// Applies to the current clip now and, through muteSound, to each clip started afterward.
    /// </summary>
    public void MuteAudioPage(bool mute) {
        muteSound = mute;
        sounds[curSound].mute = mute;
    }
    


}
