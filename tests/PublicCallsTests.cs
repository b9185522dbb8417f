/*
 * Calls two static helpers straight from the test process with no game running: the angle UITools
 * gives for a UI direction, and the value MagicSDKUtil reads out of a braced key=value string.
 */
using UnityEngine;
using Xunit;

// The two public helpers, called as a caller outside the game would.
public class PublicCallsTests
{
    [Fact]
    public void LookAtRotationTurnsUpOntoTheDirection()
    {
        // Expected angles are compared to three decimal places: a vector along +x gives 270 and
        // one along -x gives 90.
        Assert.Equal(270f, UITools.GetUILookAtRotation(new Vector3(1, 0, 0)), 3);
        Assert.Equal(90f, UITools.GetUILookAtRotation(new Vector3(-1, 0, 0)), 3);
    }

    [Fact]
    public void OnlineConfigReadsTheValueOfAClosedPair()
    {
        Assert.Equal("3", MagicSDKUtil.parseUMengOnlineConfig("{ad_banner = 1}{rate_pop=3}", "rate_pop"));
        // Spaces around the equals sign do not reach the value: "ad_banner = 1" reads as 1.
        Assert.Equal("1", MagicSDKUtil.parseUMengOnlineConfig("{ad_banner = 1}{rate_pop=3}", "ad_banner"));
        // A key must match whole: rate_pop being present does not make rate_pop_type found, and a
        // missing key gives an empty string.
        Assert.Equal(string.Empty, MagicSDKUtil.parseUMengOnlineConfig("{ad_banner = 1}{rate_pop=3}", "rate_pop_type"));
        // Without its closing brace the last pair is not read at all.
        Assert.Equal(string.Empty, MagicSDKUtil.parseUMengOnlineConfig("{ad_banner = 1}{rate_pop=3", "rate_pop"));
    }
}
