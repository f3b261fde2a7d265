/*
 * Builds the game's static data when a GameConfig is constructed: hard-coded trivia questions per
 * character id, stage definitions and character text read from CSV resources, and an ordered list
 * of skins unlocked with chest keys. Results live in static fields, so later callers read them
 * through the class, and each new construction replaces them. The character table is filled before
 * readDataFiles runs, because the CSV pass merges into existing characters and adds only the ids
 * it cannot find. Static helpers then answer queries against these collections, pairing the chest
 * list with the player's saved unlock flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Constructing an instance is what loads the data; the class has no instance fields, and
/// isInitialized is the flag other code can check to see whether a load has finished.
/// </summary>
public class GameConfig {

	public GameConfig(){
        // The dictionary is recreated here, so characters added by an earlier construction or an
        // earlier CSV pass are discarded before the table below is entered.
        characterDictionary = new Dictionary<int, GameCharacter>();
		// Each key equals the id passed to GameCharacter, which the CSV merge relies on when it
		// looks characters up by CharacterId; Add throws on a repeated key, so new entries need
		// unused ids. setQuestion returns the same object, so the question, its four options and
		// the answer are attached before Add stores it. The answer argument counts options from 1,
		// so 3 here selects the third string.
		characterDictionary.Add (0, new GameCharacter(0, "Lim Bo Seng",Gender.MALE).setQuestion("What is the name of the British resistance group that Lim Bo Seng was part of?",
		                                                                                            new string[]{"Force 146", "Dalforce", "Force 136", "Malayan People's Anti-Japanese Army"},3));
		characterDictionary.Add (1, new GameCharacter(1, "Elizabeth Choy",Gender.FEMALE).setQuestion("What honour did the British bestow Elizabeth Choy for her valour during World War II? ",
		                                                                                        new string[]{"The Order of the British Empire", "Cultural Medallion", "Bronze Cross", "The Star Pact"},1));
		characterDictionary.Add (2, new GameCharacter(2, "Adnan Saidi",Gender.MALE).setQuestion("The <i>Battle of Opium Hill</i> is also known as the <i>Battle of Pasir Panjang</i>. What is another name for Opium Hill?",
		                                                                                            new string[]{"Bukit Merah", "Bukit Chandu", "Bukit Timah", "Bukit Panjang"},2));
		characterDictionary.Add (3, new GameCharacter(3, "Naraina Pillai",Gender.MALE).setQuestion("Naraina Pillai led the construction of the Kling Temple, also known as Sri Mariamman Temple today. Where is original site for the Kling Temple?",
		                                                                                          new string[]{"Victoria Street", "Keong Saik Road", "Telok Ayer", "Serangoon Road"},3));
		characterDictionary.Add (4, new GameCharacter(4, "St. Mathilde Raclot",Gender.FEMALE).setQuestion("How many Convent of the Holy Infant Jesus (CHIJ) schools are there in Singapore today?",
        new string[] { "5", "8", "14", "11" }, 4));
		characterDictionary.Add (5, new GameCharacter(5, "Tan Tock Seng",Gender.MALE).setQuestion("What was the original name of Tan Tock Seng Hospital before it was renamed?",
		                                                                                                new string[]{"Chinese Paupers' Hospital", "Thian Hock Hospital", "Chinese Hokkien Hospital", "Butterworth Hospital"},1));
		characterDictionary.Add (6, new GameCharacter(6, "Tan Kah Kee",Gender.MALE).setQuestion("Besides being a prominent Chinese businessman, Tan Kah Kee was also a respected community leader. Which association did Tan Kah Kee served as president?",
		                                                                                        new string[]{"Singapore Chinese Chamber Commerce", "Singapore Hokkien Huay Kuan", "Singapore Oversea Chinese Merchants' Association", "Singapore High School Institution"},2));
		characterDictionary.Add (7, new GameCharacter(7, "Jack Sim",Gender.MALE).setQuestion("What did Time magazine, in 2008, named Jack Sim as?",
		                                                                                        new string[]{"Social Entrepreneur of the Year", "Fellow of Ashoka", "Heroes of the Environment", "Innovator of the Year"},3));
		characterDictionary.Add (8, new GameCharacter(8, "Tan Lark Sye",Gender.MALE).setQuestion("Tan Lark Sye contributed immensely to education, one of which was the creation of Nanyang University or Nantah. Which year did Nanyang University first began its classes?",
		                                                                                        new string[]{"1980", "1969", "1949", "1956"},4));
		characterDictionary.Add (9, new GameCharacter(9, "Lee Kong Chian",Gender.MALE).setQuestion("Lee Kong Chian Reference Library was set up in 2005 to honour Lee Kong Chian's contributions. Where is Lee Kong Chian Reference Library located?",
		                                                                                        new string[]{"Victoria Street", "Singapore Management University", "Keong Saik Road", "North Bridge Road"},1));
		characterDictionary.Add (10, new GameCharacter(10, "Dick Lee",Gender.MALE).setQuestion("Which year was the song <i>Home</i> first performed for the National Day Parade?",
		                                                                                        new string[]{"1998", "1995", "1999", "2005"},1));
		characterDictionary.Add (11, new GameCharacter(11, "Taufik Batisah",Gender.MALE).setQuestion("In 2005, Taufik Batisah was appointed the ______ ambassador for Health Promotion Board.",
		                                                                                        new string[]{"Smoke-free", "Malay Language", "Healthy Lifestyle", "Dance for Health"},1));
		characterDictionary.Add (12, new GameCharacter(12, "Jeremy Monteiro",Gender.MALE).setQuestion("Which of these national songs did Jeremy Monteiro compose?",
		                                                                                        new string[]{"Majulah Singapura", "Count On Me Singapore", "One People, One Nation, One Singapore", "Home"},3));

		characterDictionary.Add (13, new GameCharacter(13, "Jack Neo",Gender.MALE).setQuestion("Which was Jack Neo's most successful movie in the box office?",
		                                                                                        new string[]{"Money No Enough", "Ah Boys to Men", "I Not Stupid", "The Lion Men"},2));
		characterDictionary.Add (14, new GameCharacter(14, "Wang Sa & Ye Feng",Gender.MALE).setQuestion("With their comedy routine, Wang Sa & Ye Feng entertained a generation of viewers. Their catch phrase was <i>\"Tee ah, agak-agak chiu ho?\"</i>. What does it mean?",
		                                                                                        new string[]{"<i>\"Brother, take it easy!\"</i>", "<i>\"Brother, estimate well!\"</i>", "<i>\"Brother, you shall not pass!\"</i>", "<i>\"Brother, we are both awesome!\"</i>"},1));
		characterDictionary.Add (15, new GameCharacter(15, "Russell Lee",Gender.MALE).setQuestion("What series of books is Russell Lee best known for writing?",
		                                                                                        new string[]{"True Singapore Ghost Stories", "I Have a Date With a Ghost", "My Wife is a Ghost", "Russell and the Seven Ghosts"},1));
		characterDictionary.Add (16, new GameCharacter(16, "Anthony Chen",Gender.MALE).setQuestion("The film, <i>Ilo Ilo</i>, was inspired by Anthony Chen's ______.",
		                                                                                        new string[]{"Instagram", "Principal", "Classmate", "Family Maid"},4));
		characterDictionary.Add (17, new GameCharacter(17, "Gurmit Singh",Gender.MALE).setQuestion("Which on-screen character is Gurmit Singh best known for portraying?",
		                                                                                        new string[]{"Yio Chu Kang", "Phua Chu Kang", "Dominic Phua", "Chua Chu Kang"},2));
		characterDictionary.Add (18, new GameCharacter(18, "Kumar",Gender.MALE).setQuestion("What is Kumar best known for?",
		                                                                                        new string[]{"Cross-dressing style", "Computer programming skill", "Athletic prowess", "Mimicking animal behaviours"},1));
		characterDictionary.Add (19, new GameCharacter(19, "Anita Sarawak",Gender.FEMALE).setQuestion("Anita Sarawak was dubbed a ______ at the young age of 19.",
		                                                                                        new string[]{"Diva", "A Songstress", "First Lady of Song", "Singing Cyclone"},4));
		characterDictionary.Add (20, new GameCharacter(20, "Tan Howe Liang",Gender.MALE).setQuestion("For 48 years, Tan Howe Liang stood as the only Singaporean Olympic medalist. Today his 1960 Olympics medal is on display at ______.",
		                                                                                        new string[]{"National Museum", "National Library", "Singapore Sports Council Museum", "Victoria Theatre"},3));
		characterDictionary.Add (21, new GameCharacter(21, "Ang Peng Siong",Gender.MALE).setQuestion("Till this day, Ang Peng Siong's ______ record of 22.69s still stands as the National Record.",
		                                                                                        new string[]{"50m backstroke", "50m breaststroke", "50m freestyle", "50m butterfly"},3));
		characterDictionary.Add (22, new GameCharacter(22, "Quah Kim Song",Gender.MALE).setQuestion("Quah Kim Song was named the Footballer of the Year on ______.",
		                                                                                        new string[]{"1973", "1976", "1974", "1972"},3));															
		characterDictionary.Add (23, new GameCharacter(23, "Lee Han Seng",Gender.MALE).setQuestion("The Thomson Road Grand Prix circuit was ______ long.",
		                                                                                        new string[]{"4.865 km", "4.865 miles", "3.023 km", "3.142 km"},1));
		characterDictionary.Add (24, new GameCharacter(24, "Theresa Goh",Gender.FEMALE).setQuestion("Theresa Goh was awarded the Public Service Medal in the National Day Awards ______",
		                                                                                        new string[]{"2010", "2008", "2005", "2015"},2));
		characterDictionary.Add (25, new GameCharacter(25, "Nurshahrin Shahrudin",Gender.MALE).setQuestion("At the SEA Games 2013, Nurshahrin Shahrudin won the bronze medal in ______.",
		                                                                                        new string[]{"Men's Artistic Singles", "Men's Artistic Doubles", "Men's Artistic Team", "Men's 55-60 kg Tarung"},2));
		characterDictionary.Add (26, new GameCharacter(26, "Joscelin Yeo",Gender.FEMALE).setQuestion("How many Olympic Games did Joscelin Yeo represented Singapore in?",
		                                                                                        new string[]{"5", "2", "3", "4"},4));
		characterDictionary.Add (27, new GameCharacter(27, "Jing Jun Hong",Gender.FEMALE).setQuestion("How many Olympic Games did Jing Jun Hong represented Singapore in?",
		                                                                                        new string[]{"1", "2", "3", "4"},3));
		characterDictionary.Add (28, new GameCharacter(28, "Laurentia Tan",Gender.FEMALE).setQuestion("Laurentia Tan was conferred the Public Service Star by the President in November 2012. What is another name for the Public Service Star?",
		                                                                                        new string[]{"Pingat Kepujian", "Pingat Pentadbiran Awam", "Bintang Bakti Masyarakat", "Pingat Jasa Gemilang"},3));
		characterDictionary.Add (29, new GameCharacter(29, "Fandi Ahmad",Gender.MALE).setQuestion("Which football club did Fandi Ahmad regretted not joining when he was offered the chance?",
		                                                                                        new string[]{"Ajax Amsterdam", "LionsXII", "Niac Mitra", "FC Groningen"},1));
		characterDictionary.Add (30, new GameCharacter(30, "Anthony Poon",Gender.MALE).setQuestion("Which series of paintings is Anthony Poon best known for?",
		                                                                                        new string[]{"Heroes", "Storm", "Wave", "Flame"},3));
		characterDictionary.Add (31, new GameCharacter(31, "Lim Nan Seng",Gender.MALE).setQuestion("When was the very first Merlion statue first unveiled?",
		                                                                                        new string[]{"15 September 1972", "15 November 1971", "26 August 1972", "26 July 1971"},1));
		characterDictionary.Add (32, new GameCharacter(32, "Neila Sathyalingam",Gender.FEMALE).setQuestion("Neila Sathyalingam was awarded the Cultural Medallion for her contributions in ______.",
		                                                                                        new string[]{"Music", "Dance", "Theatre", "Literature"},2));
		characterDictionary.Add (33, new GameCharacter(33, "Ahmad Ja'afar",Gender.MALE).setQuestion("Which of the following songs was NOT composed by Ahmad Ja'afar?",
		                                                                                        new string[]{"Selamat Hari Raya", "Ibu", "Rasa Sayang", "Bunga Tanjung"},3));
		characterDictionary.Add (34, new GameCharacter(34, "Cher Yam Tian",Gender.FEMALE).setQuestion("Which year did Cher Yam Tian and her husband started selling what was the first known record of Chilli Crab?",
		                                                                                        new string[]{"1945", "1954", "1965", "1956"},4));
		characterDictionary.Add (35, new GameCharacter(35, "Zubir Said",Gender.MALE).setQuestion("During 1949, which film production company did Zubir Said worked as a music composer for?",
		                                                                                        new string[]{"Shaw Brothers", "Warner Brothers", "Film and Music", "Film Freaks"},1));
		characterDictionary.Add (36, new GameCharacter(36, "Han Sai Por",Gender.FEMALE).setQuestion("Han Sai Por was awarded the Cultural Medallion for her excellence in ______.",
		                                                                                        new string[]{"Theatre", "Art", "Dance", "Literature"},2));
		characterDictionary.Add (37, new GameCharacter(37, "Kuo Pao Kun",Gender.MALE).setQuestion("What is the name of the arts centre that Kuo Pao Kun founded in 1990?",
		                                                                                        new string[]{"The Recreational Station", "National Arts & Theatre Centre", "The Substation", "The Powerstation"},3));
		characterDictionary.Add (38, new GameCharacter(38, "Tan Swie Hian",Gender.MALE).setQuestion("Which prestigious French arts award did Tan Swie Hian win in 1978?",
		                                                                                        new string[]{"Singapore Book Award", "Singapore Chinese Literature Prize", "Marin Sorescu International Poetry Prize", "Chevalier de l'Ordre des Arts et des Lettres"},4));
		characterDictionary.Add (39, new GameCharacter(39, "Paul Abisheganaden",Gender.MALE).setQuestion("Paul Abisheganaden was the principal of Victoria School from ______.",
		                                                                                        new string[]{"1959 to 1962", "1963 to 1968", "1960 to 1972", "1962 to 1964"},1));
		characterDictionary.Add (40, new GameCharacter(40, "Lee Hsien Loong",Gender.MALE).setQuestion("Which year did Lee Hsien Loong became appointed as Singapore's third Prime Minister?",
		                                                                                        new string[]{"2010", "1994", "2004", "1998"},3));
		characterDictionary.Add (41, new GameCharacter(41, "Chao Tzee Cheng",Gender.MALE).setQuestion("Professor Chao Tzee Cheng was nicknamed the ______ by his associates for his tremendous ability to solve unsolved murder cases.",
		                                                                                        new string[]{"Justice of Murder", "Captain Justice", "Captain Forensics", "Justice of Forensics"},1));
		characterDictionary.Add (42, new GameCharacter(42, "Cheong Koon Hean",Gender.FEMALE).setQuestion("Dr Cheong Koon Hean led the planning of the ______ precinct, creating a signature skyline for Singapore and a vibrant live-work-play destination?",
		                                                                                        new string[]{"Bedok", "Marina Bay", "City Hall", "Jurong"},2));
		characterDictionary.Add (43, new GameCharacter(43, "Tan Sri Datuk Professor Ahmad Ibrahim",Gender.MALE).setQuestion("Which year was Tan Sri Datuk Professor Ahmad Ibrahim appointed as Singapore's first Attorney-General?",
		                                                                                        new string[]{"1946", "1959", "1966", "1955"},3));
		characterDictionary.Add (44, new GameCharacter(44, "Subhas Anandan",Gender.MALE).setQuestion("Which association honoured Subhas Anandan on 28 October 2014 for his substantial contributions towards the legal profession and being a champion of pro bono work for several decades?",
		                                                                                        new string[]{"Cuesports Singapore", "Attorney General's Chambers (Singapore)", "Association of Criminal Lawyers of Singapore (ACLS)", "Association of Muslim Lawyers (Singapore)"},4));
		characterDictionary.Add (45, new GameCharacter(45, "Ong Teng Cheong",Gender.MALE).setQuestion("Which year was Ong Teng Cheong appointed deputy prime minister?",
		                                                                                        new string[]{"1990", "1985", "1992", "1988"},1));
		characterDictionary.Add (46, new GameCharacter(46, "Benjamin Henry Sheares",Gender.MALE).setQuestion("How many terms did Benjamin Henry Sheares served as President of Singapore?",
		                                                                                        new string[]{"1", "4", "3", "2"},3));
		characterDictionary.Add (47, new GameCharacter(47, "Yusuf Ishak",Gender.MALE).setQuestion("Yusuf Bin Ishak was already the ______ when Singapore gained independence on 9 August 1965 whereupon he assumed the role of the first President of Singapore.",
		                                                                                        new string[]{"Head Officer", "Yang di Pertuan Negara", "Minister of State", "Member of Legislative Assembly"},2));
		characterDictionary.Add (48, new GameCharacter(48, "Sir Stamford Raffles",Gender.MALE).setQuestion("When was a Town Plan Committee established by Sir Stamford Raffles to oversee the creation of separate areas for different ethnic groups?",
		                                                                                        new string[]{"August 1825", "October 1819", "September 1819", "October 1822"},4));
		// Last hard-coded entry; ids 0 to 49 are consecutive, and any CharacterId the CSV supplies
		// beyond them becomes a new character that has no question.
		characterDictionary.Add (49, new GameCharacter(49, "Lee Kuan Yew",Gender.MALE).setQuestion("How old was Lee Kuan Yew when he became prime minister of the self-governing state of Singapore?",
		                                                                                        new string[]{"35", "42", "38", "32"},1));


        #region Data Files
        // Runs after the character table because the CharacterInfo pass only overwrites name and
        // background text on ids that already exist; run earlier, its rows would add characters
        // without questions and the Add calls above would then throw on those ids.
        readDataFiles();
        #endregion Data Files

        // Order in this list is the unlock order, since getCurrentChestUnlockable returns the
        // first entry the player does not own yet. Arguments are item kind, item id and keys
        // needed, so the first entry offers avatar skin 1 for 1 key and the second carriage skin 1
        // for 2 keys; ids run from 1 to 7 for each kind, alternating avatar and carriage.
        chestUnlockableItems = new List<ChestUnlockable>();
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 1, 1));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 1, 2));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 2, 2));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 2, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 3, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 3, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 4, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 4, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 5, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 5, 5));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 6, 3));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 6, 2));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 7, 2));
        chestUnlockableItems.Add(new ChestUnlockable(ChestUnlockable.ItemType.CARRIAGE_SKIN, 7, 3));

        // Starts empty here, so getGameplayUnlockableItemInfo returns null for every query until
        // entries are added to this list.
        gameplayUnlockableItems = new List<GameplayUnlockable>();

        // Set only after every collection above is built; if readDataFiles throws on a malformed
        // row, this line is never reached and the flag stays false.
        isInitialized = true;
	}
	#region Static Variables
	/// <summary>
	/// Keyed by character id; values come from the constructor's table with the CSV name and
	/// background text merged in.
	/// </summary>
	public static Dictionary<int, GameCharacter> characterDictionary;

	/// <summary>
	/// Both lists are null until a GameConfig is constructed, so the static lookups below need a
	/// construction to have happened first.
	/// </summary>
	public static List<ChestUnlockable> chestUnlockableItems;
	public static List<GameplayUnlockable> gameplayUnlockableItems;
	/// <summary>
	/// Keyed by the StageId column of the Stages CSV; created inside readDataFiles, so it is null
	/// until the first GameConfig is built.
	/// </summary>
	public static Dictionary<int, StageInfo> stageDictionary;
	public static bool isInitialized = false;
	#endregion
	#region Static Methods
	/// <summary>
	/// Walks chestUnlockableItems in list order and returns the first entry whose flag in the
	/// player's saved unlock array is false. An id at or beyond that array's length is passed over
	/// rather than returned, and GAME_MODE entries match no branch and are passed over too. Returns
	/// null once every listed item is owned. Example: with avatar skin 1 unlocked and carriage skin
	/// 1 not, the result is the carriage skin 1 entry needing 2 keys.
	/// </summary>
	public static ChestUnlockable getCurrentChestUnlockable()
    {
        // Unlock flags are read from PlayerDataManager.Instance on every call and nothing is
        // cached here, so the answer changes as soon as a flag there is set.
        PlayerDataManager ds = PlayerDataManager.Instance;
		for(int i=0; i<chestUnlockableItems.Count; i++)
		{
			ChestUnlockable item = chestUnlockableItems[i];
			if(item.itemType == ChestUnlockable.ItemType.AVATAR_SKIN)
			{
				// The length check keeps an id that the saved array cannot hold from throwing an
				// index error; such an item is skipped and the search moves on.
				if(item.itemId < ds.securePlayerData.itemUnlockAvatar.Length && !ds.securePlayerData.itemUnlockAvatar[item.itemId])
				{
					return item;
				}
			}
			else if(item.itemType == ChestUnlockable.ItemType.CARRIAGE_SKIN)
			{
				if(item.itemId < ds.securePlayerData.itemUnlockCarriage.Length && !ds.securePlayerData.itemUnlockCarriage[item.itemId])
				{
					return item;
				}
			}
			else if(item.itemType == ChestUnlockable.ItemType.CHARACTER)
			{
				if(item.itemId < ds.securePlayerData.charactersUnlocked.Length && !ds.securePlayerData.charactersUnlocked[item.itemId])
				{
					return item;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Linear search comparing both kind and id, because the same id can name items of different
	/// kinds, as avatar skin 1 and carriage skin 1 do in the chest list. Returns the first match,
	/// or null when nothing matches.
	/// </summary>
	public static GameplayUnlockable getGameplayUnlockableItemInfo(ChestUnlockable.ItemType itemType, int itemId)
	{
		for(int i=0; i<gameplayUnlockableItems.Count; i++)
		{
			GameplayUnlockable item = gameplayUnlockableItems[i];
			if(itemType == item.itemType && itemId == item.itemId)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up by the raw StageId value from the CSV with no offset applied; returns null for an
	/// id that no row supplied instead of throwing.
	/// </summary>
	public static StageInfo getStageInfo(int stageNumZeroIndex)
	{
		if(stageDictionary.ContainsKey(stageNumZeroIndex))
		{
			return stageDictionary[stageNumZeroIndex];
		}
		else
		{
			return null;
		}
		
	}
	#endregion
	#region Data Configuration
	/// <summary>
	/// Loads stage rows into a fresh stageDictionary, then merges character rows into
	/// characterDictionary. Required stage columns (StageId, TotalFetchablePassengers,
	/// MaxWaitingPassengers, Objective1 to Objective3, Obj1Val to Obj3Val) are read by direct
	/// dictionary indexing, so a row missing one of them throws and stops the load; Night and
	/// VipStayDuration are optional and fall back to false and 10.
	/// </summary>
	public void readDataFiles(){
		// Each list element is one CSV row, a dictionary from column header to cell value.
		List<Dictionary<string,object>> data = CSVReader.Read("Data/Stages");
		StageInfo info;
		// Rebuilt on every call, so stages from an earlier load do not survive.
		stageDictionary = new Dictionary<int, StageInfo>();
		for(int i=0;i<data.Count;i++){
			int stageUid = Convert.ToInt32 (data [i] ["StageId"]);
			int totalPassengers = Convert.ToInt32(data[i]["TotalFetchablePassengers"]);
			int maxWaitingPass = Convert.ToInt32(data[i]["MaxWaitingPassengers"]);
			// Night is optional: a missing column leaves false, and a cell Convert.ToBoolean
			// cannot parse as true or false also yields false instead of aborting the load.
			bool isNightStage = false;
			if(data[i].ContainsKey("Night"))
			{
				try
				{
					isNightStage = Convert.ToBoolean(data[i]["Night"]);
				}
				catch(FormatException)
				{
					isNightStage = false;
				}
			}

			// Same pattern as Night, with 10 as the fallback, which equals StageInfo's own field
			// default. Example: a cell of 7.5 gives 7.5, while a text cell such as abc raises
			// FormatException and gives 10.
			float vipStayDuration = 10.0f;
			if (data [i].ContainsKey ("VipStayDuration")) {
				try{
					vipStayDuration = Convert.ToSingle (data [i] ["VipStayDuration"]);
				}
				catch(FormatException)
				{
					vipStayDuration = 10.0f;
				}
			}

			// Objective names go through getObjectiveTypeFromString, which ignores letter case and
			// maps unknown text to DELIVER_ANY_PASSENGERS_AMOUNT, so a misspelled objective
			// becomes that type rather than an error.
			StageInfo.ObjectiveType obj1 = getObjectiveTypeFromString(data[i]["Objective1"].ToString());
			int obj1Val = Convert.ToInt32(data[i]["Obj1Val"]);
			StageInfo.ObjectiveType obj2 = getObjectiveTypeFromString(data[i]["Objective2"].ToString());
			int obj2Val = Convert.ToInt32(data[i]["Obj2Val"]);
			StageInfo.ObjectiveType obj3 = getObjectiveTypeFromString(data[i]["Objective3"].ToString());
			int obj3Val = Convert.ToInt32(data[i]["Obj3Val"]);
			// The constructor takes neither the night flag nor the VIP duration, so both are
			// assigned right after it.
			info = new StageInfo (stageUid, obj1, obj1Val, obj2, obj2Val, obj3, obj3Val, totalPassengers,maxWaitingPass);
			info.isNight = isNightStage;
			info.vipStayDuration = vipStayDuration;

			// A repeated StageId does not throw: the later row replaces the earlier one.
			if(!stageDictionary.ContainsKey(info.stageId)){
				stageDictionary.Add(info.stageId, info);
			}
			else{
				stageDictionary[info.stageId] = info;
			}

		}
		#region Character Info
		// Character rows reuse the same list variable; each row carries CharacterId, CharName and
		// CharInfo.
		data = CSVReader.Read("Data/CharacterInfo");
		for(int i=0;i<data.Count;i++){
			int id = Convert.ToInt32(data[i]["CharacterId"]);
			string name = Convert.ToString(data[i]["CharName"]);
			string infotext = Convert.ToString(data[i]["CharInfo"]);
			// The CSV text marks line breaks as <br> and escapes quotes by doubling them; both are
			// turned back here. Example: a cell reading Said ""go""<br>Left becomes Said "go", a
			// line break, then Left.
			infotext = infotext.Replace("<br>", "\n");
			infotext = infotext.Replace("\"\"", "\"");
			// Known ids keep their hard-coded question, options, answer and gender and take only
			// the CSV name and background; unknown ids become new characters with gender MALE,
			// leaving question and options null.
			if(characterDictionary.ContainsKey(id)){
				GameCharacter character = characterDictionary[id];
				character.setName(name);
				character.setBackgroundInfo(infotext);
			}
			else{
				GameCharacter ch  = new GameCharacter(id, name, Gender.MALE,infotext);
				characterDictionary.Add(ch.charId, ch);
			}
		}
		
		
		#endregion Character Info
	}

	/// <summary>
	/// Matches the lower-cased cell text against one fixed key per ObjectiveType member and returns
	/// that member; any other text, including an empty cell, returns DELIVER_ANY_PASSENGERS_AMOUNT,
	/// the same as fetch_amt. Example: FETCH_VIP and Fetch_Vip both give UNLOCK_VIP_PASSENGER.
	/// </summary>
	StageInfo.ObjectiveType getObjectiveTypeFromString(string str)
	{
		if(string.Compare(str.ToLower(), "fetch_amt") == 0)
		{
			return StageInfo.ObjectiveType.DELIVER_ANY_PASSENGERS_AMOUNT;
		}
		else if(string.Compare(str.ToLower(), "happy_amt") == 0)
		{
			return StageInfo.ObjectiveType.DELIVER_HAPPY_PASSENGERS_AMOUNT;
		}
		else if(string.Compare(str.ToLower(), "fetch_vip") == 0)
		{
			return StageInfo.ObjectiveType.UNLOCK_VIP_PASSENGER;
		}
		else if(string.Compare(str.ToLower(), "fetch_rascal_amt") == 0)
		{
			return StageInfo.ObjectiveType.FETCH_RASCALS_AMOUNT;
		}
		else if(string.Compare(str.ToLower(), "get_combo_2") == 0)
		{
			return StageInfo.ObjectiveType.GET_COMBO_2;
		}
		else if(string.Compare(str.ToLower(), "get_combo_3") == 0)
		{
			return StageInfo.ObjectiveType.GET_COMBO_3;
		}
		else if(string.Compare(str.ToLower(), "get_combo_4") == 0)
		{
			return StageInfo.ObjectiveType.GET_COMBO_4;
		}
		else if(string.Compare(str.ToLower(), "get_powerup_stamina") == 0)
		{
			return StageInfo.ObjectiveType.GET_POWERUP_STAMINA;
		}
		else if(string.Compare(str.ToLower(), "get_powerup_happiness") == 0)
		{
			return StageInfo.ObjectiveType.GET_POWERUP_HAPPINESS;
		}
		else if(string.Compare(str.ToLower(), "use_warp") == 0)
		{
			return StageInfo.ObjectiveType.USE_WARP;
		}
		else if(string.Compare(str.ToLower(), "use_erp") == 0)
		{
			return StageInfo.ObjectiveType.USE_ERP;
		}
		else if(string.Compare(str.ToLower(), "abandon_amt") == 0)
		{
			return StageInfo.ObjectiveType.PASSENGERS_ABANDON_AMOUNT;
		}
		else
		{
			return StageInfo.ObjectiveType.DELIVER_ANY_PASSENGERS_AMOUNT;
		}

	}
	#endregion Data Configuration

	#region Game Config
    /// <summary>
    /// Compile-time constants: their values are copied into the code that uses them, so a change
    /// takes effect only where that code is rebuilt.
    /// </summary>
    public const int TOTAL_DRIVER_SKINS = 8;
    public const int TOTAL_CARRIAGE_SKINS = 8;

    public const int TOTAL_GENERIC_PASSENGERS = 1;

    public const float RASCAL_SEAT_HOG_DURATION = 20f;
	#endregion Game Config
}

/// <summary>
/// Holds one character's display data and trivia question; every property has a private setter, so
/// values change only through the constructors and the set methods.
/// </summary>
public class GameCharacter{
	public int charId { get; private set;}
	public string charName { get; private set;  }
	public Gender gender {get; private set;}
	public string backgroundInfo {get; private set;}
	public string question { get; private set; }
	public string[] options { get; private set; }
	public int correctTriviaAnswerIndex { get; private set; }
	/// <summary>
	/// Leaves backgroundInfo null; the CSV merge in GameConfig fills it for ids that appear in
	/// CharacterInfo.
	/// </summary>
	public GameCharacter(int cId, string cName, Gender cGender){
		this.charId = cId;
		this.charName = cName;
		this.gender = cGender;
	}

	/// <summary>
	/// Used by the CSV merge for ids without a hard-coded entry; question and options stay null and
	/// correctTriviaAnswerIndex stays 0 unless setQuestion is called later.
	/// </summary>
	public GameCharacter(int cId, string cName, Gender cGender, string backgroundText){
		this.charId = cId;
		this.charName = cName;
		this.backgroundInfo = backgroundText;
		this.gender = cGender;
	}

	public void setName(string cName){
		this.charName = cName;
	}

	public void setBackgroundInfo(string backgroundText){
		backgroundInfo = backgroundText;
	}

	/// <summary>
	/// Stores the question, its options and the 1-based position of the right option, then returns
	/// this so it can be chained onto construction. Example: four options with correctOption 2
	/// means options[1] is the answer. The array reference is stored as given, so later changes to
	/// that array by the caller show through.
	/// </summary>
	public GameCharacter setQuestion(string qnsStr, string[] optionStr, int correctOption){
		question = qnsStr;
		options = optionStr;
		correctTriviaAnswerIndex = correctOption;
		return this;
	}
}

/// <summary>
/// An unlockable identified by its kind and an id within that kind; keysNeeded holds the key count
/// given in GameConfig's chest table.
/// </summary>
public class ChestUnlockable
{
	public enum ItemType{AVATAR_SKIN, CARRIAGE_SKIN, CHARACTER, GAME_MODE}
	public ItemType itemType;
	public int itemId;
	public int keysNeeded;

	public ChestUnlockable(ItemType itmType, int itmId, int keys)
    {
		this.itemType = itmType;
        this.itemId = itmId;
        this.keysNeeded = keys;
	}
}

/// <summary>
/// Unlockable described by a stage condition; every instance carries keysNeeded -1 from the base
/// call.
/// </summary>
public class GameplayUnlockable : ChestUnlockable
{
	public enum UnlockCriteria {CLEAR_STAGE_WITH_MIN_STARS, CLEAR_STAGE_WITH_MIN_SCORE, CLEAR_STAGE_WITH_MIN_TIME}
	public UnlockCriteria unlockCriteria;
	/// <summary>
	/// criteriaVal1 is a stage number counted from 0, since criteriaText shows it with 1 added;
	/// criteriaVal2 is the star count, score or seconds, depending on unlockCriteria.
	/// </summary>
	public float criteriaVal1;
	public float criteriaVal2;
	
	/// <summary>
	/// Built once in the constructor as Unity rich text with colour tags; changing the criteria
	/// fields afterwards does not update it.
	/// </summary>
	public string criteriaText {get; private set;}
	

	public GameplayUnlockable(ItemType itmType, int itmId, UnlockCriteria criteria, float criteria1, float criteria2): base(itmType, itmId, -1)
    { 
        this.itemType = itmType;
        this.itemId = itmId;
        this.unlockCriteria = criteria;
        this.criteriaVal1 = criteria1;
        this.criteriaVal2 = criteria2;

		// Both values are floats: the stage number, stars and score are truncated by the int cast,
		// while seconds keep their fraction. Example: criteria1 2 and criteria2 45.5 under
		// CLEAR_STAGE_WITH_MIN_TIME give Stage 3 within 45.5 Seconds; criteria2 2.9 under
		// CLEAR_STAGE_WITH_MIN_STARS shows 2 Star(s). The default branch is reached only by a
		// value outside the declared members.
		switch(unlockCriteria){
		case UnlockCriteria.CLEAR_STAGE_WITH_MIN_STARS:
				criteriaText = "Complete <color=#FFC91A>Stage " + (((int)criteriaVal1) + 1).ToString() + "</color> with at least <color=#FFC91A>" + ((int)criteriaVal2).ToString() + " Star(s)</color>.";
				break;
		case UnlockCriteria.CLEAR_STAGE_WITH_MIN_SCORE:
			criteriaText = "Complete <color=#FFC91A>Stage " + (((int)criteriaVal1) + 1).ToString() + "</color> with at least <color=#FFC91A>" + ((int)criteriaVal2).ToString() + " Points</color>.";
			break;
		case UnlockCriteria.CLEAR_STAGE_WITH_MIN_TIME:
			criteriaText = "Complete <color=#FFC91A>Stage " + (((int)criteriaVal1) + 1).ToString() + "</color> within <color=#FFC91A>" + criteriaVal2.ToString() + " Seconds</color>.";
			break;
		default:
			criteriaText = string.Empty;
			break;
		}
	}
}

/// <summary>
/// Per-stage settings: three objective kinds with their values, passenger limits, a night flag and
/// a VIP stay duration. isNight and vipStayDuration are not constructor parameters, so code that
/// builds a StageInfo must set them afterwards or keep false and 10.
/// </summary>
public class StageInfo
{
	/// <summary>
	/// getObjectiveTypeFromString has one text key for each member here, and the first member
	/// doubles as its fallback for unknown text.
	/// </summary>
	public enum ObjectiveType {DELIVER_ANY_PASSENGERS_AMOUNT, DELIVER_HAPPY_PASSENGERS_AMOUNT, UNLOCK_VIP_PASSENGER, FETCH_RASCALS_AMOUNT,
		GET_COMBO_2, GET_COMBO_3, GET_COMBO_4, GET_POWERUP_STAMINA, GET_POWERUP_HAPPINESS, USE_WARP, USE_ERP, PASSENGERS_ABANDON_AMOUNT}
	public int stageId;
	public ObjectiveType objective1;
	public int objective1Value;
	public ObjectiveType objective2;
	public int objective2Value;
	public ObjectiveType objective3;
	public int objective3Value;
	public int totalFetchablePassengers;
	public int maxWaitingPassengers;
	public bool isNight;
	public float vipStayDuration = 10.0f;
	public StageInfo(int stageUid, 
	                 ObjectiveType obj1, int obj1Val,
	                 ObjectiveType obj2, int obj2Val,
	                 ObjectiveType obj3, int obj3Val,
	                 int totalPassengers, int maxWaiting)
	{
		stageId = stageUid;
		objective1 = obj1;
		objective2 = obj2;
		objective3 = obj3;
		objective1Value = obj1Val;
		objective2Value = obj2Val;
		objective3Value = obj3Val;
		totalFetchablePassengers = totalPassengers;
		maxWaitingPassengers = maxWaiting;
	}
}
