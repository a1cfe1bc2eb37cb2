/*
 * Holds a player's name, score and id, and every instance is built with all three.
 */
using UnityEngine;

public class Player {

	public int nScore;
	public int nID;
	public string sName;

	private Player(){}

	public Player(string sName, int nScore, int nID){
		this.sName = sName;
		this.nScore = nScore;
		this.nID = nID;
    }
}
