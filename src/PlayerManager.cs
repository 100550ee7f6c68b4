/*
 * Holds the player's persistent profile as a singleton that survives scene loads: the card
 * library, four player decks, normal and hard enemy decks, progress flags, audio levels and
 * account fields. Awake allocates all the ArrayList fields, loads both enemy deck sets from text
 * resources and sets defaults. Start then reads the binary profile from persistent storage,
 * applies the music volume and hands control to the library manager. SaveProfile writes the fields
 * in a fixed order, and the matching LoadProfile branch must read them back in that same order.
 * The sort helpers reorder lists of LibraryCard entries.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Owned cards as LibraryCard entries, each carrying per-deck copy counts; purgeLibrary drops
	/// entries with no copies before a save.
	/// </summary>
	public ArrayList arLib;
	/// <summary>
	/// LibraryDeck entries read from the enemy resources in Awake; GetCurrentLevel looks levels up
	/// here by name.
	/// </summary>
	public ArrayList arNormalEnDeck,
						arHardEnDeck;
	/// <summary>
	/// Each player deck holds one CardCreator.Card reference per copy, so a card with D1Copies of 3
	/// appears three times in arPlayerDeck1.
	/// </summary>
	public ArrayList arPlayerDeck1,
						arPlayerDeck2,
						arPlayerDeck3,
						arPlayerDeck4;
	public ArrayList arFriends;
	public ArrayList arMatches;
	public ArrayList arGames;

	public int EpisodesOwned,
				LevelsUnlocked;

	public bool Registered;
	public bool TutorialComplete,
				SmithTutorial,
				SmithComplete,
				MeldTutorial,
				MeldComplete;
	
	public int LocksOpened;
	/// <summary>
	/// Sized to 43 in Awake; saves write all 43 flags, while the two oldest profile layouts fill
	/// only the first 42.
	/// </summary>
	public bool[] LevelDefeated;
	public bool[] LevelDefeatedHard;
	public bool UnlockedSecretNormal,
				UnlockedSecretHard;
	//
	// PRIVATE:

	private string dataPath;

	
	public int CurrentDeckNum
	{
		get;
		set;
	}

	public int EpisodeNum
	{
		get;
		set;
	}
	
	public int TotalGold
	{
		get;
		set;
	}

	public int RecentKilled
	{
		get;
		set;
	}

	public int RecentLost
	{
		get;
		set;
	}

	public DateTime StartTime
	{
		get;
		set;
	}

	public DateTime EndTime
	{
		get;
		set;
	}

	public bool Won
	{
		get;
		set;
	}

	public bool HardDifficulty
	{
		get;
		set;
	}

	public CardCreator.Card Commander
	{
		get;
		set;
	}

	public bool Deck3Unlocked
	{
		get;
		set;
	}

	public bool Deck4Unlocked
	{
		get;
		set;
	}

	public string LastEpisodePlayed
	{
		get;
		set;
	}

	public int BGMVolume,
				SFXVolume;

	public string Username
	{
		get;
		set;
	}

	public string Password
	{
		get;
		set;
	}

	public string Email
	{
		get;
		set;
	}

	public string PIN
	{
		get;
		set;
	}


	/// <summary>
	/// Set in Awake, so Instance returns null until this component has woken.
	/// </summary>
	private static PlayerManager instance;
	
	
	
	public static PlayerManager Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// The lists are allocated before LoadEnemyDecks because that method adds to arNormalEnDeck and
	/// arHardEnDeck. Registering the instance here and keeping the object across scene loads lets
	/// later scenes reach the same profile through Instance.
	/// </summary>
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad( this.gameObject );

		arLib = new ArrayList();
		arNormalEnDeck = new ArrayList();
		arHardEnDeck = new ArrayList();
		arPlayerDeck1 = new ArrayList();
		arPlayerDeck2 = new ArrayList();
		arPlayerDeck3 = new ArrayList();
		arPlayerDeck4 = new ArrayList();
		arFriends = new ArrayList();
		arMatches = new ArrayList();
		arGames = new ArrayList();

		LoadEnemyDecks( "Docs/Normal_Enemies" );
		LoadEnemyDecks( "Docs/Hard_Enemies", true );

		Username = "player1";
		Password = "password";
		Email = "anon@mail.example";
		PIN = "1234";
		LastEpisodePlayed = "1-1";
		CurrentDeckNum = 1;
		EpisodeNum = 1;
		HardDifficulty = false;
		Deck3Unlocked = Deck4Unlocked = false;
		LevelDefeated = new bool[ 43 ];
		LevelDefeatedHard = new bool[ 43 ];

		// The path is fixed under the platform's persistent data folder, so SaveProfile and
		// LoadProfile share one file.
		dataPath = Application.persistentDataPath + "/Profile.stmpp";
	}

	/// <summary>
	/// Profile loading waits for Start so it runs after Awake of the scene's objects, since the
	/// card loop in LoadProfile calls LibraryManager.Instance.
	/// </summary>
	void Start()
	{
		bool bExists = LoadProfile( dataPath );

		if ( !bExists )
		{
			// With no saved file both volumes default to 10, which the division below maps to a
			// full volume of 1.0.
			SFXVolume = BGMVolume = 10;
		}
		else
		{
			// Volume is stored in tenths, so a saved BGMVolume of 7 sets both sources to 0.7;
			// SFXVolume is read from the file but not applied here.
			SoundManager.Instance.Source1.volume = SoundManager.Instance.Source2.volume = (float)(BGMVolume) / 10;
		}

		// The flag tells the library manager whether a saved library was loaded.
		LibraryManager.Instance.PopulatePersonalLib( bExists );

		// The ClientManager prefab is created only on the main menu and only when no instance
		// exists, so returning to the menu does not spawn a second one.
		if ( Application.loadedLevelName.Equals( "MainMenu" ) && ClientManager.Instance == null )
			Instantiate( Resources.Load( "Prefabs/ClientManager" ) );
	}

	void Update()
	{

	}

	/// <summary>
	/// Overwrites the profile file, since append is false, and writes the layout under the 1.1
	/// header. The order of writes must match the 1.1 branch of LoadProfile field for field, or
	/// every later read shifts.
	/// </summary>
	public void SaveProfile()
	{
		StreamWriter sw = new StreamWriter( dataPath, false );
		BinaryWriter bw = new BinaryWriter( sw.BaseStream );

		bw.Write( "Version: 1.1" );
		bw.Write( Username );
		bw.Write( Password );
		bw.Write( Email );
		bw.Write( PIN );
		bw.Write( Registered );
		bw.Write( TotalGold );
		bw.Write( HardDifficulty );
		bw.Write( LastEpisodePlayed );
		bw.Write( CurrentDeckNum );
		bw.Write( EpisodesOwned );
		bw.Write( LevelsUnlocked );
		bw.Write( Deck3Unlocked );
		bw.Write( Deck4Unlocked );
		// Purging first makes the written count equal the number of entries the loop then writes,
		// and removes zero-copy cards from the decks.
		purgeLibrary();
		bw.Write( arLib.Count );
		foreach ( LibraryCard l in arLib )
		{
			bw.Write( l.ID );
			bw.Write( l.Mutation );
			bw.Write( l.Copies );
			bw.Write( l.D1Copies );
			bw.Write( l.D2Copies );
			bw.Write( l.D3Copies );
			bw.Write( l.D4Copies );
			bw.Write( l.New );
		}
		bw.Write( TutorialComplete );
		bw.Write( SmithComplete );
		bw.Write( MeldComplete );
		bw.Write( LocksOpened );
		// Writes indexes 0 through 42, all 43 level flags.
		for ( int i = 0; i <= 42; i++ )
			bw.Write( LevelDefeated[ i ]);
		for ( int i = 0; i <= 42; i++ )
			bw.Write( LevelDefeatedHard[ i ]);
		bw.Write( UnlockedSecretNormal );
		bw.Write( UnlockedSecretHard );
		bw.Write( BGMVolume );
		bw.Write( SFXVolume );
		bw.Flush();
		sw.Flush();
		sw.Close();
	}

	/// <summary>
	/// Returns false only when the file is missing. Otherwise it picks a branch by the header
	/// string. A header matching none of the four known layouts reads nothing further, keeps the
	/// defaults from Awake and still returns true. Loaded cards are appended to the library and
	/// decks rather than replacing their contents.
	/// </summary>
	private bool LoadProfile( string szFilePath )
	{
		if ( !File.Exists( szFilePath ) )
			return false;

		StreamReader sr = new StreamReader( szFilePath );
		BinaryReader br = new BinaryReader( sr.BaseStream );
		string s = br.ReadString();

		// The oldest layout has no smith or meld flags, 42 flags per level array and no secret
		// unlock flags.
		if ( s == "Version: 1.0" )
		{
			Username = br.ReadString();
			Password = br.ReadString();
			Email = br.ReadString();
			PIN = br.ReadString();
			Registered = br.ReadBoolean();
			TotalGold = br.ReadInt32();
			HardDifficulty = br.ReadBoolean();
			LastEpisodePlayed = br.ReadString();
			CurrentDeckNum = br.ReadInt32();
			EpisodesOwned = br.ReadInt32();
			LevelsUnlocked = br.ReadInt32();
			Deck3Unlocked = br.ReadBoolean();
			Deck4Unlocked = br.ReadBoolean();
			int libSize = br.ReadInt32();
			for ( int i = 0; i < libSize; i++ )
			{
				int nID = br.ReadInt32();
				int nMut = br.ReadInt32();
				int nCopies = br.ReadInt32();
				// Each entry is rebuilt from its card ID and mutation through the library manager.
				// The per-deck counts then push that many references to the base card into each
				// deck.
				LibraryCard l = new LibraryCard( LibraryManager.Instance.RetrieveCard( nID, nMut ), nCopies );
				l.D1Copies = br.ReadInt32();
				if ( l.D1Copies > 0 )
					for ( int x = 0; x < l.D1Copies; x++ )
						arPlayerDeck1.Add( l.BaseCard );
				l.D2Copies = br.ReadInt32();
				if ( l.D2Copies > 0 )
					for ( int x = 0; x < l.D2Copies; x++ )
						arPlayerDeck2.Add( l.BaseCard );
				l.D3Copies = br.ReadInt32();
				// Deck 3 and 4 counts stay on the card even when the deck is locked, but cards
				// enter those decks only when the unlock flag read earlier is set.
				if ( Deck3Unlocked && l.D3Copies > 0 )
					for ( int x = 0; x < l.D3Copies; x++ )
						arPlayerDeck3.Add( l.BaseCard );
				l.D4Copies = br.ReadInt32();
				if ( Deck4Unlocked && l.D4Copies > 0 )
					for ( int x = 0; x < l.D4Copies; x++ )
						arPlayerDeck4.Add( l.BaseCard );
				l.New = br.ReadBoolean();
				arLib.Add( l );
			}

			TutorialComplete = br.ReadBoolean();
			LocksOpened = br.ReadInt32();
			for ( int i = 0; i < 42; i++ )
				LevelDefeated[ i ] = br.ReadBoolean();
			for ( int i = 0; i < 42; i++ )
				LevelDefeatedHard[ i ] = br.ReadBoolean();
			BGMVolume = br.ReadInt32();
			SFXVolume = br.ReadInt32();

			// A LibraryCard instance serves as the comparer, so the library order after loading
			// does not depend on the order in the file.
			arLib.Sort( new LibraryCard() );
		}
		else if ( s == "Version: 1.0.1" )
		{
			// Layout 1.0.1 adds the smith and meld flags after TutorialComplete but still reads 42
			// level flags per array.
			Username = br.ReadString();
			Password = br.ReadString();
			Email = br.ReadString();
			PIN = br.ReadString();
			Registered = br.ReadBoolean();
			TotalGold = br.ReadInt32();
			HardDifficulty = br.ReadBoolean();
			LastEpisodePlayed = br.ReadString();
			CurrentDeckNum = br.ReadInt32();
			EpisodesOwned = br.ReadInt32();
			LevelsUnlocked = br.ReadInt32();
			Deck3Unlocked = br.ReadBoolean();
			Deck4Unlocked = br.ReadBoolean();
			int libSize = br.ReadInt32();
			for ( int i = 0; i < libSize; i++ )
			{
				int nID = br.ReadInt32();
				int nMut = br.ReadInt32();
				int nCopies = br.ReadInt32();
				LibraryCard l = new LibraryCard( LibraryManager.Instance.RetrieveCard( nID, nMut ), nCopies );
				l.D1Copies = br.ReadInt32();
				if ( l.D1Copies > 0 )
					for ( int x = 0; x < l.D1Copies; x++ )
						arPlayerDeck1.Add( l.BaseCard );
				l.D2Copies = br.ReadInt32();
				if ( l.D2Copies > 0 )
					for ( int x = 0; x < l.D2Copies; x++ )
						arPlayerDeck2.Add( l.BaseCard );
				l.D3Copies = br.ReadInt32();
				if ( Deck3Unlocked && l.D3Copies > 0 )
					for ( int x = 0; x < l.D3Copies; x++ )
						arPlayerDeck3.Add( l.BaseCard );
				l.D4Copies = br.ReadInt32();
				if ( Deck4Unlocked && l.D4Copies > 0 )
					for ( int x = 0; x < l.D4Copies; x++ )
						arPlayerDeck4.Add( l.BaseCard );
				l.New = br.ReadBoolean();
				arLib.Add( l );
			}

			TutorialComplete = br.ReadBoolean();
			SmithComplete = br.ReadBoolean();
			MeldComplete = br.ReadBoolean();
			LocksOpened = br.ReadInt32();
			for ( int i = 0; i < 42; i++ )
				LevelDefeated[ i ] = br.ReadBoolean();
			for ( int i = 0; i < 42; i++ )
				LevelDefeatedHard[ i ] = br.ReadBoolean();
			BGMVolume = br.ReadInt32();
			SFXVolume = br.ReadInt32();

			arLib.Sort( new LibraryCard() );
		}
		else if ( s == "Version: 1.1" )
		{
			// Layout 1.1 is the one SaveProfile writes: 43 flags per array, followed by both
			// secret unlock flags.
			Username = br.ReadString();
			Password = br.ReadString();
			Email = br.ReadString();
			PIN = br.ReadString();
			Registered = br.ReadBoolean();
			TotalGold = br.ReadInt32();
			HardDifficulty = br.ReadBoolean();
			LastEpisodePlayed = br.ReadString();
			CurrentDeckNum = br.ReadInt32();
			EpisodesOwned = br.ReadInt32();
			LevelsUnlocked = br.ReadInt32();
			Deck3Unlocked = br.ReadBoolean();
			Deck4Unlocked = br.ReadBoolean();
			int libSize = br.ReadInt32();
			for ( int i = 0; i < libSize; i++ )
			{
				int nID = br.ReadInt32();
				int nMut = br.ReadInt32();
				int nCopies = br.ReadInt32();
				LibraryCard l = new LibraryCard( LibraryManager.Instance.RetrieveCard( nID, nMut ), nCopies );
				l.D1Copies = br.ReadInt32();
				if ( l.D1Copies > 0 )
					for ( int x = 0; x < l.D1Copies; x++ )
						arPlayerDeck1.Add( l.BaseCard );
				l.D2Copies = br.ReadInt32();
				if ( l.D2Copies > 0 )
					for ( int x = 0; x < l.D2Copies; x++ )
						arPlayerDeck2.Add( l.BaseCard );
				l.D3Copies = br.ReadInt32();
				if ( Deck3Unlocked && l.D3Copies > 0 )
					for ( int x = 0; x < l.D3Copies; x++ )
						arPlayerDeck3.Add( l.BaseCard );
				l.D4Copies = br.ReadInt32();
				if ( Deck4Unlocked && l.D4Copies > 0 )
					for ( int x = 0; x < l.D4Copies; x++ )
						arPlayerDeck4.Add( l.BaseCard );
				l.New = br.ReadBoolean();
				arLib.Add( l );
			}

			TutorialComplete = br.ReadBoolean();
			SmithComplete = br.ReadBoolean();
			MeldComplete = br.ReadBoolean();
			LocksOpened = br.ReadInt32();
			for ( int i = 0; i < 43; i++ )
				LevelDefeated[ i ] = br.ReadBoolean();
			for ( int i = 0; i < 43; i++ )
				LevelDefeatedHard[ i ] = br.ReadBoolean();
			UnlockedSecretNormal = br.ReadBoolean();
			UnlockedSecretHard = br.ReadBoolean();
			BGMVolume = br.ReadInt32();
			SFXVolume = br.ReadInt32();
			
			arLib.Sort( new LibraryCard() );
		}
		else if ( s == "Version: 1.2" )
		{
			// Layout 1.2 extends 1.1 with friends, pending friend names and matches after the
			// volumes.
			Username = br.ReadString();
			Password = br.ReadString();
			Email = br.ReadString();
			PIN = br.ReadString();
			Registered = br.ReadBoolean();
			TotalGold = br.ReadInt32();
			HardDifficulty = br.ReadBoolean();
			LastEpisodePlayed = br.ReadString();
			CurrentDeckNum = br.ReadInt32();
			EpisodesOwned = br.ReadInt32();
			LevelsUnlocked = br.ReadInt32();
			Deck3Unlocked = br.ReadBoolean();
			Deck4Unlocked = br.ReadBoolean();
			int libSize = br.ReadInt32();
			for ( int i = 0; i < libSize; i++ )
			{
				int nID = br.ReadInt32();
				int nMut = br.ReadInt32();
				int nCopies = br.ReadInt32();
				LibraryCard l = new LibraryCard( LibraryManager.Instance.RetrieveCard( nID, nMut ), nCopies );
				l.D1Copies = br.ReadInt32();
				if ( l.D1Copies > 0 )
					for ( int x = 0; x < l.D1Copies; x++ )
						arPlayerDeck1.Add( l.BaseCard );
				l.D2Copies = br.ReadInt32();
				if ( l.D2Copies > 0 )
					for ( int x = 0; x < l.D2Copies; x++ )
						arPlayerDeck2.Add( l.BaseCard );
				l.D3Copies = br.ReadInt32();
				if ( Deck3Unlocked && l.D3Copies > 0 )
					for ( int x = 0; x < l.D3Copies; x++ )
						arPlayerDeck3.Add( l.BaseCard );
				l.D4Copies = br.ReadInt32();
				if ( Deck4Unlocked && l.D4Copies > 0 )
					for ( int x = 0; x < l.D4Copies; x++ )
						arPlayerDeck4.Add( l.BaseCard );
				l.New = br.ReadBoolean();
				arLib.Add( l );
			}

			TutorialComplete = br.ReadBoolean();
			SmithComplete = br.ReadBoolean();
			MeldComplete = br.ReadBoolean();
			LocksOpened = br.ReadInt32();
			for ( int i = 0; i < 43; i++ )
				LevelDefeated[ i ] = br.ReadBoolean();
			for ( int i = 0; i < 43; i++ )
				LevelDefeatedHard[ i ] = br.ReadBoolean();
			UnlockedSecretNormal = br.ReadBoolean();
			UnlockedSecretHard = br.ReadBoolean();
			BGMVolume = br.ReadInt32();
			SFXVolume = br.ReadInt32();
			int friendsSize = br.ReadInt32();
			for ( int i = 0; i < friendsSize; i++ )
				arFriends.Add( new Friend( br.ReadString(), br.ReadInt32(), br.ReadInt32(), br.ReadBoolean() ));
			int pendSize = br.ReadInt32();
			for ( int i = 0; i < pendSize; i++ )
				ClientManager.Instance.arPendingFriends.Add( br.ReadString() );
			int matchsSize = br.ReadInt32();
			// Matches replace the list rather than being appended to it.
			arMatches = new ArrayList();
			for ( int i = 0; i < matchsSize; i++ )
				arMatches.Add( new Match( br.ReadString(), br.ReadBoolean(), br.ReadBoolean() ));
			arLib.Sort( new LibraryCard() );
		}

		br.Close();
		sr.Close();

		return true;
	}
	
	/// <summary>
	/// Parses a binary text resource of enemy decks. BinaryReader reads each string with its length
	/// prefix, and the numeric and boolean fields are stored as text and converted. bHard chooses
	/// which list receives the decks.
	/// </summary>
	private void LoadEnemyDecks( string szFilePath, bool bHard = false )
	{
		TextAsset txtAsset = Resources.Load( szFilePath ) as TextAsset;
		Stream s = new MemoryStream(	txtAsset.bytes );
		BinaryReader br = new BinaryReader( s );
		string szEntry;
		//Read extra characters
		szEntry = br.ReadString();
		szEntry = br.ReadString();
		    
		// The deck count is a 16-bit value; each deck then holds its header strings and exactly 20
		// card entries.
		short libSize = br.ReadInt16();
		    
		for ( int i = 0; i < libSize; i++ )
		{
			LibraryDeck deck = new LibraryDeck();
			deck.Name = br.ReadString();
			deck.GridNum = Convert.ToInt32( br.ReadString() );
			deck.RewardGold = Convert.ToInt32( br.ReadString() );
			deck.RewardID = Convert.ToInt32( br.ReadString() );
			deck.KillCom = Convert.ToBoolean( br.ReadString() );
			deck.JournalEntry = br.ReadString();
			for ( int j = 0; j < 20; j++ )
			{
				szEntry = br.ReadString();
				// Each card entry has three dash-separated parts: main index, mutation index and a
				// marker. For example 12-3-$ gives main 12 and mutation 3, and the dollar sign
				// makes that card the deck's commander. An entry with fewer than three parts
				// throws at szCard[2].
				string[] szCard = szEntry.Split('-');
				deck.MainIndices[j] = Convert.ToInt32( szCard[0] );
				deck.MutIndices[j] = Convert.ToInt32( szCard[1] );
				if ( szCard[2].Contains( "$" ) )
				{
					deck.CommMain = deck.MainIndices[ j ];
					deck.CommMut = deck.MutIndices[ j ];
				}
			}
			
			if ( bHard )
				arHardEnDeck.Add( deck );
			else
				arNormalEnDeck.Add( deck );
		}
		    
		br.Close();
		s.Close();
	}

	/*
	 * 	CALLBACK for client that a user has registered. Lets this save that
	 */
	void UserDidRegister()
	{
		// Only sets the flag; it reaches disk on the next SaveProfile.
		Registered = true;
	}

	/// <summary>
	/// Returns the list for a CurrentDeckNum of 1 to 4 and null for any other number, so callers
	/// must handle null.
	/// </summary>
	public ArrayList GetCurrentDeck()
	{
		if ( CurrentDeckNum == 1 )
			return arPlayerDeck1;
		else if ( CurrentDeckNum == 2 )
			return arPlayerDeck2;
		else if ( CurrentDeckNum == 3 )
			return arPlayerDeck3;
		else if ( CurrentDeckNum == 4 )
			return arPlayerDeck4;
		return null;
	}

	/// <summary>
	/// Removes each library entry with zero or fewer copies, along with every matching card in all
	/// four decks. After each RemoveAt the index steps back one so the element that shifted into
	/// that slot is still checked. For example, removing index 2 of five entries moves the old
	/// index 3 to index 2, which the next pass then tests.
	/// </summary>
	public void purgeLibrary()
	{
		for ( int i = 0; i < arLib.Count; i++ )
		{
			LibraryCard l = (LibraryCard)arLib[ i ];
			if ( l.Copies <= 0 )
			{
				for ( int j = 0; j < arPlayerDeck1.Count; j++ )
				{
					CardCreator.Card c = (CardCreator.Card)arPlayerDeck1[ j ];
					if ( c.Equals( l.BaseCard ) )
					{
						arPlayerDeck1.RemoveAt( j );
						j--;
					}
				}
				for ( int j = 0; j < arPlayerDeck2.Count; j++ )
				{
					CardCreator.Card c = (CardCreator.Card)arPlayerDeck2[ j ];
					if ( c.Equals( l.BaseCard ) )
					{
						arPlayerDeck2.RemoveAt( j );
						j--;
					}
				}
				for ( int j = 0; j < arPlayerDeck3.Count; j++ )
				{
					CardCreator.Card c = (CardCreator.Card)arPlayerDeck3[ j ];
					if ( c.Equals( l.BaseCard ) )
					{
						arPlayerDeck3.RemoveAt( j );
						j--;
					}
				}
				for ( int j = 0; j < arPlayerDeck4.Count; j++ )
				{
					CardCreator.Card c = (CardCreator.Card)arPlayerDeck4[ j ];
					if ( c.Equals( l.BaseCard ) )
					{
						arPlayerDeck4.RemoveAt( j );
						j--;
					}
				}
				arLib.RemoveAt( i );
				i--;
			}
		}
	}

	/// <summary>
	/// Returns a copy of the first enemy deck whose name equals szLevel in the chosen difficulty
	/// list, so callers can change it without touching the stored deck. With no match it returns a
	/// new empty LibraryDeck rather than null.
	/// </summary>
	public LibraryDeck GetCurrentLevel( bool Hard, string szLevel )
	{
		LibraryDeck currLevel = new LibraryDeck();
		if ( !Hard )
		{
			foreach ( LibraryDeck l in arNormalEnDeck )
			{
				if ( l.Name.Equals( szLevel ) )
				{
					currLevel = new LibraryDeck( l );
					break;
				}
			}
		}
		else
		{
			foreach ( LibraryDeck l in arHardEnDeck )
			{
				if ( l.Name.Equals( szLevel ) )
				{
					currLevel = new LibraryDeck( l );
					break;
				}
			}
		}

		return currLevel;
	}

	
	/*
	 * 	Sorting functions
	 */
	public ArrayList SortOnName( ArrayList List )
	{
		// The key is the name followed by the mutation number, compared as plain strings, so for
		// the same name mutation 10 sorts before mutation 2.
		ArrayList ret = new ArrayList(1000);
		ArrayList Lib = new ArrayList(1000);

		//Convert each entry into a <Name+Mutation> string and puts into sort array
		foreach ( LibraryCard c in List )
			Lib.Add( c.BaseCard.csName + c.Mutation.ToString() );
		//Sort array
		Lib.Sort();

		//Puts all entries of Lib into ret in this order
		foreach ( string s in Lib )
		{
			foreach ( LibraryCard c in List )
			{
				string t = c.BaseCard.csName + c.Mutation.ToString();
				if ( t.Equals( s ) )
				{
					ret.Add( c );
					break;
				}
			}
		}

		return ret;
	}

	public ArrayList SortOnNumber( ArrayList List )
	{
		// Returns cards grouped by card number 1 to 75, each group ordered by mutation; cards
		// numbered outside that range are not in the result.
		ArrayList ret = new ArrayList(1000);
		ArrayList Lib = new ArrayList(1000);
		ArrayList IDorder = new ArrayList(1000);
		ArrayList bs = new ArrayList(1000);
		ArrayList sortedCards = new ArrayList(1000);

		//Basically, put the first list into the second list sorted
		foreach ( LibraryCard c in List )
			Lib.Add( c.BaseCard.sCardNumber );
		Lib.Sort();

		// Unboxing to short requires sCardNumber to be a short. Each number takes the first card
		// with that ID not already taken, so cards sharing a number are each taken once.
		foreach ( short s in Lib )
		{
			foreach ( LibraryCard c in List )
			{
				if ( c.ID == s && !IDorder.Contains( c ) )
				{
					IDorder.Add( c );
					break;
				}
			}
		}

		//For each ID, get all cards with that ID and sort by mutation
		for ( int i = 1; i < 76; i++ )
		{
			foreach ( LibraryCard c in IDorder )
			{
				if ( c.BaseCard.sCardNumber == i )
				{
					sortedCards.Add( c );
				}
				// SortOnMutation reruns after every card, so bs holds the sorted group once the
				// inner loop ends; both lists are cleared before the next number.
				bs = SortOnMutation( sortedCards );
			}
			foreach ( LibraryCard b in bs )
				ret.Add( b );
			sortedCards.Clear();
			bs.Clear();
		}

		return ret;
	}
	
	/// <summary>
	/// Orders cards by mutation number; each sorted value takes the first card that carries it.
	/// </summary>
	private ArrayList SortOnMutation( ArrayList List )
	{
		ArrayList ret = new ArrayList(1000);
		ArrayList Lib = new ArrayList(1000);
		
		foreach ( LibraryCard c in List )
			Lib.Add( c.BaseCard.sMutationNumber );
		Lib.Sort();
		
		foreach ( short s in Lib )
		{
			foreach ( LibraryCard c in List )
			{
				if ( c.BaseCard.sMutationNumber == s )
				{
					ret.Add( c );
					break;
				}
			}
		}
		
		return ret;
	}
}
