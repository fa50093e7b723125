/*
 * Plays sounds and music by index into source arrays set in the Inspector, through the sound
 * manager extension helpers. An out-of-range index throws. Music is set to half volume before it
 * loops.
 */
using UnityEngine;

namespace DigitalRuby.SoundManagerNamespace
{
	public class AudioManager : MonoBehaviour
	{
		public AudioSource[] SoundAudioSources;		
		public AudioSource[] MusicAudioSources;
		void Start ()
		{
			
		}
		
		public void PlaySound(int index)
		{
            SoundManagerExtensions.PlayOneShotSoundManaged(SoundAudioSources[index],SoundAudioSources[index].clip);
		}
		public void PlayMusic(int index)
		{
			MusicAudioSources[index].volume=0.5f;
			SoundManagerExtensions.PlayLoopingMusicManaged(MusicAudioSources[index],1.0f,1.0f,true);
		}
	}
}
