/*
 * Loads a newline-separated word list from the Resources text asset "BadWordsFilter" and checks
 * text for any entry as a substring. Init must run before checking; otherwise the list stays empty
 * and nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static public class BadWordFilter
{
	static List<string> badWordsList = new List<string>();

    static TextAsset badWords;

    static public void Init()
    {
		Debug.Log("Try to load bad words dictionary...");
		badWordsList = GetData();
	}

	static public bool CheckIfContainBadWord(string text)
	{
		Debug.Log("Check for bad words: " + text);
		text = text.Trim().ToLower();
		// Removing spaces catches spaced-out words: " Bad Word " becomes "badword". Spaces are
		// also stripped from the list entries in GetData.
		text = text.Replace(" ",string.Empty);
		Debug.Log("Trim word: " + text);
		for (int i = 0; i < badWordsList.Count; i++)
		{
            // Blank lines, such as one left by a trailing newline, give empty entries; every
            // string contains "", so skipping them avoids matching all input.
            if (!string.IsNullOrEmpty(badWordsList[i]))
            {
				if (text.Contains(badWordsList[i]))
				{
					return true;
				}
			}
		}
		return false;
	}


    private static List<string> GetData()
    {
		TextAsset asset = Resources.Load("BadWordsFilter") as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("Cant find any filter");
			return new List<string>();
		}
		List<char> filterWithoutSpaces = asset.text.ToList();
		string filterText = asset.text;

		filterWithoutSpaces.RemoveAll(c => c == ' ');
		filterText = new string(filterWithoutSpaces.ToArray());

		// Splitting on both "\r\n" and "\n" handles either line-ending style.
		return filterText.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None).ToList();
    }
}
