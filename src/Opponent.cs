/*
 * Serializable description of an opponent. Name, avatar, extra lives and boss flag are set in the
 * constructor, where lives defaults to 0 and boss to false; the setters are private.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Opponent {

    public string _name { get; private set; }
    public PlayerAvatar _avatar { get; private set; }

    public int _extraLives { get; private set; }

    public List<CostumePreset> _grants { get; private set; }

    public bool _boss { get; private set; }

    public Opponent(string name, PlayerAvatar avatar, int lives = 0, bool boss = false)
    {
        _name = name;
        _avatar = avatar;
        _extraLives = lives;
        _boss = boss;
    }
}
