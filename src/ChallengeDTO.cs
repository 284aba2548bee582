/*
 * Serializable level data adding a last-play time, wait hours and a name.
 */
using UnityEngine;
using System;

[Serializable]
public class ChallengeDTO : Midelio.LevelDTO {
	public Time lastPlay;
	public int hoursToWait;
	public string name;

}
