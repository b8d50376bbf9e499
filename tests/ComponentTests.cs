/*
 * Tests single components outside any level. Load resets the engine, registers a test scene whose
 * setup builds one object with the component and fills its fields, loads that scene and hands back
 * the script. The tests then step frames or seconds and check what the component did.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

// The components that no scene calls into, through their public calls.
public class ComponentTests
{
	/// <summary>
	/// The script is assigned inside the scene callback, so it stays null until LoadScene runs the
	/// setup.
	/// </summary>
	static T Load<T>(Action<T> setup) where T : MonoBehaviour
	{
		Engine.Reset();
		T script = null;
		Engine.AddScene("test", () => setup(script = (T)new GameObject(typeof(T).Name).AddComponent(typeof(T))));
		Engine.LoadScene("test");
		return script;
	}

	[Fact]
	public void IntroOutroLetterBlursTheLetterInAndOut()
	{
		IntroOutroLetter letter = Load<IntroOutroLetter>(l =>
		{
			l.letter = new GameObject("letter");
			l.blur = new GameObject("blur");
			((Animation)l.blur.AddComponent(typeof(Animation))).AddClip(new AnimationClip { length = 1 }, "blur");
		});
		Assert.False(letter.letter.active);
		Assert.False(letter.blur.active);

		letter.StartCoroutine(letter.DisplayLetter());
		// Half a second in, the blur is showing. By 1.5 s, past the one-second blur clip, the
		// letter shows and the blur is gone.
		Engine.Run(0.5f);
		Assert.True(letter.blur.active);
		Assert.False(letter.letter.active);
		Engine.Run(1);
		Assert.True(letter.letter.active);
		Assert.False(letter.blur.active);

		letter.StartCoroutine(letter.RemoveLetter());
		Assert.False(letter.letter.active);
		Assert.True(letter.blur.active);
		Engine.Run(1.2f);
		Assert.False(letter.blur.active);
	}

	[Fact]
	public void SoundCachePlaysTheNextFreeSound()
	{
		SoundCache cache = Load<SoundCache>(c => c.soundPrefab = Engine.Asset(() =>
		{
			var go = new GameObject("sound");
			((AudioSource)go.AddComponent(typeof(AudioSource))).clip = new AudioClip { length = 2 };
			return go;
		}));
		Engine.Frame();
		AudioSource[] sounds = cache.gameObject.GetComponentsInChildren<AudioSource>(true);
		Assert.Equal(20, sounds.Length);
		cache.PlaySound(new Vector3(1, 2, 3));
		cache.PlaySound(new Vector3(4, 5, 6));
		Assert.Equal(2, sounds.Count(s => s.isPlaying));
		// The second call lands on the second of the 20 pooled sounds, and both sounds are now
		// playing.
		Assert.Equal(new Vector3(4, 5, 6), sounds[1].transform.position);
	}

	[Fact]
	public void FrameRateLockHoldsFramesToItsRate()
	{
		Load<FrameRateLock>(f => f.frameRate = 20);
		Engine.Frame();
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 0; i < 5; i++) Engine.Frame();
		// At 20 frames a second, five frames last at least 0.25 s; checking for 0.24 leaves room
		// for timer rounding.
		Assert.True(clock.Elapsed.TotalSeconds >= 0.24);
	}

	[Fact]
	public void SystemManagerHelpers()
	{
		Engine.Reset();
		Assert.Equal("1:15.46", SystemManager.GetTimeFormated(75.456f));
		Assert.Equal("05.50", SystemManager.GetTimeFormated(5.5f));

		SystemManager manager = SystemManager.GetInstance();
		Assert.Same(manager, SystemManager.GetInstance());
		Input.acceleration = new Vector3(0.2f, 0.5f, 0.1f);
		// (0.2, 0.5, 0.1) comes back as (-0.5, 0.2, 0.1): the new x is the negated old y and the
		// new y is the old x.
		Assert.Equal(new Vector3(-0.5f, 0.2f, 0.1f), manager.GetAcceleration());
		Input.acceleration = new Vector3(3, 0, 0);
		Assert.Equal(1f, manager.GetAcceleration().y);

		var go = new GameObject("sound");
		var audio = (AudioSource)go.AddComponent(typeof(AudioSource));
		audio.clip = new AudioClip { length = 1 };
		SystemManager.SetSoundFX(false);
		SystemManager.PlaySoundFX(go);
		Assert.False(audio.isPlaying);
		SystemManager.SetSoundFX(true);
		SystemManager.PlaySoundFX(go);
		Assert.True(audio.isPlaying);
		SystemManager.SetMusic(false);
		Assert.False(SystemManager.GetMusic());
	}
}
