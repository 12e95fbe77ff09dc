/*
 * Holds the game being played in a static property and loads UI text for a language by setting
 * UIStrings properties through reflection from a Resources text asset.
 */
using System.IO;
using System.Text;
using UnityEngine;

static public class GameManager
{
    static public Game CurrGame
    {
        get;
        private set;
    }

    static public GameType GetCurrGameType()
    {
        // Throws NullReferenceException when no game is set, for example after ClearCurrGame.
        return CurrGame.Type;
    }

    static public void ClearCurrGame()
    {
        CurrGame = null;
    }

    static public void CreateNewGame(Game game)
    {
        CurrGame = game;
    }

    static public void InitLanguage(SystemLanguage language)
    {
        RandomNickGenerator.Init(language);
        LoadTextWithLanguage(language);
    }

    static public void SetAppInfo()
    {
        PlayerPrefs.SetString("Version", Application.version);
    }

    static public string GetAppInfo()
    {
        return PlayerPrefs.GetString("Version");
    }

    static bool LoadTextWithLanguage(SystemLanguage language, bool loadDefaultIfError = true)
    {
        string line = string.Empty;

        try
        {
            TextAsset text = Resources.Load(language.ToString()) as TextAsset;
            StreamReader reader = new StreamReader(new MemoryStream(text.bytes), Encoding.UTF8);

            using (reader)
            {
                do
                {
                    line = reader.ReadLine();
                    if (!string.IsNullOrEmpty(line))
                    {
                        line = line.Replace("\n", string.Empty);
                        string[] elements = line.Split(';');
                        // Each line must read PropertyName;Value; a missing asset, an unknown
                        // property name or a line without a semicolon throws and lands in the
                        // catch.
                        typeof(UIStrings).GetProperty(elements[0]).SetValue(null, elements[1],null);                        
                    }
                } while (line != null);
                reader.Close();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message.ToString() + e.StackTrace + " :: " + line);
            // Logs the failing line and retries once with English, passing false so a failing
            // English file returns false instead of recursing; properties already set keep their
            // values.
            return loadDefaultIfError ? LoadTextWithLanguage(SystemLanguage.English, false) : false;
        }
        return true;
    }
}
