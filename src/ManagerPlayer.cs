/*
 * Holds the two players of a game; the constructor with no parameters is private.
 */
using UnityEngine;

public class ManagerPlayer {

	public Player Player1;
	public Player Player2;

	private ManagerPlayer(){}

	public ManagerPlayer(Player Player1, Player Player2){
		this.Player1 = Player1;
		this.Player2 = Player2;
	}
}
