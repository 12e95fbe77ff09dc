/*
 * Builds in code the object graphs a Unity scene or prefab would otherwise supply. Components are
 * added by type or by name together with what they need beside them: RequireComponent types,
 * companions listed by name, child parts and a few UI links. Fill walks the serialized fields of
 * the game's own components and data classes and supplies each empty one: empty strings and lists,
 * shared blank art, a UI child for a GameObject, a new child carrying the component for other
 * component types, or a cached inactive template for fields named like prefabs. A depth counter
 * bounds how far newly made objects are filled in turn, and Reset must run before any template is
 * made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Fills the serialized references a scene file would hold: a child object per still-null component
// or GameObject field, blank art for sprites and textures.
public static class Wiring
{
    /// <summary>
    /// DeclaredOnly returns only the fields of one class, so every loop that reads fields walks the
    /// base types itself and each private field is seen once, at the level that declares it.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Only types from this assembly get their fields filled; engine and library components are
    /// left as added.
    /// </summary>
    private static readonly Assembly GameAssembly = typeof(Loader).Assembly;
    /// <summary>
    /// Names are searched in the game assembly first, then in the one that defines GameObject; the
    /// first hit wins.
    /// </summary>
    private static readonly Assembly[] Assemblies = { typeof(Loader).Assembly, typeof(GameObject).Assembly };
    /// <summary>
    /// Misses are cached as null too, so an unknown name is searched only once.
    /// </summary>
    private static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();

    // Companions of a component beyond its RequireComponent attributes, as the prefabs carried them.
    private static readonly Dictionary<string, string[]> Companions = new Dictionary<string, string[]>
    {
        { "Button", new[] { "Image", "AnimationExtension" } },
        { "Toggle", new[] { "Image" } },
        { "Animator", new[] { "Image" } },
        { "RankDemandPanel", new[] { "Canvas", "AnimationExtension" } },
        { "SuitDemandPanel", new[] { "Canvas", "AnimationExtension" } },
        { "FunctionIconUI", new[] { "Canvas" } },
        { "TopPanel", new[] { "Canvas" } },
        { "ParticlesPlayer", new[] { "Camera" } },
        { "ItemAnimation", new[] { "Image" } },
        { "QuestPanel", new[] { "Image", "Button" } },
        { "ScrollCards", new[] { "Scrollbar" } },
        { "ParticleAttractionFx", new[] { "ParticleSystem" } },
        { "AvatarController", new[] { "AvatarAnimController" } },
        { "AvatarAnimController", new[] { "Animator" } },
        { "UIManager", new[] { "Canvas", "PhotonView" } },
        { "Gameplay", new[] { "PhotonView" } },
        { "PlayerObject", new[] { "PhotonView" } },
        { "ScrLogin", new[] { "PlayfabFacebookAuthExample" } },
        { "ScrWinner", new[] { "Image" } },
        { "PackageItemUI", new[] { "Image" } },
        { "AvatarItemUI", new[] { "Image" } },
        { "StageButton", new[] { "Image", "Button" } },
        { "LeaderboardItem", new[] { "Image" } },
        { "FriendItem", new[] { "Image", "Button" } },
        { "RoomItem", new[] { "Image", "Button" } },
        { "CardObject", new[] { "Image" } },
    };

    // Children a component finds with GetComponentInChildren.
    private static readonly Dictionary<string, string> ChildParts = new Dictionary<string, string>
    {
        { "RulePanelUI", "AvatarController" },
    };

    // Components of the GameObject prefabs that src instantiates from serialized GameObject fields.
    private static readonly Dictionary<string, string[]> GameObjectPrefabs = new Dictionary<string, string[]>
    {
        { "_stagePrefab", new[] { "StageButton" } },
        { "_friendItemPrefab", new[] { "FriendItem" } },
        { "_roomItemPrefab", new[] { "RoomItem" } },
        { "AvatarCatalogPrefab", new[] { "CatalogItem" } },
        { "CatalogShelfPrefab", new string[0] },
        { "DeckPanelPrefab", new[] { "DeckPanel" } },
        { "ButtonPrefab", new[] { "Image" } },
        { "_countPrefab", new[] { "Image" } },
        { "_boosterPrefab", new[] { "Image", "Button" } },
        { "AvatarPrefab", new[] { "AvatarController" } },
    };

    /// <summary>
    /// Created lazily and shared by every blank sprite and texture field; Reset drops it so the
    /// next use makes a new one.
    /// </summary>
    private static Texture2D _texture;
    private static Sprite _sprite;
    /// <summary>
    /// Keyed by type name and field name, so two fields with the same name and type anywhere share
    /// one template.
    /// </summary>
    private static readonly Dictionary<string, UnityEngine.Object> Templates = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// Only art made through NamedArt or NamedTexture is recorded here, which lets ArtName tell it
    /// apart from the shared blank art.
    /// </summary>
    private static readonly HashSet<Sprite> NamedSprites = new HashSet<Sprite>();
    private static readonly HashSet<Texture2D> NamedTextures = new HashSet<Texture2D>();

    /// <summary>
    /// Holder for all templates; it is null until Reset runs, and Template needs it.
    /// </summary>
    public static GameObject PrefabRoot { get; private set; }

    public static void Reset()
    {
        // Clears the art and template caches but leaves TypeCache, since the loaded types don't
        // change.
        Templates.Clear();
        NamedSprites.Clear();
        NamedTextures.Clear();
        _texture = null;
        _sprite = null;
        PrefabRoot = new GameObject("[Prefabs]");
        // Inactive, so nothing parented under it gets Awake or OnEnable; DontDestroyOnLoad keeps
        // it across scene loads.
        PrefabRoot.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(PrefabRoot);
    }

    // Makes a finished template an asset: out of the scene, never awoken, cloned by Instantiate.
    public static void Keep(GameObject template, string path)
    {
        // The key becomes part of the resource path, e.g. "Host/GameObject:_stagePrefab" for a
        // template made by Template.
        EngineHost.RegisterResource("Host/" + path, template);
    }

    public static Type FindType(string name)
    {
        Type type;
        if (TypeCache.TryGetValue(name, out type))
        {
            return type;
        }
        foreach (Assembly assembly in Assemblies)
        {
            // Tries an exact full name, then a top-level type of that simple name, then any type
            // of that name, so a nested class can't shadow a top-level one with the same name.
            type = assembly.GetTypes().FirstOrDefault(t => t.FullName == name)
                ?? assembly.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsNested)
                ?? assembly.GetTypes().FirstOrDefault(t => t.Name == name);
            if (type != null)
            {
                break;
            }
        }
        // Stored after the whole search, so a null result is cached as well.
        TypeCache[name] = type;
        return type;
    }

    public static Texture2D Texture()
    {
        // Unity's null check also treats a destroyed texture as missing, so it gets made again.
        if (_texture == null)
        {
            _texture = NewTexture();
        }
        return _texture;
    }

    public static Texture2D NewTexture()
    {
        // An 8 by 8 texture, which the 64 white pixels fill exactly; Apply uploads them.
        var texture = new Texture2D(8, 8);
        texture.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
        texture.Apply();
        return texture;
    }

    public static Sprite Sprite()
    {
        if (_sprite == null)
        {
            _sprite = Sprite(Texture());
        }
        return _sprite;
    }

    public static Sprite Sprite(Texture2D texture)
    {
        // The sprite covers the whole texture, with its pivot in the middle.
        return UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
    }

    // Art whose look tells the state (stars, locks): `screen` shows its name where an image shows it.
    public static Sprite NamedArt(string name)
    {
        // Each call makes a new sprite over the shared texture, so every name stays on its own
        // sprite object.
        Sprite sprite = Sprite(Texture());
        sprite.name = name;
        NamedSprites.Add(sprite);
        return sprite;
    }

    // A texture the game makes its sprites from (a suit): `screen` shows its name too.
    public static Texture2D NamedTexture(string name)
    {
        // Gets its own texture, unlike NamedArt, so sprites the game cuts from it keep the name
        // through sprite.texture.
        Texture2D texture = NewTexture();
        texture.name = name;
        NamedTextures.Add(texture);
        return texture;
    }

    public static string ArtName(Sprite sprite)
    {
        // A named sprite gives its own name; otherwise a sprite cut from a named texture gives
        // that texture's name; any other sprite, or null, gives null.
        return sprite == null ? null : NamedSprites.Contains(sprite) ? sprite.name
            : NamedTextures.Contains(sprite.texture) ? sprite.texture.name : null;
    }

    public static GameObject Root(string name)
    {
        var go = new GameObject(name);
        // Starts inactive so components added while building don't Awake before the tree is
        // complete.
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale at their defaults
        // instead of compensating for the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)Add(go, typeof(T));
    }

    public static Component Add(GameObject go, string typeName)
    {
        Type type = FindType(typeName);
        // An unknown name yields null instead of throwing, so a companion whose type isn't loaded
        // is skipped.
        return type == null ? null : Add(go, type);
    }

    // The component (existing or new) with the components it needs beside it.
    public static Component Add(GameObject go, Type type)
    {
        // Returning the existing component avoids duplicates and stops the recursion when two
        // components list the same companion.
        Component existing = go.GetComponent(type);
        if (existing != null)
        {
            return existing;
        }
        foreach (object require in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            // RequireComponent keeps its types in fields; every field holding a Type is added
            // first, except Transform kinds, which every GameObject already has.
            foreach (FieldInfo f in require.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.GetValue(require) is Type t && !typeof(Transform).IsAssignableFrom(t))
                {
                    Add(go, t);
                }
            }
        }
        // Every MonoBehaviour of the game also gets a CanvasGroup and an Animator beside it.
        if (type.Assembly == GameAssembly && typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            Add(go, "CanvasGroup");
            Add(go, "Animator");
        }
        // Walks up to Component, so a subclass also gets the companions listed under the simple
        // names of its base classes.
        for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
        {
            string[] extra;
            if (Companions.TryGetValue(t.Name, out extra))
            {
                foreach (string name in extra)
                {
                    Add(go, name);
                }
            }
        }
        // Added only after its requirements and companions, so those already exist when it
        // arrives.
        Component c = go.AddComponent(type);
        string childPart;
        if (ChildParts.TryGetValue(type.Name, out childPart))
        {
            // The child part goes on a new child named after its type, where
            // GetComponentInChildren finds it.
            Make(go, childPart, childPart);
        }
        // Runs only for a newly added component; an existing one returned above is not completed
        // again.
        Complete(c);
        return c;
    }

    public static T Make<T>(GameObject parent, string name) where T : Component
    {
        return Add<T>(Child(parent, name));
    }

    public static Component Make(GameObject parent, string name, string typeName)
    {
        return Add(Child(parent, name), typeName);
    }

    public static TMPro.TextMeshProUGUI Label(GameObject parent, string name = "Text")
    {
        return Make<TMPro.TextMeshProUGUI>(parent, name);
    }

    // The parts a UI component of the stand-ins needs that its own fields don't give.
    private static void Complete(Component c)
    {
        switch (c.GetType().Name)
        {
            case "Button":
            case "Toggle":
                // The Image was added before as a companion of Button and Toggle, so it is there
                // to become the target graphic.
                Set(c, "targetGraphic", c.GetComponent<UnityEngine.UI.Image>());
                // A label is made only when none exists beneath, so the UI gets one text child and
                // no more.
                if (c.GetComponentInChildren<TMPro.TextMeshProUGUI>() == null)
                {
                    Label(c.gameObject);
                }
                break;
            case "ScrollRect":
                // An existing content or viewport is kept; only a null one gets a new child.
                if (Get(c, "content") == null)
                {
                    Set(c, "content", Child(c.gameObject, "Content").transform);
                }
                if (Get(c, "viewport") == null)
                {
                    Set(c, "viewport", Child(c.gameObject, "Viewport").transform);
                }
                break;
        }
    }

    // A GameObject field: a child with the usual UI parts.
    public static GameObject UIObject(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        Add(go, "Image");
        Add(go, "CanvasGroup");
        Add(go, "Animator");
        // Button's companion Image is already present by now, so no second Image is added.
        Add(go, "Button");
        return go;
    }

    public static void FillTree(GameObject root, int depth = 3)
    {
        // Copied to a list first because filling adds children and components while the loop runs;
        // those new ones aren't visited here.
        foreach (Component c in root.GetComponentsInChildren<Component>(true).ToList())
        {
            // Each component starts at the full depth, e.g. depth 3 lets the fields of a newly
            // made child be filled two further levels down.
            Fill(c, depth);
        }
    }

    public static void Fill(Component c, int depth = 3)
    {
        // Engine and library components, and null, are skipped.
        if (c == null || c.GetType().Assembly != GameAssembly)
        {
            return;
        }
        FillObject(c, c.gameObject, depth);
    }

    private static bool IsSerialized(FieldInfo f)
    {
        // Follows Unity's serialization rules: static, readonly, const and NonSerialized fields
        // are never filled.
        if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
        {
            return false;
        }
        // Backing fields of auto-properties are skipped, even when marked with SerializeField.
        if (f.Name.Contains("k__BackingField"))
        {
            return false;
        }
        // Any remaining field counts when it is public or marked SerializeField.
        return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
    }

    private static bool IsData(Type t)
    {
        // Only the game's own [Serializable] classes and structs are filled as nested data;
        // strings, enums, primitives, delegates and Unity objects take other branches or stay as
        // they are.
        return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && t.Assembly == GameAssembly
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false);
    }

    private static void FillObject(object target, GameObject owner, int depth)
    {
        // Stops at the first base type outside the game assembly, so MonoBehaviour and engine
        // fields are never touched.
        for (Type t = target.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields).Where(IsSerialized))
            {
                object value = f.GetValue(target);
                object filled = FillValue(f.FieldType, f.Name, value, owner, depth);
                // A field is written back only when FillValue returned a different object, e.g. a
                // new list for a null one.
                if (!ReferenceEquals(filled, value))
                {
                    f.SetValue(target, filled);
                }
            }
        }
    }

    private static bool IsMissing(object value)
    {
        // Also true for a destroyed Unity object, which compares equal to null though the
        // reference is set.
        return value == null || (value is UnityEngine.Object o && o == null);
    }

    private static object FillValue(Type type, string name, object value, GameObject owner, int depth)
    {
        if (type == typeof(string))
        {
            return value ?? string.Empty;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // Present references are kept, and at depth 0 a missing one stays null; this is what
            // ends the recursion.
            if (!IsMissing(value) || depth <= 0)
            {
                return value;
            }
            return MakeReference(type, name, owner, depth);
        }
        if (type.IsArray)
        {
            if (value == null)
            {
                // A null array becomes an empty one of the element type; a present one keeps its
                // length and only its items are filled.
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            FillItems((IList)value, type.GetElementType(), name, owner, depth);
            return value;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            // A null List<T> becomes a new empty list, while items of an existing one are filled
            // in place.
            if (value == null)
            {
                value = Activator.CreateInstance(type);
            }
            FillItems((IList)value, type.GetGenericArguments()[0], name, owner, depth);
            return value;
        }
        // Nested data is filled one level shallower, e.g. depth 3 on a component gives depth 2 for
        // the fields of its data class.
        if (IsData(type) && depth > 0)
        {
            if (value == null)
            {
                // Abstract types and classes without a parameterless constructor stay null;
                // structs are always creatable.
                if (type.IsAbstract || (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null))
                {
                    return null;
                }
                // Passing true lets a non-public constructor be used.
                value = Activator.CreateInstance(type, true);
            }
            FillObject(value, owner, depth - 1);
            return value;
        }
        // A null field of a concrete UnityEngine.Events type with a parameterless constructor,
        // such as UnityEvent, gets a new instance.
        if (value == null && type.Namespace == "UnityEngine.Events" && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
        {
            return Activator.CreateInstance(type);
        }
        return value;
    }

    private static void FillItems(IList list, Type itemType, string name, GameObject owner, int depth)
    {
        for (int i = 0; i < list.Count; i++)
        {
            object item = list[i];
            object filled = FillValue(itemType, name, item, owner, depth);
            // Value-type items are always written back, because the filled value is a separate
            // boxed copy of the list item.
            if (!ReferenceEquals(filled, item) || itemType.IsValueType)
            {
                list[i] = filled;
            }
        }
    }

    private static object MakeReference(Type type, string name, GameObject owner, int depth)
    {
        // Every sprite and texture field shares the same blank art.
        if (type == typeof(Sprite))
        {
            return Sprite();
        }
        if (type == typeof(Texture2D) || type == typeof(Texture))
        {
            return Texture();
        }
        // A name containing "prefab" in any case, like "_roomItemPrefab" or "DeckPanelPrefab", or
        // the name ScoreBoardRow, gets a shared template instead of a child.
        if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name == "ScoreBoardRow")
        {
            return Template(type, name, depth);
        }
        if (type == typeof(GameObject))
        {
            // Other GameObject fields get a new child with an image, canvas group, animator and
            // button.
            GameObject go = UIObject(owner, name);
            return go;
        }
        // Other asset types, such as materials, and abstract component types stay null.
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
        {
            return null;
        }
        GameObject child = Child(owner, name);
        // Transform-typed fields take the new child's own transform; other types get the component
        // added with its requirements.
        Component c = typeof(Transform).IsAssignableFrom(type) ? child.transform : Add(child, type);
        // Text and transform fields are returned as they are, without filling further.
        if (type == typeof(TMPro.TextMeshProUGUI) || type == typeof(Transform) || type == typeof(RectTransform))
        {
            return c;
        }
        foreach (Component part in child.GetComponents<Component>().ToList())
        {
            if (part.GetType().Assembly == GameAssembly)
            {
                // Fills every game component on the new child, companions and requirements
                // included, one level shallower than the field that asked for it.
                FillObject(part, child, depth - 1);
            }
        }
        return c;
    }

    // An inactive template kept out of the scene, so that Instantiate clones it.
    private static UnityEngine.Object Template(Type type, string name, int depth)
    {
        // For example, a GameObject field named "_stagePrefab" gives the key
        // "GameObject:_stagePrefab".
        string key = type.Name + ":" + name;
        UnityEngine.Object template;
        // A cached template is reused unless it has been destroyed, in which case it is built
        // again.
        if (Templates.TryGetValue(key, out template) && template != null)
        {
            return template;
        }
        // Hung under the inactive PrefabRoot so the template never wakes; Reset must have made
        // PrefabRoot first.
        GameObject go = Child(PrefabRoot, name);
        if (type == typeof(GameObject))
        {
            string[] parts;
            if (name == "ScoreBoardRow")
            {
                // A score-board row gets an image and two labels, Nick and Score.
                Add(go, "Image");
                Label(go, "Nick");
                Label(go, "Score");
            }
            else if (GameObjectPrefabs.TryGetValue(name, out parts))
            {
                foreach (string part in parts)
                {
                    // A listed prefab gets its listed components; an unlisted GameObject prefab
                    // name yields a bare object.
                    Add(go, part);
                }
                if (name == "ButtonPrefab" || name == "_countPrefab" || name == "_boosterPrefab")
                {
                    // These three prefabs also get an inner Icon child with an image and a label.
                    GameObject inner = Child(go, "Icon");
                    Add(inner, "Image");
                    Label(inner);
                }
            }
            template = go;
        }
        else
        {
            // A component-typed prefab field gets that component on the template object, and the
            // component itself is cached and returned.
            template = typeof(Transform).IsAssignableFrom(type) ? go.transform : Add(go, type);
        }
        // The whole template tree is filled at the same depth as the field that asked for it.
        FillTree(go, depth);
        // The GameObject is registered even when the field wants a component on it.
        Keep(go, key);
        Templates[key] = template;
        return template;
    }

    public static void Set(object target, string member, object value)
    {
        // Walks base types because the flags see one class at a time; at each level a field wins
        // over a property of the same name.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Fields);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
            PropertyInfo p = t.GetProperty(member, Fields);
            // A property counts only with a setter, private ones included.
            if (p != null && p.GetSetMethod(true) != null)
            {
                p.SetValue(target, value);
                return;
            }
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    public static object Get(object target, string member)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Fields);
            if (f != null)
            {
                return f.GetValue(target);
            }
            PropertyInfo p = t.GetProperty(member, Fields);
            // A property counts only with a getter, private ones included.
            if (p != null && p.GetGetMethod(true) != null)
            {
                return p.GetValue(target);
            }
        }
        // Thrown when no level declares a matching field or property.
        throw new MissingMemberException(target.GetType().Name, member);
    }

    // A new instance of a [Serializable] data class (public or not) with its fields set.
    public static object Data(Type type, params object[] fieldsAndValues)
    {
        // Arguments alternate member name and value, e.g. Data(t, "Round", 1, "Index", 0) sets two
        // members; an odd count throws at the last name.
        object item = Activator.CreateInstance(type, true);
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            Set(item, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
        }
        return item;
    }

    public static IList List(object target, string member)
    {
        IList list = (IList)Get(target, member);
        if (list == null)
        {
            // A null list is replaced by a new one of the field's declared type, found by walking
            // the base types, and stored back so later calls get the same list.
            Type type = null;
            for (Type t = target.GetType(); t != null && type == null; t = t.BaseType)
            {
                type = t.GetField(member, Fields)?.FieldType;
            }
            list = (IList)Activator.CreateInstance(type);
            Set(target, member, list);
        }
        return list;
    }
}
