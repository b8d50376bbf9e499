/*
 * Plays a scroll transition on three Animation components. StartNight rewinds all three, plays
 * them forward together and plays a scroll sound. StartNextDay plays them in reverse one after
 * another, then hides the whole object. Both work as coroutines, and SetAnimSpeed runs before Play
 * so each state starts from the correct end.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class PaperRoll : MonoBehaviour
{
	public Animation paperRollAnim;
	public Animation paperRoll2Anim;
	public Animation backgroundAnim;

	public void Awake()
	{
	gameObject.SetActiveRecursively(false);
	}

	public void StartNight()
	{
	StartCoroutine(  DoStartNight() );
	}

	IEnumerator DoStartNight() {
	SetAnimSpeed( 1 );

	paperRollAnim.Rewind();
	paperRoll2Anim.Rewind();
	backgroundAnim.Rewind();

	paperRollAnim.Play();
	paperRoll2Anim.Play();
	backgroundAnim.Play();

	GameSounds.instance.ScrollSound();

	yield return new WaitForSeconds( 1.5f );

	} // end DoStartNight

	public void StartNextDay()
	{
	StartCoroutine(  DoNextDay() );
	}

	IEnumerator DoNextDay() {
	// Speed -1 with each clip's time set to its length makes the roll run backward; the waits
	// stagger the three reversals by 1.5 s and 1 s.
	SetAnimSpeed( -1 );
	paperRollAnim.Play();
	yield return new WaitForSeconds( 1.5f );

	backgroundAnim.Play();
	yield return new WaitForSeconds( 1f );

	paperRoll2Anim.Play();
	GameSounds.instance.ScrollUpSound();

	yield return new WaitForSeconds( 1f );

	gameObject.SetActiveRecursively(false);
	} // end DoNextDay

	void SetAnimSpeed( float val )
	{
	foreach ( AnimationState i in paperRollAnim )
	{
	i.speed = val;
	// A speed of zero or less starts each state at its end, and a positive speed starts it at 0.
	i.time = val <= 0 ? i.length : 0;
	}

	foreach ( AnimationState i in backgroundAnim )
	{
	i.speed = val;
	i.time = val <= 0 ? i.length : 0;
	}

	foreach ( AnimationState i in paperRoll2Anim )
	{
	i.speed = val;
	i.time = val <= 0 ? i.length : 0;
	}

	}

} // end Classs
