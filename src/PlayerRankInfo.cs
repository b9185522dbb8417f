/*
 * One scoreboard entry: name, score, PlayerEID, rank and model id.
 */
using UnityEngine;

public class PlayerRankInfo
{
    public string PlayerName;
    public int PlayerScore;
    public int PlayerEID;
    public int PlayerRank;
    public int PlayerModelId;
}
