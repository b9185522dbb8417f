// Stand-in for Unity's UnityEngine.AudioSource / AudioClip (playing prints "[audio] <clip name>"; nothing is heard).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            System.Console.WriteLine("[audio] " + clip.name);
        }
    }
}
