// Stand-in for Unity's UnityEngine.AudioSource / AudioClip (playing prints "[audio] <clip name>"; nothing is heard).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip)
                System.Console.WriteLine("[audio] " + clip.name);
            else
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
        }
    }
}
