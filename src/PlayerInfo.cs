/*
 * Plain holder for a player's name, ID and picture.
 */
using UnityEngine;

public class PlayerInfo {
	public string playerName;
	public string playerID;
	public Texture image;
}
