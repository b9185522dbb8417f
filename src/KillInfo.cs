/*
 * A plain record of a player's name and team number.
 */
using UnityEngine;

public class KillInfo
{
    public string PlayerName;
    public int PlayerTeam;
}
