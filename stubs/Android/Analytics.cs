// Stand-in for the Java analytics classes com.umeng.analytics.game.UMGameAgent, com.umeng.analytics.MobclickAgent,
// com.adjust.sdk.AdjustEvent and com.adjust.sdk.Adjust (plain: logs each call; only what the game calls).
namespace Android
{
    [JavaClass("com.umeng.analytics.game.UMGameAgent")]
    public class UMGameAgent
    {
        public static void startLevel(string level) { Sdk.Log("UMGameAgent.startLevel", level); }

        public static void finishLevel(string level) { Sdk.Log("UMGameAgent.finishLevel", level); }

        public static void failLevel(string level) { Sdk.Log("UMGameAgent.failLevel", level); }

        public static void onEvent(UnityPlayerActivity context, string eventId)
        {
            Sdk.Log("UMGameAgent.onEvent", context, eventId);
        }

        public static void onEvent(UnityPlayerActivity context, string eventId, string label)
        {
            Sdk.Log("UMGameAgent.onEvent", context, eventId, label);
        }
    }

    // The game makes this class but calls nothing on it.
    [JavaClass("com.umeng.analytics.MobclickAgent")]
    public class MobclickAgent
    {
    }

    [JavaClass("com.adjust.sdk.AdjustEvent")]
    public class AdjustEvent
    {
        readonly string _token;

        public AdjustEvent(string eventToken)
        {
            _token = eventToken;
        }

        public override string ToString()
        {
            return "AdjustEvent(" + _token + ")";
        }
    }

    [JavaClass("com.adjust.sdk.Adjust")]
    public class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent) { Sdk.Log("Adjust.trackEvent", adjustEvent); }
    }
}
