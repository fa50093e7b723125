// Small working replacement for the DigitalRuby sound manager's AudioSource extensions that AudioManager calls.
using UnityEngine;

namespace DigitalRuby.SoundManagerNamespace
{
	public static class SoundManagerExtensions
	{
		static AudioSource music;

		public static void PlayOneShotSoundManaged(this AudioSource source, AudioClip clip)
		{
			source.PlayOneShot(clip);
		}

		/// <summary>
		/// Stops the music started before and plays this source looping at volumeScale times its volume (a fade
		/// needs a mixer that this replacement lacks); persist keeps the source's object across scene loads.
		/// </summary>
		public static void PlayLoopingMusicManaged(this AudioSource source, float volumeScale, float fadeSeconds, bool persist)
		{
			music?.Stop();
			music = source;
			source.loop = true;
			source.volume *= volumeScale;
			if (persist) Object.DontDestroyOnLoad(source.gameObject);
			source.Play();
		}
	}
}
