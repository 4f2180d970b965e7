/*
 * Shows a story line in a speech balloon beside an animated character, typing it out one letter at
 * a time. Play and PlayAndStay run the same coroutine. After typing, Play closes the balloon and
 * sends the character out; PlayAndStay leaves both on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeStoryCtrl : MonoBehaviour
{
    const int VISIBLE = 0;
    const int INVISIBLE = 1;

    [SerializeField] GameObject frame;
    [SerializeField] UILabel label;
    [SerializeField] Animator liminaAnimator;
    [SerializeField] GameObject balloon;

    UITweener[] TweenBalloon
    {
        get
        {
            if (tweenBalloon == null)
            {
                tweenBalloon = balloon.GetComponents<UITweener>();
            }
            return tweenBalloon;
        }
    }

    List<string> stories = new List<string>();

    UITweener[] tweenBalloon;
    Coroutine beforePlay;

    bool isStay;
    string story;

    void Awake()
    {
    }

    void Start()
    {
        initialized = true;
    }

    void Update()
    {
    }

    void OnDisable()
    {
        // If the object is disabled partway through typing, the label gets the whole story so it
        // reads complete.
        if(label.text != story)
        {
            label.text = story;
        }
    }

    bool initialized;
    /// <summary>
    /// OnEnable runs before Start on the first activation, so the initialized flag limits the stand
    /// animation to later re-enables.
    /// </summary>
    void OnEnable()
    {
        if(initialized)
        {
            liminaAnimator.Play("stand_bake");
        }
    }

    public void Play(string story, float delay = 0f)
    {
        StartCoroutine(playStoryImpl(story, delay));
    }

    public void PlayAndStay(string story, float delay = 0f)
    {
        // isStay is never cleared in this class, so after one PlayAndStay, later Play calls also
        // stop after typing.
        isStay = true;
        StartCoroutine(playStoryImpl(story, delay));
    }

    IEnumerator playStoryImpl(string story, float delay = 0f)
    {
        this.story = story;
        label.text = string.Empty;
        yield return new WaitForSeconds(delay);
        liminaAnimator.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        TweenBalloon[VISIBLE].ResetToBeginning();
        TweenBalloon[VISIBLE].Play(true);
        // The label's length serves as the index of the next letter, which is why the label is
        // cleared first. At 0.02 seconds per letter, a 50-letter story takes about one second.
        while(label.text.Length < story.Length)
        {
            label.text += story.Substring(label.text.Length, 1);
            yield return new WaitForSeconds(0.02f);
        }
        if (isStay) { yield break; }
        yield return new WaitForSeconds(3);
        TweenBalloon[INVISIBLE].ResetToBeginning();
        TweenBalloon[INVISIBLE].Play(true);
        yield return new WaitForSeconds(0.2f);
        liminaAnimator.SetTrigger("out");
        yield return new WaitForSeconds(0.5f);
    }
}
