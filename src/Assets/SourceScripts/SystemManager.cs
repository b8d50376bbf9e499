/*
 * Keeps one component alive across scene loads, turns device tilt into a game input vector,
 * formats timers, and stores sound and music switches in player preferences. GetInstance builds
 * the component on demand when none exists, and Awake only takes the shared slot if it is still
 * empty. Both audio switches read as on until a value has been saved.
 */
using UnityEngine;

public class SystemManager : MonoBehaviour
{
		public static SystemManager instance;
		
		public static int screenH;
		public static int screenW;
		public static float vertZero;
		
		public static bool horizontalOrientation = true;

		private static string PREF_SOUND_EFFECTS = "psndfx";
		private static string PREF_MUSIC = "pmusic";
		

        public virtual void Awake()
        {
			DontDestroyOnLoad(this);
			if (!instance) instance = this;	
		}
	
		public static SystemManager GetInstance()
		{
			if (instance == null) 
			{
				GameObject go = new GameObject("SystemManager");
				go.AddComponent("SystemManager");
				instance = ( SystemManager )go.GetComponent("SystemManager");
			}

			return instance;
		}

		public virtual Vector3 GetAcceleration()
		{
			Vector3 dir = Input.acceleration;
			
			if(horizontalOrientation)
			{
				float t = dir.x;
	 			// Rotates axes for landscape, for example (0.2, 0.5) becomes (-0.5, 0.2).
	 			dir.x = -dir.y;
				dir.y = t;
			}
			
			// Shifts by vertZero before clamping y to the range -1 to 1.
			dir.y += vertZero;	
			
			if(dir.y < -1f)
				dir.y = -1f;
			else if(dir.y > 1f)
				dir.y = 1f;
				
			return dir;
		}

		public static string GetTimeFormated(float gameTimer)
		{
			// Adds half a hundredth so truncation rounds, for example 59.996 gives "1:00.00".
			float _gameTimer = gameTimer + 0.005f;
		
			int min = (int)(_gameTimer/60);
			int sec = (int)(_gameTimer%60);
			int hundredth = (int)(_gameTimer*100%100);
				
			// Under a minute only seconds show, like "05.30".
			if(min != 0)
				return string.Format("{0}:{1:00}.{2:00}", min, sec, hundredth);
				
			return string.Format("{0:00}.{1:00}", sec, hundredth);
		}
		
		public static void PlaySoundFX(GameObject obj)
		{
			if(obj.audio && SoundFX())
				obj.audio.Play();
		}

		public static bool SoundFX()
		{
			bool soundOn = true;
			
			if(PlayerPrefs.HasKey(PREF_SOUND_EFFECTS))
				soundOn = PlayerPrefs.GetInt(PREF_SOUND_EFFECTS) == 1 ? true : false;
				
			return soundOn;
		}
		
		public static void SetSoundFX(bool on)
		{
			PlayerPrefs.SetInt(PREF_SOUND_EFFECTS, on ? 1 : 0);
		}

		public static bool GetMusic()
		{
			bool soundOn = true;
			
			if(PlayerPrefs.HasKey(PREF_MUSIC))
				soundOn = PlayerPrefs.GetInt(PREF_MUSIC) == 1 ? true : false;
				
			return soundOn;
		}
		
		public static void SetMusic(bool on)
		{
			PlayerPrefs.SetInt(PREF_MUSIC, on ? 1 : 0);
		}
}
