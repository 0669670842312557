/*
 * Keeps one AudioSource that survives scene loads and plays one music clip at a time. If no
 * instance exists when PlayMusic is called, it creates its own GameObject for it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia {
	public class MusicManager : MonoBehaviour {
		public static MusicManager Instance;
		private static AudioSource _AudioSource;

		public List<AudioClip> MusicList;

		private void Awake(){

			// The first instance wins and survives scene loads; later duplicates remove only this
			// component.
			if(Instance == null){
				Instance = this;

				_AudioSource = GetComponent<AudioSource>();

				DontDestroyOnLoad(this);
			}
			else
				Destroy(this);

		}

		private static void CreateIfNonExistent(){

			if(Instance != null)
				return;

			GameObject newGameObject = new GameObject();
			newGameObject.name = "Music Manager";
			_AudioSource = newGameObject.AddComponent<AudioSource>();
			Instance = newGameObject.AddComponent<MusicManager>();

			DontDestroyOnLoad(newGameObject);
		}

		public static void StopMusic()
		{
			if (_AudioSource)
				_AudioSource.Stop ();
		}

		public static void PlayMusic(AudioClip music, bool continueIfSame = true)
		{
			CreateIfNonExistent();
			
			// For the same clip, continueIfSame resumes it only if it has stopped; otherwise the
			// clip restarts from the beginning.
			if (_AudioSource.clip == music) {
				if(continueIfSame)
				{
					if(!_AudioSource.isPlaying)
						_AudioSource.Play ();
				}

				else
				{
					_AudioSource.Stop ();
					_AudioSource.Play ();
				}
			}
			else {
				_AudioSource.clip = music;
				_AudioSource.Play ();
			}
		}
	}
}
