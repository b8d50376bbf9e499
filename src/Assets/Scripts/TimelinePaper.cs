/*
 * Runs the scroll and roll animation sets together, forward or reversed, either playing them out
 * or snapping them straight to their end times.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TimelinePaper : MonoBehaviour {
	
	public Animation scrollAnimation;
	public Animation rollAnimation;
	
	public virtual IEnumerator PlayScroll( bool playForward , bool now  ){
		var scrollLen = 0.0F;
		var scrollEndTime = 0.0F;
		var rollEndTime = 0.0F;
		foreach (AnimationState state in scrollAnimation) {
			// Reversed states run at speed -1 from their full length, so they play back toward
			// zero.
			state.speed = !playForward ? -1 : 1;
			state.time = !playForward ? state.length : 0;
			if (state.length > scrollLen) {
				scrollLen = state.length;
				scrollEndTime = state.length;
			}
		}
		foreach (AnimationState state in rollAnimation) {
			state.speed = !playForward ? -1 : 1;
			state.time = !playForward ? state.length : 0;
			// scrollLen ends as the longest clip across both sets, which the reverse wait uses.
			if (state.length > scrollLen) {
				scrollLen = state.length;
			}
			if (state.length > rollEndTime) {
				rollEndTime = state.length;
			}
		}
		if (!now) {
			scrollAnimation.Play();
			rollAnimation.Play();
			if (playForward) {
				while ( scrollAnimation.isPlaying || rollAnimation.isPlaying )
					yield return null;
			}else {
				// Reverse playback waits that fixed length instead of polling isPlaying.
				yield return new WaitForSeconds(scrollLen);
			}
		}else {
			foreach (AnimationState state in scrollAnimation) {
				state.time = scrollEndTime;
			}
			foreach (AnimationState state in rollAnimation) {
				state.time = rollEndTime;
			}
		}
		yield return 2;
	}
	public virtual void Main(){}
}
