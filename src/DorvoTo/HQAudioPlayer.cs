/*
 * Plays sounds by id: it looks up the audio table, loads the clip from Resources, and plays it as
 * a one-shot.
 */
using UnityEngine;

namespace DorvoTo
{
    /// <summary>
    /// Plays the sounds of the audio table (GameDBConfig.m_dicAudioData) from Resources/Audio.
    /// </summary>
    public class HQAudioPlayer : MBSingleton<HQAudioPlayer>
    {
        private AudioSource _audioSource;

        private HQAudioPlayer() : base()
        {
            // Global instance, so its own audio source survives scene loads with it.
            this.singletonType = SingletonType.GlobalInstance;
        }

        /// <summary>
        /// Plays on the given source, else on the player's own.
        /// </summary>
        public void PlaySoundById(uint id, AudioSource source = null)
        {
            AudioData audioData;
            // An unknown id is logged and nothing plays.
            if (!GameDBConfig.Instance.m_dicAudioData.TryGetValue(id, out audioData))
            {
                Debug.LogError("HQAudioPlayer: no sound with id " + id);
                return;
            }
            // The clip is loaded by its table name on every call; a missing file is logged and
            // skipped.
            AudioClip clip = Resources.Load<AudioClip>("Audio/" + audioData.Name);
            if (clip == null)
            {
                Debug.LogError("HQAudioPlayer: no clip Audio/" + audioData.Name);
                return;
            }
            if (source == null)
            {
                if (_audioSource == null)
                {
                    // Created on the first call without a source, then reused for later calls.
                    _audioSource = gameObject.AddComponent<AudioSource>();
                }
                source = _audioSource;
            }
            // PlayOneShot lets sounds overlap on one source instead of cutting each other off.
            source.PlayOneShot(clip);
        }
    }
}
