/*
 * Shows and hides a letter behind a blur animation. Both coroutines only progress when run with
 * StartCoroutine. DisplayLetter plays the blur forward to its end, then swaps in the letter.
 * RemoveLetter hides the letter, plays the same blur backwards, waits for it, then hides the blur.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class IntroOutroLetter : MonoBehaviour
{
    public GameObject letter;
    
    public GameObject blur;
    
    public IntroOutroLetter()
    {
    }
    
    public virtual void Awake()
    {
        // Both objects start hidden until a coroutine reveals them.
        letter.gameObject.active = false;
        blur.gameObject.active = false;
    }
    
    public virtual IEnumerator DisplayLetter()
    {
        // Rewinding makes every showing start from the first frame.
        blur.animation.Rewind();
        blur.gameObject.active = true;
        blur.animation.Play();
        // Polls once per frame until the animation has finished.
        while (blur.animation.isPlaying)
        {
            yield return null;
        }
        blur.gameObject.active = false;
        letter.gameObject.active = true;
    }
    
    public virtual IEnumerator RemoveLetter()
    {
        letter.gameObject.active = false;
        blur.gameObject.active = true;
        float blurTime = 1f;
        {
            IEnumerator iterator = UnityRuntimeServices.GetEnumerator(blur.animation);
            while (iterator.MoveNext())
            {
                object item = iterator.Current;
                if (!(item is AnimationState))
                {
                    // Enumerated animation entries are coerced to AnimationState before use.
                    item = (AnimationState) RuntimeServices.Coerce(item, typeof(AnimationState));
                }
                
                AnimationState state = (AnimationState) item;
                // A speed of -1 with time set to the clip length plays each state in reverse from
                // its end.
                state.speed = -1f;
                UnityRuntimeServices.Update(iterator, state);
                state.time = state.length;
                UnityRuntimeServices.Update(iterator, state);
                // The wait time becomes the length of the last state enumerated. It stays 1 second
                // when the animation has no states.
                blurTime = state.time;
                UnityRuntimeServices.Update(iterator, state);
            }
        }
        blur.animation.Play();
        yield return new WaitForSeconds(blurTime);
        blur.gameObject.active = false;
    }
}
