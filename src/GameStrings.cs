/*
 * Maps ball tags to display names, built once in the static constructor. Ball1 to Ball7 are solid
 * colors, Ball8 is black, Ball9 to Ball15 are the striped versions of Ball1 to Ball7 in the same
 * color order, and Ball16 is rainbow.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameStrings
{
	public static string solidString = "Solid";
	public static string stripedString = "Striped";

	/// <summary>
	/// solidString and stripedString are initialized before this body runs, so their values appear
	/// in the names; a duplicate key would make Add throw.
	/// </summary>
	static GameStrings()
    {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("White Ball", "White Ball");

		dict.Add("Ball1", "Ball Yellow " + solidString);
		dict.Add("Ball2", "Ball Blue " + solidString);
		dict.Add("Ball3", "Ball Red " + solidString);
		dict.Add("Ball4", "Ball Purple " + solidString);
		dict.Add("Ball5", "Ball Orange " + solidString);
		dict.Add("Ball6", "Ball Green " + solidString);
		dict.Add("Ball7", "Ball Brown " + solidString);
		dict.Add("Ball8", "Ball Black ");

		dict.Add("Ball9", "Ball Yellow " + stripedString);
		dict.Add("Ball10", "Ball Blue " + stripedString);
		dict.Add("Ball11", "Ball Red " + stripedString);
		dict.Add("Ball12", "Ball Purple " + stripedString);
		dict.Add("Ball13", "Ball Orange " + stripedString);
		dict.Add("Ball14", "Ball Green " + stripedString);
		dict.Add("Ball15", "Ball Brown " + stripedString);

		dict.Add("Ball16", "Ball Rainbow");

		BallTagsToNames = dict;
	}

	public static Dictionary<string, string> BallTagsToNames;
}
