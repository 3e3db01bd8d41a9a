/*
 * Serializable row that links a score type to a minimum score and a coin count.
 */
using System;

[Serializable]
public class ScoreDefinition {
	public ScoreType scoreType;
	public int minScore;
	public int coins;
}
