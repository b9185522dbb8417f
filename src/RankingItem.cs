/*
 * A UI row that shows one PlayerRankInfo's name and score, coloring the local player's row yellow
 * and every other row white.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItem : MonoBehaviour
{
    public Text TextPlayerName;
    public Text TextPlayerScore;
    private string _selfPlayerName;
    private bool bIsSelfRankInfo = false;

    void Start()
    {
        _selfPlayerName = NormalSingleton<PlayerPreference>.Instance.PlayerName;
    }

    public void SetRankInfo(PlayerRankInfo playerRankInfo)
    {
        this.TextPlayerName.text = playerRankInfo.PlayerName;
        this.TextPlayerScore.text = playerRankInfo.PlayerScore.ToString();

        // The local player is found by matching PlayerEID against CustomDefine.SelfAvatar.id, and
        // in that case the score is also stored in CustomDefine.SelfGameScore.
        this.bIsSelfRankInfo = (playerRankInfo.PlayerEID == CustomDefine.SelfAvatar.id);

        if (this.bIsSelfRankInfo)
        {
            this.TextPlayerScore.color = this.TextPlayerName.color = CustomDefine.Game_Yellow;
            CustomDefine.SelfGameScore = playerRankInfo.PlayerScore;
        }
        else
        {
            this.TextPlayerScore.color = this.TextPlayerName.color = CustomDefine.Game_White;
        }
    }
}
