/*
 * Carries a finished match's winning team, the rank lists for both teams and the gold reward.
 */
using System.Collections.Generic;

public class GameResult
{
    public int winnerTeamType;
    public List<PlayerRankInfo> monsterTeamInfo = new List<PlayerRankInfo>();
    public List<PlayerRankInfo> carTeamInfo = new List<PlayerRankInfo>();
    public int toAddGold;      //奖励金币

    /// <summary>
    /// The lists are stored by reference, so they replace the field initializers' empty lists and
    /// stay shared with the caller.
    /// </summary>
    public GameResult(int winnerTeamType, List<PlayerRankInfo> monsterTeamInfo, List<PlayerRankInfo> carTeamInfo, int gold)
    {
        this.winnerTeamType = winnerTeamType;
        this.monsterTeamInfo = monsterTeamInfo;
        this.carTeamInfo = carTeamInfo;
        this.toAddGold = gold;
    }
}
