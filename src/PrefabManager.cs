/*
 * Central registry of scene-configured assets for cards, decks, avatars, logos, icons and network
 * prefabs, reached by static getters through the singleton Instance. Awake loads each costume
 * preset from Resources and prebuilds default card sprites by layering the Default deck's front
 * under each suit image, so the costume and default-card getters work only after Awake has run.
 * Deck lookups fall back to the Default deck in some cases. Most other getters return the first
 * matching list entry or an instantiated copy of a prefab or sprite. MakeTexture composites layers
 * of mixed sizes, centring each one on the first layer's dimensions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a suit with its image inside a CustomDeck; lookups take the first entry with a matching
/// suit.
/// </summary>
[Serializable]
public class DeckSuitImg
{
    public Suit suit;
    public Texture2D img;
}

[Serializable]
public class CustomDeck
{
    /// <summary>
    /// Key used by the static deck lookups; List.Find returns the first deck with a given preset,
    /// so later duplicates are never reached.
    /// </summary>
    public DeckPreset Preset;
    /// <summary>
    /// Base layer drawn under the suit image when the default card sprites are built.
    /// </summary>
    public Texture2D Front;
    public List<DeckSuitImg> SuitImages = new List<DeckSuitImg>();
    public List<DeckRankImg> RankImages = new List<DeckRankImg>();
}

[Serializable]
public class GameLogo
{
    public RulesType Rules;
    public Sprite Logo;
}

public class
    PrefabManager : Singleton<PrefabManager>
{
    public CardObject CardPrefab;

    /// <summary>
    /// Searched by GetSpriteForLogotype, where the first entry whose Rules matches wins.
    /// </summary>
    [SerializeField] private List<GameLogo> LogoSprites = new List<GameLogo>();
    [Serializable]
    public class FunctionIcon
    {
        public FunctionType Type;
        public Sprite Image;
    }

    public List<FunctionIcon> FunctionImages = new List<FunctionIcon>();
    /// <summary>
    /// Indexed directly by rarity value; GetCostumeRarity yields 0 to 3, so four entries cover
    /// every preset.
    /// </summary>
    public Sprite[] RarityImages;

    // Default
    public Sprite CardFront;

    public Sprite CardBack;

    public GameObject AvatarPrefab;

    /// <summary>
    /// Needs a DeckPreset.Default entry, because the suit and front lookups fall back to it.
    /// </summary>
    public List<CustomDeck> CustomDecks;

    /// <summary>
    /// Awake fills this with one loaded AvatarCostumeSet for each preset index below
    /// CostumePreset.Count, in enum order.
    /// </summary>
    public List<AvatarCostumeSet> _costumes = new List<AvatarCostumeSet>();

    [Serializable]
    public class SkinSet
    {
        public CostumePart Type;
        public Image Image;
    }

    /// <summary>
    /// Composite sprites built in Awake, one per suit; GetDefaultCardSprite hands out copies of
    /// these.
    /// </summary>
    private List<DefaultCard> _defaultCards = new List<DefaultCard>();

    //---------------------------------------------------------------------
    // Photon
    //---------------------------------------------------------------------
    [SerializeField] private PhotonNetworkManager _networkManagerPrefab;
    /// <summary>
    /// Read-only to callers; GetNetworkPrefab instantiates a fresh copy instead of handing out this
    /// prefab.
    /// </summary>
    public PhotonNetworkManager NetworkManagerPrefab
    {
        get { return _networkManagerPrefab; }
        private set { _networkManagerPrefab = value; }
    }

    //---------------------------------------------------------------------
    // Game logo
    //---------------------------------------------------------------------

    public Sprite GetSpriteForLogotype(RulesType rules)
    {
        Debug.Log(rules);
        Debug.Log(LogoSprites.Find(x => x.Rules == rules));
        return LogoSprites.Find(x => x.Rules == rules).Logo;
    }

    public class DefaultCard
    {
        public Suit Suit;
        public Sprite DefaultSprite;

        public DefaultCard(Suit suit, Sprite sprite)
        {
            Suit = suit;
            DefaultSprite = sprite;
        }
    }

    //---------------------------------------------------------------------
    // Awake
    //---------------------------------------------------------------------
    public void Awake()
    {
        Debug.Log("AWAKE COSTUMES");
        // Walks enum values from 0 to Count - 1 by integer cast, so CostumePreset must be numbered
        // contiguously from zero with Count after the real presets.
        for (int i = 0; i < (int) CostumePreset.Count; i++)
        {
            CostumePreset preset = (CostumePreset) i;
            string path = Path.Combine("Presets", preset.ToString());
            // Builds the Resources path Presets/<Name>/<Name>, so for example the preset Pirate is
            // loaded from Presets/Pirate/Pirate.
            path = Path.Combine(path, preset.ToString());
            GameObject prefab = Resources.Load(path) as GameObject;
            AvatarCostumeSet costume = prefab.GetComponent<AvatarCostumeSet>();
            // Stamps the preset onto the loaded component so that later Find calls on x.Preset can
            // match it.
            costume.SetPreset(preset);
            _costumes.Add(costume);
        }

        // Suit values 0 to 3 are built in this loop, and Suit.ALL is added separately after it.
        for (int i = 0; i < 4; i++)
        {
            Suit currSuit = (Suit) i;
            AddDefaultSuit(currSuit);
        }

        AddDefaultSuit(Suit.ALL);
    }

    /// <summary>
    /// Builds a two-layer card: the Default deck front first, then the suit image on top,
    /// composited by MakeTexture and wrapped as a sprite.
    /// </summary>
    private void AddDefaultSuit(Suit suit)
    {
        List<Texture2D> layers = new List<Texture2D>();
        layers.Add(GetCustomDeckFrontTexture(DeckPreset.Default));

        layers.Add(GetCustomDeckTexture(DeckPreset.Default, suit));

        DefaultCard card = new DefaultCard(suit, PrefabManager.MakeSprite(MakeTexture(layers)));
        _defaultCards.Add(card);
    }

    public static CardObject GetCardObject(Transform parent = null)
    {
        // With no parent, Instantiate places the card at the scene root.
        return GameObject.Instantiate(Instance.CardPrefab, parent);
    }

    [SerializeField]
    private List<BackgroundColor> _bgColors;

    public static Texture2D GetCustomDeckTexture(DeckPreset type, Rank rank)
    {
        // Gives null when the preset has no deck and null when that deck has no image for the
        // rank; unlike the suit overload, there is no Default fallback.
        CustomDeck currDeck = Instance.CustomDecks.Find(x => x.Preset == type);
        if (currDeck == null)
        {
            return null;
        }

        DeckRankImg rankImg = currDeck.RankImages.Find(x => x.rank == rank);
        if(rankImg != null)
            return rankImg.img;
        return null;
    }
    
    public static Texture2D GetCustomDeckTexture(DeckPreset type, Suit suit)
    {
        CustomDeck currDeck = Instance.CustomDecks.Find(x => x.Preset == type);
        if (currDeck == null)
        {
            return null;
        }

        // A deck that exists but lacks this suit falls through to the Default deck's image, while
        // a missing deck still returns null above.
        DeckSuitImg suitImg = currDeck.SuitImages.Find(x => x.suit == suit);
        if (suitImg != null)
        {
            return suitImg.img;
        }

        Debug.Log("CANT FIND IMG - GET DEFAULT");

        // This fallback expects the Default deck to exist and to hold an image for the suit.
        currDeck = Instance.CustomDecks.Find(x => x.Preset == DeckPreset.Default);
        suitImg = currDeck.SuitImages.Find(x => x.suit == suit);
        Debug.Log("X: " + suitImg.img);
        return suitImg.img;
    }

    public static Texture2D GetCustomDeckFrontTexture(DeckPreset type)
    {
        CustomDeck currDeck = Instance.CustomDecks.Find(x => x.Preset == type);
        // An unknown preset uses the Default deck's front instead.
        if (currDeck == null)
        {
            currDeck = Instance.CustomDecks.Find(x => x.Preset == DeckPreset.Default);
        }

        return currDeck.Front;
    }

    public static Sprite GetDefaultCardSprite(Suit suit)
    {
        // Instantiate clones the prebuilt sprite, so each caller gets its own Sprite object.
        return GameObject.Instantiate(Instance._defaultCards.Find(x => x.Suit == suit).DefaultSprite);
    }

    public static Sprite GetCardFrontSprite()
    {
        return GameObject.Instantiate(Instance.CardFront);
    }

    public static Sprite GetCardBackSprite()
    {
        return GameObject.Instantiate(Instance.CardBack);
    }

    public static GameObject GetAvatar()
    {
        return GameObject.Instantiate(Instance.AvatarPrefab);
    }

    public static AvatarCostumeSet GetAvatarCostume(CostumePreset preset)
    {
        // Random is not looked up; callers get a newly constructed AvatarCostumeSet instead.
        if (preset == CostumePreset.Random)
            return new AvatarCostumeSet();

        // Null when no loaded costume carries this preset.
        return Instance._costumes.Find(x => x.Preset == preset);
    }

    public static PlayerAvatar GetAvatarFromCostumePreset(CostumePreset costumePreset)
    {
        return new PlayerAvatar(costumePreset);
    }

    public static Sprite GetAvatarBackgroundByRarity(int rarity)
    {
        // The rarity indexes RarityImages directly; the expected values come from
        // GetCostumeRarity.
        return Instance.RarityImages[rarity];
    }

    public static Sprite GetCostumePart(CostumePreset costumePreset, CostumePart part)
    {
        AvatarCostumeSet costume = Instance._costumes.Find(x => x.Preset == costumePreset);
        // When the preset is not among the loaded costumes, the first loaded costume stands in.
        if (costume == null && Instance._costumes != null && Instance._costumes.Count > 0)
            costume = Instance._costumes[0];

        return costume.GetSpriteByType(part);
    }

    public static Sprite GetFunctionSprtie(FunctionType function)
    {
        // Uses the first icon whose type matches.
        return Instance.FunctionImages.Find(x => x.Type == function).Image;
    }

    [SerializeField] private List<ParticleSystem> _packageParticles;

    public static ParticleSystem GetParticlesForPackage(int packageId)
    {
        // packageId is a list index; ids at or beyond the list count yield null instead of a
        // particle system.
        if (packageId < Instance._packageParticles.Count)
        {
            return Instantiate(Instance._packageParticles[packageId]);
        }

        return null;
    }


    /// <summary>
    /// Maps each listed preset to a rarity tier from 1 to 3; any preset not listed is tier 0.
    /// </summary>
    public static int GetCostumeRarity(CostumePreset preset)
    {
        switch (preset)
        {
            case CostumePreset.Artist:
            case CostumePreset.Chinese:
            case CostumePreset.Goblin:
            case CostumePreset.Indian:
            case CostumePreset.Jude:
            case CostumePreset.Mongol:
            case CostumePreset.Muslim:
            case CostumePreset.Ogre:
            case CostumePreset.Pirate:
            case CostumePreset.RedHaired:
            case CostumePreset.Samurai:
            case CostumePreset.RedheadLady:
            case CostumePreset.Ribbon:
            case CostumePreset.Zombie:
            case CostumePreset.Witch:
            case CostumePreset.Frankie:
            case CostumePreset.Skeleton:
            case CostumePreset.Woman04:
                return 1;

            case CostumePreset.Ninja:
            case CostumePreset.Racer:
            case CostumePreset.Kitty:
            case CostumePreset.PinkLady:
            case CostumePreset.Geisha:
            case CostumePreset.Vampire:
            case CostumePreset.Man03:
                return 2;

            case CostumePreset.Devil:
            case CostumePreset.Hippie:
            case CostumePreset.Profesor:
            case CostumePreset.Rogue:
            case CostumePreset.PinupGirl:
            case CostumePreset.Angel:
                return 3;

            default:
                return 0;
        }
    }

    public static PhotonNetworkManager GetNetworkPrefab()
    {
        return Instantiate(Instance._networkManagerPrefab);
    }

    /// <summary>
    /// Composites the layers bottom to top onto a new RGBA32 texture sized like layers[0]. An empty
    /// list yields Unity's shared white texture, and a single layer is returned as it is rather
    /// than copied, so callers get a newly made texture only from two layers up.
    /// </summary>
    public static Texture2D MakeTexture(List<Texture2D> layers)
    {
        if (layers.Count == 0)
        {
            Debug.LogError("No image layer information in array!");
            return Texture2D.whiteTexture;
        }

        if (layers.Count == 1)
        {
            Debug.Log("Only one image layer present. Are you sure you need to make a texture?");
            return layers[0];
        }

        Texture2D newImg = new Texture2D(layers[0].width, layers[0].height, TextureFormat.RGBA32, false);
        Color[] newImgColors = new Color[newImg.width * newImg.height];

        Color[][] snipLayerColors = new Color[layers.Count][];


        for (int i = 0; i < layers.Count; i++)
        {
            // Layer 0 defines the canvas, and layers of the same size need no adjustment.
            if (i == 0 || layers[i].width == newImg.width && layers[i].height == newImg.height)
            {
                snipLayerColors[i] = layers[i].GetPixels();
            }
            else
            {
                // Other layers are centred: a larger dimension is cropped from its middle and a
                // smaller one is padded. For example, a 120x80 layer on a 100x100 canvas gives
                // fromX 10, snipW 100, toX 0, fillW 100, fromY 0, snipH 80, toY 10 and fillH 80,
                // so a 100x80 strip is placed 10 pixels up in a cleared 100x100 texture.
                int fromX = layers[i].width > newImg.width ? (layers[i].width - newImg.width) / 2 : 0;
                int snipW = layers[i].width > newImg.width ? newImg.width : layers[i].width;

                int toX = layers[i].width < newImg.width ? (newImg.width - layers[i].width) / 2 : 0;
                int fillW = layers[i].width < newImg.width ? layers[i].width : newImg.width;

                int fromY = layers[i].height > newImg.height ? (layers[i].height - newImg.height) / 2 : 0;
                int snipH = layers[i].height > newImg.height ? newImg.height : layers[i].height;

                int toY = layers[i].height < newImg.height ? (newImg.height - layers[i].height) / 2 : 0;
                int fillH = layers[i].height < newImg.height ? layers[i].height : newImg.height;


                Color[] snip = layers[i].GetPixels(fromX, fromY, snipW, snipH);
                // A layer that is wider and at least as tall yields a snip that is already exactly
                // canvas-sized, so padding is skipped.
                if (layers[i].width > newImg.width && layers[i].height >= newImg.height)
                {
                    snipLayerColors[i] = snip;
                }
                else
                {
                    // The padding goes onto a fully transparent texture, so the area outside the
                    // layer leaves the lower layers untouched when compositing.
                    Texture2D fillImg = ClearTexture(newImg.width, newImg.height);
                    fillImg.SetPixels(toX, toY, fillW, fillH, snip);
                    snipLayerColors[i] = fillImg.GetPixels();
                    // The temporary texture is needed only for its pixel array, so it is destroyed
                    // straight away.
                    Destroy(fillImg);
                }
            }

        }

        for (int i = 0; i < newImg.width; i++)
        {
            for (int j = 0; j < newImg.height; j++)
            {
                // The pixel arrays are row-major, so i + j * width addresses column i of row j in
                // every layer alike.
                int index = i + j * newImg.width;
                for (int k = 0; k < layers.Count; k++)
                {
                    Color currColor = snipLayerColors[k][index];
                    // Fully opaque pixels replace what lies beneath, partly transparent ones are
                    // blended, and fully transparent ones are skipped; newImgColors starts as
                    // transparent black.
                    if (currColor.a == 1f)
                    {
                        newImgColors[index] = currColor;
                    }
                    else if (currColor.a > 0f)
                    {
                        newImgColors[index] = NormalBlend(newImgColors[index], currColor);
                    }
                }
            }
        }

        newImg.SetPixels(newImgColors);
        newImg.Apply();
        newImg.wrapMode = TextureWrapMode.Clamp;
        newImg.filterMode = FilterMode.Trilinear;

        return newImg;
    }


    /// <summary>
    /// A new Color array holds all-zero colours, which is transparent black; the padding in
    /// MakeTexture depends on this.
    /// </summary>
    private static Texture2D ClearTexture(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        Color[] buffer = new Color[width * height];
        texture.SetPixels(buffer);
        return texture;
    }

    public static Sprite MakeSprite(Texture2D texture)
    {
        // The sprite spans the whole texture, with its pivot at the centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
    }

    /// <summary>
    /// Source-over blend of un-premultiplied colours: the result alpha is srcAlpha plus dest alpha
    /// scaled by (1 - srcAlpha), and the colour is the alpha-weighted average. MakeTexture calls
    /// this only with a src alpha above zero, so the divisor is never zero. Example: opaque red
    /// under blue at 0.5 gives weights of 0.5 and 0.5, so the result is (0.5, 0, 0.5) with alpha 1.
    /// </summary>
    private static Color NormalBlend(Color dest, Color src)
    {
        float srcAlpha = src.a;
        float destAlpha = (1 - srcAlpha) * dest.a;
        Color destWeighted = dest * destAlpha;
        Color srcWeighted = src * srcAlpha;
        Color result = (destWeighted + srcWeighted) / (srcAlpha + destAlpha);
        result.a = srcAlpha + destAlpha;
        return result;
    }

    /// <summary>
    /// Pixels whose red channel is exactly 1 take applyColor outright; all other pixels are tinted
    /// by component-wise multiplication.
    /// </summary>
    private static Color ApplyColorToPixel(Color pixel, Color applyColor)
    {
        if (pixel.r == 1f)
            return applyColor;
        
        return pixel * applyColor;
    }

}
