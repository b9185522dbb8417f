// Stand-in for the Java classes com.unity3d.player.UnityPlayer and its activity (plain, only what the game calls).
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    [JavaClass("com.unity3d.player.UnityPlayerActivity")]
    public class UnityPlayerActivity
    {
        // There is one thread here: the runnable runs at once.
        public void runOnUiThread(AndroidJavaRunnable action)
        {
            action();
        }

        public override string ToString()
        {
            return "activity";
        }
    }
}
