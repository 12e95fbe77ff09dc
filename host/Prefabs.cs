/*
 * Builds template objects under Wiring.PrefabRoot. Some are registered with EngineHost as named
 * resources: the player, the costume presets and the audio clips. Others are kept through
 * Wiring.Keep: the card, the avatar and the network manager. Register has to run before the Loader
 * scene's builder calls FillPrefabManager, which hands Card, Avatar and NetworkManager to
 * PrefabManager. FillPrefabManager also fills the manager's art tables with generated textures and
 * sprites, and with art looked up by name.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The prefabs of the project's Resources folder and the ones PrefabManager holds, as inactive templates.
public static class Prefabs
{
    public static CardObject Card { get; private set; }
    public static GameObject Avatar { get; private set; }
    public static PhotonNetworkManager NetworkManager { get; private set; }

    public static void Register()
    {
        GameObject player = Wiring.Child(Wiring.PrefabRoot, "PlayerPrefab");
        Wiring.Add<PlayerObject>(player);
        Wiring.FillTree(player);
        EngineHost.RegisterResource("PlayerPrefab", player);

        // Each CostumePreset value below Count gets an object carrying an AvatarCostumeSet and one
        // Image per CostumePart. The object is registered at "Presets/<name>/<name>", so a preset
        // X is found at "Presets/X/X".
        for (int i = 0; i < (int)CostumePreset.Count; i++)
        {
            string name = ((CostumePreset)i).ToString();
            GameObject preset = Wiring.Child(Wiring.PrefabRoot, name);
            AvatarCostumeSet set = Wiring.Add<AvatarCostumeSet>(preset);
            for (int p = 0; p < (int)CostumePart.Count; p++)
            {
                Image image = Wiring.Make<Image>(preset, ((CostumePart)p).ToString());
                image.sprite = Wiring.Sprite();
                set.Skins.Add(new PrefabManager.SkinSet { Type = (CostumePart)p, Image = image });
            }
            EngineHost.RegisterResource("Presets/" + name + "/" + name, preset);
        }

        GameObject card = Wiring.Child(Wiring.PrefabRoot, "CardPrefab");
        Card = Wiring.Add<CardObject>(card);
        Wiring.FillTree(card);
        Wiring.Keep(card, "CardPrefab");

        Avatar = Wiring.Child(Wiring.PrefabRoot, "AvatarPrefab");
        Wiring.Add<AvatarController>(Avatar);
        Wiring.FillTree(Avatar);
        Wiring.Keep(Avatar, "AvatarPrefab");

        // AudioManager's clips: blank placeholders.
        foreach (string name in Enum.GetNames(typeof(Sounds)).Select(n => "Sound" + n).Concat(Enum.GetNames(typeof(Music)).Select(n => "Music" + n)))
        {
            EngineHost.RegisterResource(name, new AudioClip { name = name });
        }

        GameObject net = Wiring.Child(Wiring.PrefabRoot, "NetworkManager");
        NetworkManager = Wiring.Add<PhotonNetworkManager>(net);
        Wiring.FillTree(net);
        Wiring.Keep(net, "NetworkManager");
    }

    // PrefabManager's art: logos, function icons, rarity backgrounds, card faces and the decks.
    public static void FillPrefabManager(PrefabManager manager)
    {
        manager.CardPrefab = Card;
        manager.AvatarPrefab = Avatar;
        // The network manager prefab goes into a field set by name through Wiring.Set, unlike the
        // public fields above it.
        Wiring.Set(manager, "_networkManagerPrefab", NetworkManager);
        manager.CardFront = Wiring.Sprite();
        manager.CardBack = Wiring.Sprite();
        manager.RarityImages = new[] { Wiring.Sprite(), Wiring.Sprite(), Wiring.Sprite(), Wiring.Sprite() };

        IList logos = Wiring.List(manager, "LogoSprites");
        // There is one logo entry per RulesType value, with its art looked up under "<rules>Logo".
        foreach (RulesType rules in Enum.GetValues(typeof(RulesType)))
        {
            logos.Add(new GameLogo { Rules = rules, Logo = Wiring.NamedArt(rules + "Logo") });
        }

        for (int i = 0; i < (int)FunctionType.Count; i++)
        {
            // There is one icon per FunctionType value below Count, with art named after the
            // value.
            manager.FunctionImages.Add(new PrefabManager.FunctionIcon { Type = (FunctionType)i, Image = Wiring.NamedArt(((FunctionType)i).ToString()) });
        }

        manager.CustomDecks = new System.Collections.Generic.List<CustomDeck>();
        // There is one deck per DeckPreset below Count. The loops depend on the enums' numeric
        // order: suits run from 0 through Suit.ALL inclusive and get named textures, and ranks run
        // from JACK through ACE inclusive and get blank textures.
        for (int d = 0; d < (int)DeckPreset.Count; d++)
        {
            var deck = new CustomDeck { Preset = (DeckPreset)d, Front = Wiring.NewTexture() };
            for (int s = 0; s <= (int)Suit.ALL; s++)
            {
                deck.SuitImages.Add(new DeckSuitImg { suit = (Suit)s, img = Wiring.NamedTexture(((Suit)s).ToString()) });
            }
            for (int r = (int)Rank.JACK; r <= (int)Rank.ACE; r++)
            {
                deck.RankImages.Add(new DeckRankImg { rank = (Rank)r, img = Wiring.NewTexture() });
            }
            manager.CustomDecks.Add(deck);
        }
    }
}
