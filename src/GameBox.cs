/*
 * Tracks one game's turns, the scene's pegs and boxes, and the current line colour, and saves or
 * restores that state as JSON files under the persistent data folder. Both constructors run Setup,
 * which creates the two players and the first empty turn. A new game then scans the scene for
 * tagged pegs and boxes. A restore turns BoxData's stored turns into TurnBox objects, and
 * SetupPlayedShape later finds the scene objects and replays them. LoadGameLocal reads a file and
 * ParseLocalSave fills BoxData with the turns, the shape index and the multipliers. SaveGameLocal
 * writes the same keys back, plus a completed flag. The static initialLocalSetup flag is true only
 * while ConvertTurns or SetupPlayedShape is restoring a game.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Malt;
using MiniJSON;

public class GameBox
{
    /// <summary>
    /// Used both to name new save files and as the wildcard prefix in GetLocalSaveFiles.
    /// </summary>
    public const string LOCAL_SAVE_FILE_PREFIX = "BoxMiUp_AISave";
    /// <summary>
    /// These keys are shared by SaveGameLocal, ParseLocalSave and IsLocalGameComplete, so renaming
    /// one stops files already written from loading.
    /// </summary>
    private const string KEY_TURNS = "turns";
    private const string KEY_SHAPE = "shape";
    private const string KEY_MULTIPLIER = "multipliers";
    private const string KEY_COMPLETED = "completed";

    public static readonly string UNASSIGNED_ID = "unassigned_id";
    public static readonly Color COLOR_DEFAULT_AI = Color.red;
    public static readonly Color COLOR_DEFAULT_LINE = Color.black;
    /// <summary>
    /// Static, so every GameBox shares one colour, and it can be set through
    /// SetCurrentColorFromColorSelectionScreen before any game exists.
    /// </summary>
    static Color theCurrentColor = COLOR_DEFAULT_LINE;

    public List<TurnBox> theTurns;
    /// <summary>
    /// ParseLocalSave gives odd-indexed turns this same "-1" id.
    /// </summary>
    private string currentUserID = "-1";
    private ManagerPlayer theManager;
    private int shape;
    public int nLineRemaining;
	public int pointsPerBox = 100;
    private Peg[] Pegs;
    private Box[] Boxes;
    private BoxData theData;

    /// <summary>
    /// Raised only around restore steps and lowered again straight after them.
    /// </summary>
    public static bool initialLocalSetup = false;

    public ManagerPlayer TheManager { get { return theManager; } }
    public int Shape { get { return shape; } }
    public string CurrentUserID
    {
        get
        {
            return currentUserID;
        }
        set
        {
            currentUserID = value;
        }
    }
    public Peg[]    GetPegs  { get { return Pegs; }}
    public Box[]    GetBoxes { get { return Boxes; }}
    public string CurrentLocalSave { get { return theData.CurrentLocalSave; } }
    public BoxData GetBoxData { get { return theData; } }

    /// <summary>
    /// Starts a new game. The tagged pegs and boxes must already be in the scene, because FindPegs
    /// and FindBoxes run here.
    /// </summary>
    public GameBox()
    {
        theData = new BoxData();
        Setup();
        if (MaltApi.Instance.me != null)
        {
            CurrentUserID = MaltApi.Instance.me.user_id;
        }
        else
        {
            CurrentUserID = UNASSIGNED_ID;
        }
        FindPegs();
        FindBoxes();
    }

    /// <summary>
    /// Restores a game only when BoxData names a save file. Pegs and Boxes are not looked up here
    /// and stay null until SetupPlayedShape runs. The flag is reset whether or not a restore
    /// happened.
    /// </summary>
    public GameBox(BoxData theBoxData)
    {
        theData = theBoxData;
        Setup();
        if (!String.IsNullOrEmpty(theData.CurrentLocalSave))
        {
            initialLocalSetup = true;
            if (MaltApi.Instance.me != null)
            {
                CurrentUserID = MaltApi.Instance.me.user_id;
            }
            else
            {
                CurrentUserID = UNASSIGNED_ID;
            }
            ConvertTurns();
        }
        initialLocalSetup = false;
    }

    private void Setup()
    {
        // Players get ids 0 and 1 and start at score 0. TurnEnds adds the first turn, so
        // CurrentTurn has an element to return.
        theManager = new ManagerPlayer(new Player("Me", 0, 0), new Player("Opponent", 0, 1));
        theTurns = new List<TurnBox>();
        TurnEnds();
    }

    /// <summary>
    /// Returns true when there are no turns. Otherwise it compares the stored id with the logged-in
    /// user's id, or with UNASSIGNED_ID when no one is logged in.
    /// </summary>
    public bool MyTurn()
    {
        if (theTurns.Count > 0)
        {
            if (MaltApi.Instance.me != null)
            {
                return currentUserID == MaltApi.Instance.me.user_id;
            }
            return currentUserID == UNASSIGNED_ID;
        }
        return true;
    }

    /// <summary>
    /// Write-only static setter for the shared colour.
    /// </summary>
    public static Color SetCurrentColorFromColorSelectionScreen { set { theCurrentColor = value; } }

    public Color CurrentColor
    {
        get { return theCurrentColor; }
        set { theCurrentColor = value; }
    }

    /// <summary>
    /// Refreshes Pegs and Boxes from the scene first, because BoxData needs both arrays to redraw
    /// the saved shape.
    /// </summary>
    public void SetupPlayedShape()
    {
        initialLocalSetup = true;
        FindPegs();
        FindBoxes();
        theData.SetupShapeFromData(Pegs, Boxes);
        initialLocalSetup = false;
    }

    public TurnBox CurrentTurn
    {
        get
        {
            // Returns the newest turn, which is the one being played.
            return theTurns[theTurns.Count - 1];
        }
    }

    /// <summary>
    /// Does nothing; it is passed to each TurnBox as its continue callback.
    /// </summary>
    public void TurnContinues()
    {
    }

    /// <summary>
    /// Passes itself as the end callback, so when a turn ends it starts the next one.
    /// </summary>
    public void TurnEnds()
    {
        TurnBox a = new TurnBox(TurnEnds, TurnContinues);
        theTurns.Add(a);
    }

    public void SetupColor(Color theColor)
    {
        theCurrentColor = theColor;
    }

    /// <summary>
    /// The array has one slot per tagged object. A slot is null when that object has no Peg
    /// component.
    /// </summary>
    private void FindPegs()
    {
        GameObject[] Temp = GameObject.FindGameObjectsWithTag("peg");
        Pegs = new Peg[Temp.Length];
        for (int a = 0; a < Pegs.Length; a++)
        {
            Pegs[a] = Temp[a].GetComponent<Peg>();
        }
    }

    private void FindBoxes()
    {
        GameObject[] Temp = GameObject.FindGameObjectsWithTag("box");
        Boxes = new Box[Temp.Length];
        for (int a = 0; a < Boxes.Length; a++)
        {
            Boxes[a] = Temp[a].GetComponent<Box>();
        }
    }

    public static string[] GetLocalSaveFiles()
    {
        // Also searches subdirectories for files whose names start with the prefix.
        return Directory.GetFiles(Application.persistentDataPath, LOCAL_SAVE_FILE_PREFIX + "*", SearchOption.AllDirectories);
    }

    /// <summary>
    /// Records the path before reading, so a later SaveGameLocal overwrites this same file.
    /// FileMode.Open throws if the file is missing. Lines are joined without separators.
    /// </summary>
    public void LoadGameLocal(string filename)
    {
        theData.CurrentLocalSave = filename;
        Debug.Log(filename);
        string fileString = string.Empty;

        using (FileStream fileStream = new FileStream(filename, FileMode.Open))
        {
            using (StreamReader reader = new StreamReader(fileStream))
            {
                while (reader.Peek() >= 0)
                {
                    fileString += reader.ReadLine();
                }
            }
        }

        ParseLocalSave(fileString);
    }

    /// <summary>
    /// Rebuilds each stored turn's lines as Move objects, then TurnEnds appends a fresh empty turn.
    /// Example: 3 stored turns give 4 TurnBox entries, and the last one is the current turn.
    /// </summary>
    void ConvertTurns()
    {
        theTurns = new List<TurnBox>();
        for (int a = 0; a < theData.theTurns.Count; a++)
        {
            TurnBox tmpTurn = new TurnBox(new TurnBox.EndTurn(TurnEnds), new TurnBox.ContinueTurn(TurnContinues));
            tmpTurn.TheMoves = new List<Move>();
            for (int b = 0; b < theData.theTurns[a].Lines.Count; b++)
            {
                Move tmpMove = new Move();
                tmpMove.TheLine = theData.theTurns[a].Lines[b];
                tmpTurn.TheMoves.Add(tmpMove);
            }
            theTurns.Add(tmpTurn);
        }
        TurnEnds();
    }

    /// <summary>
    /// Writes the whole game as one JSON object. The guard returns when only the opening turn
    /// exists.
    /// </summary>
    public void SaveGameLocal()
    {
		// don't save turn untill after 1st turn.
		if(theTurns.Count <= 1)
			return;

        string jsonString = string.Empty;
        Dictionary<string, object> theJsonDict = new Dictionary<string, object>();
        List<Dictionary<string, object>> theTurnDictList = new List<Dictionary<string, object>>();
        for (int i = 0; i < theTurns.Count; i++)
        {
            // Skips turns whose first move has no line, such as the empty current turn.
            if (theTurns[i].TheMoves.Count > 0 && theTurns[i].TheMoves[0].Line != null)
            {
				Dictionary<string, object> tmpJsonDict = theTurns[i].GenerateDict();
                if (tmpJsonDict != null)
                {
                    theTurnDictList.Add(tmpJsonDict);
                }
            }
        }
        theJsonDict[KEY_TURNS] = theTurnDictList;
        // The shape key stores the HUD's level index, not this object's shape field.
        theJsonDict[KEY_SHAPE] = FormGameHud.mInstance.CurrentGameInfo.LevelIndex;
        theJsonDict[KEY_MULTIPLIER] = BoxData.GenerateJSONMultiplierDict(Boxes);
        // True once the shape has no lines left; IsLocalGameComplete reads this value.
        theJsonDict[KEY_COMPLETED] = FormGameHud.TheShape.LinesRemaining <= 0;
        jsonString = Json.Serialize(theJsonDict);

        string filename = string.Empty;

        // Reuses the loaded or earlier file. Otherwise it builds persistentDataPath/prefix + ticks
        // + ".txt" and stores the path, so later saves overwrite that file.
        if (!string.IsNullOrEmpty(CurrentLocalSave))
        {
            filename = CurrentLocalSave;
        }
        else
        {
            long localTicks = DateTime.Now.Ticks;
            filename = Path.Combine(Application.persistentDataPath, LOCAL_SAVE_FILE_PREFIX + localTicks.ToString() + ".txt");
            theData.CurrentLocalSave = filename;
        }
        // Replaces the file's whole contents.
        StreamWriter writer = new StreamWriter(filename);
        writer.Write(jsonString);
        writer.Close();
    }

    /// <summary>
    /// Returns false when the text is not a JSON object or has no completed key. Otherwise it
    /// converts the stored value to bool.
    /// </summary>
    public static bool IsLocalGameComplete(string filename)
    {
        string fileString = string.Empty;
        using (FileStream fileStream = new FileStream(filename, FileMode.Open))
        {
            using (StreamReader reader = new StreamReader(fileStream))
            {
                while (reader.Peek() >= 0)
                {
                    fileString += reader.ReadLine();
                }
            }
        }

        Dictionary<string, object> theJSONDict = Json.Deserialize(fileString) as Dictionary<string, object>;
        if (theJSONDict == null)
        {
            return false;
        }
        if (!theJSONDict.ContainsKey(KEY_COMPLETED))
        {
            return false;
        }
        return Convert.ToBoolean(theJSONDict[KEY_COMPLETED]);
    }

    /// <summary>
    /// Input that is not a JSON object leaves the data unchanged. The local lists shadow the
    /// theData and theTurns fields, hence the this. prefixes below.
    /// </summary>
    public void ParseLocalSave(string jsonString)
    {
        Dictionary<string, object> theGameDict = Json.Deserialize(jsonString) as Dictionary<string, object>;
        if (theGameDict == null) return;

        List<BoxData.Turn> theData = new List<BoxData.Turn>();
        List<object> theTurns = (List<object>)theGameDict[KEY_TURNS];
        for (int i = 0; i < theTurns.Count; i++)
        {
            Dictionary<string, object> tmpDict = (Dictionary<string, object>)theTurns[i];
            if (theTurns[i] != null)
            {
                theData.Add(BoxData.ParseJSONTurn(tmpDict));
                if (MaltApi.Instance.me != null)
                {
                    // Turns alternate between players. Even indexes (0, 2, ...) belong to the
                    // local user, or to UNASSIGNED_ID when no one is logged in, and odd indexes
                    // get "-1".
                    theData[i].sUserID = i % 2 == 0 ? MaltApi.Instance.me.user_id : "-1";
                }
                else
                {
                    theData[i].sUserID = i % 2 == 0 ? UNASSIGNED_ID : "-1";
                }
                
            }
        }
        this.theData.theTurns = theData;
        // Convert copes with whichever numeric type the parser produced.
        shape = Convert.ToInt32(theGameDict[KEY_SHAPE]);
        List<object> theMultiList = theGameDict[KEY_MULTIPLIER] as List<object>;
        // The multiplier list is reset on every parse and stays empty when the key is missing or
        // is not a list. Each entry needs "box" and "multi" keys.
        this.theData.theMutiplierBoxes = new List<BoxData.MutiplierBox>();
        if (theMultiList != null)
        {
            foreach (object aMultiObj in theMultiList)
            {
                Dictionary<string, object> aMulti = (Dictionary<string, object>)aMultiObj;
                string box = aMulti["box"].ToString();
                int multi = Convert.ToInt32(aMulti["multi"].ToString());
                this.theData.theMutiplierBoxes.Add(new BoxData.MutiplierBox(box, multi));
            }
        }
    }
}
