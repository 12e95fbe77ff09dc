/*
 * Returns a random upper-cased nickname word from a word list picked by system language. Init must
 * run before GenerateName, since the list is empty until then. Polish selects the Polish words and
 * every other language the English ones.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RandomNickGenerator
{
    private static List<string> _names;

    private static List<string> _namesPolish = new List<string>()
    {
        "lider",
        "emeryt",
        "esteta",
        "wapniak",
        "gwiazda",
        "leniuch",
        "luzak",
        "nerd",
        "cwaniak",
        "geek",
        "wariat",
        "dama",
        "narcyz",
        "kadet",
        "hejter",
        "zuch",
        "miss",
        "cytrynka",
        "smakosz",
        "złośnik",
        "zrzęda",
        "lunatyk"
    };

    private static List<string> _namesEnglish = new List<string>()
    {
        "chief",
        "retiree",
        "esthete",
        "bitter",
        "star",
        "lazy",
        "dude",
        "nerd",
        "smarty",
        "geek",
        "madman",
        "lady",
        "narcissus",
        "cadet",
        "hater",
        "brownie",
        "miss",
        "lemon",
        "foodie",
        "malicious",
        "grumpy",
        "lunatic"
    };

    public static void Init(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Polish:
                _names = _namesPolish;
                break;
            default:
                _names = _namesEnglish;
                break;
        }
    }

    public static string GenerateName()
    {
        // Random.Range with int arguments excludes the upper bound, so the index covers 0 to
        // Count-1 of the 22 words.
        return _names[Random.Range(0, _names.Count)].ToUpper();
    }


}
