/*
 * Holds one leaderboard entry: a username, games won and rank, all set by the constructor.
 */
using UnityEngine;

public class RankedUser
{
    public string sUsername = string.Empty;
    public int nGamesWon = 0;
    public int nRank = 10000;
    
    public RankedUser(string sUsername, int nGamesWon, int nRank)
    {
        this.sUsername = sUsername;
        this.nGamesWon = nGamesWon;
        this.nRank = nRank;
    }
}
