/*
 * Converts a game between its Malt record and the board. The constructor reads multiplier boxes
 * from the game's extended_data JSON and each played turn's JSON into MutiplierBox, Turn and Line
 * objects. SetupShapeFromData then replays them onto the pegs and boxes. Static generators do the
 * reverse, writing multiplier boxes and a turn's lines and color as JSON with MiniJSON. Lines and
 * multipliers hold only names and are matched to Peg and Box objects by name when created. Replay
 * writes the current user and color into BoxMiUp.Instance.CurrentGame, so that game must exist
 * first.
 */
using Malt;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class BoxData
{
	private string currentLocalSave = string.Empty;
	public string CurrentLocalSave
	{
		set
		{
			currentLocalSave = value;
		}
		get
		{
			return currentLocalSave;
		}
	}
	public string sShape;
	public List<Turn>			theTurns;
	public List<MutiplierBox>	theMutiplierBoxes;

	public BoxData()
	{
		theTurns = new List<Turn>();
		theMutiplierBoxes = new List<MutiplierBox>();
	}

	/// <summary>
	/// A game with no turns list gets an empty list of turns, so SetupShapeFromData replays none.
	/// </summary>
	public BoxData( Malt.Game theGame )
	{
		List<MutiplierBox> tempItems = ParseJSONMultiplier( theGame );
		List<Turn> tempTurns = ParsePlayedTurns( theGame );
		theTurns = ( tempTurns != null ) ? tempTurns : new List<Turn>();
		theMutiplierBoxes = tempItems;
	}

	/// <summary>
	/// Applies every multiplier first, then replays the turns in order; each turn sets the current
	/// user and color, draws its lines and ends the turn. Afterwards the current color is reset for
	/// the player.
	/// </summary>
	public void SetupShapeFromData( Peg[] thePegs, Box[] theBoxes )
	{
		Color previousActiveColor = GameBox.COLOR_DEFAULT_LINE;
		bool currentIsPlayer = false;

		for( int i = 0; i < theMutiplierBoxes.Count; i++ )
		{
			theMutiplierBoxes[i].Create( theBoxes );
		}

		for( int i = 0; i < theTurns.Count; i++ )
		{
			BoxMiUp.Instance.CurrentGame.CurrentUserID = theTurns[i].sUserID;

			if( null == FormGameHud.AiPlayer )
			{
				BoxMiUp.Instance.CurrentGame.CurrentColor = theTurns[i].theColor;
			}
			else
			{
				// With an AI opponent, the stored turn colors are not used for the current color:
				// even indexes (0, 2, ...) get ColorPreference and odd ones get COLOR_DEFAULT_AI.
				if( i % 2 == 0 )
				{
					BoxMiUp.Instance.CurrentGame.CurrentColor = BoxMiUp.Instance.ColorPreference;
				}
				else
				{
					BoxMiUp.Instance.CurrentGame.CurrentColor = GameBox.COLOR_DEFAULT_AI;
				}
			}

			// Only the last turn is drawn with its stored color. With 3 turns, indexes 0 and 1
			// call SetupOldLine without a color and index 2 passes theColor.
			if( i == theTurns.Count-1 )
			{
				theTurns[i].CreateLines( thePegs, theTurns[i].theColor );
			}
			else
			{
				theTurns[i].CreateLines( thePegs );
			}

			if( BoxMiUp.Instance.CurrentGame != null )
			{
					// Ends each replayed turn through CurrentTurn(), as if it had just been
					// played.
					BoxMiUp.Instance.CurrentTurn().EndTurnPressed();
			}

			// Without an AI, this remembers the color of the latest turn made by the signed-in
			// user. If the user made no turn, previousActiveColor stays unused.
			if( null == FormGameHud.AiPlayer )
			{
				if( theTurns[i].sUserID == MaltApi.Instance.me.user_id )
				{
					previousActiveColor = theTurns[i].theColor;
					currentIsPlayer = true;
				}
			}
		}

		// The final color is the player's own latest turn color in a game without an AI, and
		// ColorPreference in every other case.
		if( currentIsPlayer  == true )
		{
			if( null == FormGameHud.AiPlayer )
			{
				BoxMiUp.Instance.CurrentGame.CurrentColor = previousActiveColor;
			}
			else
			{
				BoxMiUp.Instance.CurrentGame.CurrentColor = BoxMiUp.Instance.ColorPreference;
			}
		}
		else
		{
			BoxMiUp.Instance.CurrentGame.CurrentColor = BoxMiUp.Instance.ColorPreference;
		}
	}

	/// <summary>
	/// Counts the boxes whose pointsMultiplier is above 1 to size the array, then fills it in box
	/// order with "box" (the name) and "multi". For example, multipliers 1, 3, 2 give two entries.
	/// An empty box array returns null; boxes with no multiplier give an empty array.
	/// </summary>
	public static Dictionary<string,object>[] GenerateJSONMultiplierDict( Box[] theBoxes )
	{
		string sJSONString = null;
		if( theBoxes.Length > 0 )
		{
			int numberOfMultipliers = 0;

			for( int i = 0; i < theBoxes.Length; i++ )
			{
				//check if the multiplier is greater then one
				if( theBoxes[i].pointsMultiplier > 1 )
				{
					numberOfMultipliers++;
				}
			}
			int nIndex = 0;
			Dictionary<string, object>[] ItemArray = new Dictionary<string, object>[ numberOfMultipliers ];
			for( int i = 0; i < theBoxes.Length; i++ )
			{
				//check if the multiplier is greater then one
				if( theBoxes[i].pointsMultiplier > 1 )
				{
					ItemArray[nIndex] = new Dictionary<string, object>();
					ItemArray[nIndex].Add("box",theBoxes[i].name );
					ItemArray[nIndex].Add("multi",theBoxes[i].pointsMultiplier );
					nIndex++;
				}
			}
			return ItemArray;
		}
		return null;
	}

	public static string GenerateJSONMultiplierData( Box[] theBoxes )
	{
		string sJSONString = null;
		sJSONString = Json.Serialize(GenerateJSONMultiplierDict( theBoxes));
		Debug.Log( "+++++++++++++++Game Data+++++++++++++++" );
		Debug.Log( sJSONString );
		return sJSONString;
	}

	/// <summary>
	/// extended_data is parsed as an object whose "multipliers" value is itself JSON text, parsed a
	/// second time as a list. Each entry's "multi" goes through its string form into
	/// Convert.ToInt32.
	/// </summary>
	public static List<MutiplierBox> ParseJSONMultiplier( Malt.Game theGame )
	{
		List<MutiplierBox> theMultipliers = new List<MutiplierBox>();
		Dictionary<string,object> data = Json.Deserialize(theGame.extended_data) as Dictionary<string, object>;
		List<object> objectRoot = Json.Deserialize (data["multipliers"].ToString()) as List<object>;
		if( null != objectRoot )
		{
			foreach(var child in objectRoot)
			{
				Dictionary<string,object> root2 = (Dictionary<string,object>) child;
				string sName = root2["box"].ToString();
				int nMulti = System.Convert.ToInt32( root2["multi"].ToString() );
				theMultipliers.Add( new MutiplierBox( sName, nMulti ) );
			}
		}
		return theMultipliers;
	}

	/// <summary>
	/// Writes "moves" as pairs of peg names, plus the three color channels as strings. A trailing
	/// null line is left out, so 4 entries ending in null give 3 moves.
	/// </summary>
	public static string GenerateJSONTurn( List<Line> theLines, Color theColor )
	{
		Dictionary<string,object> rootDict = new Dictionary<string, object>();
		int nCount = theLines.Count;
		if( theLines[ theLines.Count -1 ] == null ) //this is the null line to trick the next turn into starting
		{
			nCount--;
		}
		Dictionary<string, object>[] ItemArray = new Dictionary<string, object>[nCount];
		for( int i = 0; i < ItemArray.Length; i++ )
		{
			ItemArray[i] = new Dictionary<string, object>();
			ItemArray[i].Add("peg1",theLines[i].sName1 );
			ItemArray[i].Add("peg2",theLines[i].sName2 );
		}
		rootDict.Add("moves",ItemArray);
		// The invariant culture keeps the decimal point as a dot (0.5, not 0,5), which is how
		// float.Parse in ParseJSONTurn reads the value back.
		rootDict.Add("colorR",theColor.r.ToString( CultureInfo.InvariantCulture ));
		rootDict.Add("colorG",theColor.g.ToString( CultureInfo.InvariantCulture ));
		rootDict.Add("colorB",theColor.b.ToString( CultureInfo.InvariantCulture ));
		string sJSONString = null;
		sJSONString = Json.Serialize(rootDict);
		Debug.Log( "+++++++++++++++Turns for Move+++++++++++++++" );
		Debug.Log( sJSONString );
		return sJSONString;
	}

	public static Turn ParseJSONTurn( string sJSONData )
	{
		Dictionary<string,object> data = Json.Deserialize(sJSONData) as Dictionary<string, object>;
		return ParseJSONTurn( data );
	}

	/// <summary>
	/// Returns null for a null dictionary and skips null entries in "moves". The color is read only
	/// when "colorR" is present, and then "colorG" and "colorB" must be present too. Otherwise
	/// theColor keeps its default value.
	/// </summary>
	public static Turn ParseJSONTurn( Dictionary<string,object> theDict )
	{
		List<Line> theLines = new List<Line>();

		if( null == theDict )
		{
			return null;
		}
		List<object> objectRoot = (List<object>) theDict["moves"];
		if( null != objectRoot )
		{
			foreach(var child in objectRoot)
			{
				Dictionary<string,object> root2 = (Dictionary<string,object>) child;
				if( null != root2 )
				{
					string sPeg1 = root2["peg1"].ToString();
					string sPeg2 = root2["peg2"].ToString();
					theLines.Add( new Line( sPeg1, sPeg2 ) );
				}
			}
		}
		Turn theTurn = new Turn( theLines );
		if( theDict.ContainsKey( "colorR" ) )
		{
			float r = float.Parse( theDict["colorR"].ToString(), CultureInfo.InvariantCulture.NumberFormat );
			float g = float.Parse( theDict["colorG"].ToString(), CultureInfo.InvariantCulture.NumberFormat );
			float b = float.Parse( theDict["colorB"].ToString(), CultureInfo.InvariantCulture.NumberFormat );
			theTurn.theColor = new Color( r,g,b );
		}
		return theTurn;
	}


	/// <summary>
	/// Walks paging.count entries of the game's turns and skips any whose data parse to null. Each
	/// kept Turn takes the user_id of its Malt turn as sUserID.
	/// </summary>
	public static List<Turn> ParsePlayedTurns( Malt.Game theGame )
	{
		ResourceList<Malt.Turn> theTurns = theGame.turns;

		if( theGame.turns == null )
		{
			Debug.Log( "Turns are null, return early" );
			return null;
		}
		int nTurnCount = theGame.turns.paging.count;
		List<Turn> playedTurns = new List<Turn>();
		for( int y = 0; y < nTurnCount; y++ )
		{
			Turn theTurn = BoxData.ParseJSONTurn( theTurns[y].data );

			if( theTurn != null )
			{
				playedTurns.Add( BoxData.ParseJSONTurn( theTurns[y].data ) );
				playedTurns[ playedTurns.Count-1 ].sUserID = theTurns[y].user_id;
			}
		}
		return playedTurns;
	}

	/// <summary>
	/// One move between two pegs, held by peg names so it can be serialized and later resolved
	/// against the board's pegs.
	/// </summary>
	public class Line
	{
		public string sName1 = string.Empty;
		public string sName2 = string.Empty;
		private Peg Peg1;
		private Peg Peg2;

		public Line()
		{
			Peg1 = null;
			sName1 = string.Empty;
			Peg2 = null;
			sName2 = string.Empty;
		}

		public Line( string sPegName1, string sPegName2 )
		{
			sName1 = sPegName1;
			sName2 = sPegName2;
		}

		public Line( Peg Peg1, Peg Peg2 )
		{
			this.Peg1 = Peg1;
			this.sName1 = Peg1.name;
			this.Peg2 = Peg2;
			this.sName2 = Peg2.name;
		}

		/// <summary>
		/// Finds both pegs by name and draws from the first to the second. Because of the else-if,
		/// a peg matching sName1 is never taken as the second peg. If either peg is not found, the
		/// method only logs a warning.
		/// </summary>
		public void Create( Peg[] thePegs )
		{
			Peg theP1 = null;
			Peg theP2 = null;
			foreach( Peg p in thePegs )
			{
				if( p.name == sName1 )
				{
					theP1 = p;
				}
				else if( p.name == sName2 )
				{
					theP2 = p;
				}
			}
			if( theP1 != null && theP2 != null )
			{
				theP1.SetupOldLine( theP2 );
			}
			else
			{
				Debug.LogWarning("Line Not created for: " + sName1 + " and " + sName2 );
			}
		}

		/// <summary>
		/// Same lookup as Create above, but the color is passed on to SetupOldLine.
		/// </summary>
		public void Create( Peg[] thePegs, Color color )
		{
			Peg theP1 = null;
			Peg theP2 = null;
			foreach( Peg p in thePegs )
			{
				if( p.name == sName1 )
				{
					theP1 = p;
				}
				else if( p.name == sName2 )
				{
					theP2 = p;
				}
			}
			if( theP1 != null && theP2 != null )
			{
				theP1.SetupOldLine( theP2, color );
			}
			else
			{
				Debug.LogWarning("Line Not created for: " + sName1 + " and " + sName2 );
			}
		}
	}

	/// <summary>
	/// The lines of one turn. sUserID is filled in by ParsePlayedTurns, and theColor is set by
	/// ParseJSONTurn when the JSON holds colors.
	/// </summary>
	public class Turn
	{
		private List<Line>	theLines;
		public string sUserID;
		public Color theColor;

		private Turn()
		{}

		public Turn( List<Line> theLines )
		{
			this.theLines = theLines;
		}

		public List<Line> Lines
		{
			get
			{
				return theLines;
			}
		}

		public void CreateLines( Peg[] thePegs )
		{
			foreach( Line l in theLines )
			{
				l.Create(thePegs);
			}
		}

		public void CreateLines( Peg[] thePegs, Color color )
		{
			foreach( Line l in theLines )
			{
				l.Create( thePegs, color );
			}
		}
	}

	public class MutiplierBox
	{
		public string sName;
		public int nValue;

		private MutiplierBox()
		{}
		public MutiplierBox( string sName, int nValue )
		{
			this.sName = sName;
			this.nValue = nValue;
		}

		/// <summary>
		/// Sets nValue on every box whose name equals sName. If no box matches, nothing changes.
		/// </summary>
		public void Create( Box[] theBoxes )
		{
			foreach( Box b in theBoxes )
			{
				if( b.name == sName )
				{
					b.SetMultiplier( nValue );
				}
			}
		}
	}

	/// <summary>
	/// Reads TestData/BMU_JSON_FORMAT.txt under Application.dataPath and joins its lines with no
	/// separator between them. FileMode.Open throws if the file is absent.
	/// </summary>
	public static string ReadTestJSONFile()
	{
		string fileName = "BMU_JSON_FORMAT.txt";
		string sBuffer = string.Empty;
		using(System.IO.FileStream fileStream = new System.IO.FileStream( Application.dataPath + "/TestData/"+fileName, System.IO.FileMode.Open ) )
		{
			using( System.IO.StreamReader sr = new System.IO.StreamReader( fileStream ))
			{
				while(sr.Peek() >= 0 )	//while not the end of file
				{
					sBuffer += sr.ReadLine();
				}
			}
		}
		return sBuffer;
	}
}
