/*
 * Saves and loads GameManager's SaveData in Google Play Games saved games. A save serializes a
 * snapshot to XML, wraps it in GameData with the play time, and sends it through slot selection,
 * open and commit callbacks. A load goes the same way, reads the bytes, parses them and passes the
 * XML to GameManager.LoadData. The shared isSaving flag, set before the picker opens, tells the
 * callbacks which way to go. coverGO stays visible from the start of the flow until a callback
 * ends it.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class CloudManager : MonoBehaviour {

    public GameObject coverGO;

    /// <summary>
    /// Holds the payload string along with the play time built up across sessions; its byte form is
    /// "GDv1:&lt;data&gt;:&lt;milliseconds&gt;".
    /// </summary>
    public class GameData
    {
        static readonly string HEADER = "GDv1";
        TimeSpan playingTime;
        DateTime loadedTime;
        string data;
        string state;

        public GameData(string _initData)
        {
            data = _initData;
            state = "Initialized, modified";
            playingTime = new TimeSpan();
            loadedTime = DateTime.Now;
        }

        public TimeSpan TotalPlayingTime
        {
            get
            {
                // Stored time plus time since loadedTime: 60000 ms loaded from a save and 30 s
                // since then gives 90 s.
                TimeSpan delta = DateTime.Now.Subtract(loadedTime);
                return playingTime.Add(delta);
            }
        }

        public override string ToString()
        {
            // FromString splits on ':' and keeps only bits[1] as data, so data must not contain
            // ':' or it would be cut short and the time field would move.
            string serialized = HEADER + ":" + data;
            serialized = serialized + ":"
                + TotalPlayingTime.TotalMilliseconds;
            return serialized;
        }

        public byte[] ToBytes()
        {
            // ToBytes and FromBytes both use Encoding.Default, so bytes written here decode with
            // the same encoding.
            return Encoding.Default.GetBytes(ToString());
        }

        public static GameData FromBytes(byte[] bytes)
        {
            return FromString(Encoding.Default.GetString(bytes));
        }

        public static GameData FromString(string _s)
        {
            GameData result = new GameData("initializing from string");
            string[] bits = _s.Split(':');
            // A missing header gives back the placeholder object, with "initializing from string"
            // as its data, and does not throw.
            if (!bits[0].StartsWith(HEADER))
            {
                Debug.LogError("Failed to parse game data from: " + _s);
                return result;
            }
            result.data = bits[1];
            // A missing third field throws, and so does one that isn't a number; a negative value
            // becomes zero play time.
            double ms = double.Parse(bits[2]);
            result.playingTime = TimeSpan.FromMilliseconds(ms > 0 ? ms : 0);
            // loadedTime restarts at parse time, so TotalPlayingTime adds only play since this
            // load to the stored total.
            result.loadedTime = DateTime.Now;
            result.state = "Loaded successfully";
            return result;
        }

        public string Data
        {
            get { return data; }
            // Each set adds ", modified" to state, so state grows with every save.
            set { data = value; state += ", modified";  }
        }

        public string State
        {
            get { return state; }
            set { state = value; }
        }
    }
    GameData gameData;
    /// <summary>
    /// Read by OnSavedGameSelected and OnSavedGameOpened to choose between writing and reading; it
    /// must be set before the picker opens.
    /// </summary>
    bool isSaving;
    string xmlstring;
    void Start () {
        gameData = new GameData("New game");

        PlayGamesPlatform.Instance.Authenticate((bool _success) =>
        {
            if (_success)
                gameData.State = "Authenticated";
            else
                Debug.LogWarning("Authentication failed!");
        });
    }

    public void ShowUI()
    {
        ShowSelectUI();
    }

    private void ShowSelectUI()
    {
        // Picker that shows up to 2 saves, with delete allowed and no new slot; the selection then
        // goes on using whatever isSaving holds at that moment.
        uint maxNumToDisplay = 2;
        bool allowCreateNew = false;
        bool allowDelete = true;
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game", maxNumToDisplay, allowCreateNew, allowDelete, OnSavedGameSelected);
    }

    public void CloudSave()
    {
        // The snapshot is taken here, so game changes made while the player picks a slot are not
        // in this save.
        xmlstring = objectToString(GameManager.instance.SnapData());
        gameData.Data = xmlstring;
        coverGO.SetActive(true);
        isSaving = true;
        ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select Slot to Save", 1, true, true, OnSavedGameSelected);
    }

    public void dataPackTest()
    {
        GameManager.SaveData sd = GameManager.instance.SnapData();
        xmlstring = objectToString(sd);
        Debug.Log("CloudSave::::" + xmlstring);
    }

    public void CloudLoad()
    {
        isSaving = false;
        ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select Slot to Load", 1, false, false, OnSavedGameSelected);
        coverGO.SetActive(true);
    }

    public void dataUnPackTest()
    {
        GameManager.SaveData sd = GameManager.instance.SnapData();
        xmlstring = objectToString(sd);
        GameManager.SaveData pData2 = stringToObject(xmlstring);
        Debug.Log("pData2::::" + pData2);
    }

    public void OnSavedGameSelected(SelectUIStatus _status,
                                     ISavedGameMetadata _game)
    {
        if (_status == SelectUIStatus.SavedGameSelected)
        {
            string name = _game.Filename;
            if (isSaving)
            {
                // A new slot can come back with no file name, so one is made from the current
                // time's ToBinary value.
                if (name == null || name.Length == 0)
                    name = "save" + DateTime.Now.ToBinary();
                
            }

            if (isSaving)
            {
                gameData.State = "Saving to " + name;
            }
            else
            {
                gameData.State = "Loading from " + name;
            }
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(name, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
        }
        else
        {
            Debug.LogWarning("Error selecting save game: " + _status);
            coverGO.SetActive(false);
        }
    }

    public void OnSavedGameOpened(SavedGameRequestStatus _status,
                                   ISavedGameMetadata _game)
    {
        if (_status == SavedGameRequestStatus.Success)
        {
            if (isSaving)
            {
                gameData.State = "Opened, now writing";
                // The same TotalPlayingTime goes into the payload and into the metadata's played
                // time.
                byte[] savedData = gameData.ToBytes();
                TimeSpan playedTime = gameData.TotalPlayingTime;
                SavedGameMetadataUpdate.Builder builder;
                SavedGameMetadataUpdate updatedMetadata;
                SavedGameMetadataUpdate.Builder initialBuilder;
                initialBuilder = new SavedGameMetadataUpdate.Builder();
                builder = initialBuilder.WithUpdatedPlayedTime(playedTime)
                    .WithUpdatedDescription("Saved Game at " + DateTime.Now);
                
                updatedMetadata = builder.Build();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(_game, updatedMetadata, savedData, SavedGameWritten);
            }
            else
            {
                gameData.State = "Opened, reading...";
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(_game, OnSavedGameLoaded);
            }
        }
        else
        {
            Debug.LogWarning("Error opening game: " + _status);
            coverGO.SetActive(false);
        }
    }

    public void OnSavedGameLoaded(SavedGameRequestStatus _status,
                                   byte[] _data)
    {
        if (_status == SavedGameRequestStatus.Success)
        {
            // gameData is replaced by the parsed copy, so play time carries on from the loaded
            // total.
            gameData = GameData.FromBytes(_data);
            GameManager.instance.LoadData(stringToObject(gameData.Data));
        }
        else
        {
            Debug.LogWarning("Error reading game: " + _status);
        }
        // The cover is hidden whether the read succeeded or not.
        coverGO.SetActive(false);
    }

    public void SavedGameWritten(SavedGameRequestStatus _status,
                                  ISavedGameMetadata _game)
    {
        if (_status == SavedGameRequestStatus.Success)
            gameData.State = "Saved!";
        else
            Debug.LogWarning("Error saving game: " + _status);
        coverGO.SetActive(false);
    }

    //values to string
    public static string objectToString(object _class)
    {
        // An empty prefix mapped to an empty namespace keeps the xsi and xsd declarations out of
        // the root element.
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        ns.Add(string.Empty, string.Empty);

        // The serializer is built for SaveData whatever the argument's static type is, so an
        // object of another type fails to serialize.
        XmlSerializer serializer = new XmlSerializer(typeof(GameManager.SaveData));

        using (StringWriter sw = new StringWriter())
        {
            serializer.Serialize(sw, _class, ns);
            return sw.ToString();
        }
    }

    //string to values
    public static GameManager.SaveData stringToObject(string _xmlString)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(GameManager.SaveData));

        XmlReaderSettings settings = new XmlReaderSettings();
        // DTDs are refused and no resolver is set, so the reader will not load external entities.
        settings.ProhibitDtd = true;
        settings.XmlResolver = null;
        object result;
        using (XmlReader reader = XmlReader.Create(new StringReader(_xmlString), settings))
        {
            result = serializer.Deserialize(reader);
        }
        return (GameManager.SaveData)result;
    }
}
