/*
 * Builds a roster of computer opponents from parallel tables and later applies one of them to an
 * avatar before a fight. The constructor walks the name table and, for each position i, copies the
 * name, three lines of text, speed, strength, level and a seven-value row into one settings
 * struct, then appends it to the static aiPlayers list. LoadCustumAiSettings reads the same
 * position from aiPlayers and aiAvatars. It registers that avatar as player two, pushes the stats
 * to the avatar, the AI component and the shared Settings, Gui and GamePlay fields, and finally
 * hands the avatar to the AI.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using UtilityLib;

namespace AvatarKarateGame
{
    public sealed class AiManager
    {
        #region AiPlayerSettings
        /// <summary>
        /// Bundles everything one opponent needs. As a struct it is copied into aiPlayers, but the
        /// two arrays inside are shared references, so editing an array element through any copy
        /// changes it for all copies.
        /// </summary>
        public struct AiPlayerSettings
        {
            public string name;
            public string[] characterText;
            public int[] customAiSettings;
            public float movementSpeed;
            public short strength;
            public AiLevel aiLevel;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The AI always takes the second slot, and LoadCustumAiSettings passes this value as both
        /// of the first two arguments of AddLocalAvatar.
        /// </summary>
        public const PlayerIndex CurrentAiPlayerIndex = PlayerIndex.Two;
        ArtificialIntelligence artificialIntelligence;
        AvatarKarate avatarKarate;
        /// <summary>
        /// Holds one avatar per opponent, at the same position as its entry in aiPlayers. A slot
        /// must be filled before LoadCustumAiSettings is called with its index, because the avatar
        /// is used without a null check.
        /// </summary>
        public Avatar[] aiAvatars = new Avatar[20];
        AiPlayerSettings[] aiPlayerSettings;

        /// <summary>
        /// The length of this table sets how many opponents the constructor builds. Each parallel
        /// table below must have at least this many entries, and the text table three times as
        /// many, or the constructor throws IndexOutOfRangeException.
        /// </summary>
        string[] aiPlayerNames = new string[] 
        {
            "Crashtest Dummy", 
            "Sailor Girl", 
            "Hairy Hothead", 
            "Yankee East", 
            "Berlin Maryott", 
            "Mike El Jack Sun", 
            "Jake Asparagus", 
            "Emotional Emmy", 
            "Dr. Greenblood", 
            "Da Spike Head", 
            "Foolish Lady", 
            "A Cyborg", 
            "Wild Tiger", 
            "Cheerleading Heidi",
            "Kenji Kazai",
            "Smokey", 
            "Granny Smith",
            "Agent Vector", 
            "Karate Champ",
            "Mr. Unbeatable"
        }; 

        /// <summary>
        /// Three lines per opponent, stored back to back: opponent i owns entries 3i, 3i+1 and
        /// 3i+2, so opponent 2 takes entries 6, 7 and 8. Inserting or removing a single line shifts
        /// the text of every later opponent.
        /// </summary>
        string[] aiPlayerCharacterText = new string[] 
        {
            "Mmm Mmm Mmm Mmm \nMmm Mmm Mmm Mmm",
            "I have survived a lot,\nit shouldn't be a problem.", 
            "Oh noes! \nWhy always me?",
            "I know I have got what \nit takes. Try to beat me.",
            "You fight like a girl. I will \nthrow you into the ocean.",
            "Do you like my fighting style \npara para paradise.",
            "I am not a great magician. \nI am just a boy with glasses.",
            "You dont hit boys with \nglasses - or do you?",
            "Imperio Hermione, \nerr.. or something.",
            "Your skills are good \nbut beyond my skills.",
            "I am in the wrong mood\nfor going on stage to fight.", 
            "I know its been a while \nsweetheart, we hardly talk.", 
            "King me baby, \nits oh-so fashionable.",
            "I dont really think \nI just fight.",
            "I have never been in paris \nbut i have been into fights.",
            "You know I am bad, \nI am bad ... really really bad.",
            "Just beat it! \nJust beat it, beat it auuu!",
            "This is thriller night \nand no ones gonna save you.", 
            "Ho! Ho! \nBottles ahead!",
            "A fight? I love fights! \nDrinks all around!",
            "The last time you left me\na pistol with one shot.", 
            "If i lose this fight \nI might cry a little.", 
            "I have to go home soon \nto my fifteen little cats.",
            "I don't trust you \nor anybody else.",
            "Ehhh interesting \nbut not logical to fight.",
            "Irritating? Ah yes ...\none of your earth emotions.",
            "Your illogical approach to fight \ndoes have its advantages.",
            "As long as I fight well \nI can get all things I want.", 
            "Everybody's talking trash \nthese days, so keep quiet?", 
            "I can score 20 points if \nI want to, but do I?",
            "Sorry cant fight you \nI am k-k-kinda busy.",
            "Cant read my \nP-p-p-punch face.",
            "I love game! \nI love game!",
            "Failure is not an option.\nEveryone has to succeed.",
            "You better come with me, \nif you want to live.", 
            "Hasta la vista! \nBaby!",
            "Don't make me mad,\naaarrrrr!",
            "I don't hate fools,\nI pity them!",
            "I got no time \nfor the jibba-jabba.",
            "Defeat \"Mr. Unbeatable\", \nand save the world.",
            "I can prove to you that\nnobody can hurt me.",
            "Oh i just want to \nhave a normal life.",
            "I rock and roll all day long. \nSweet Suzy.",
            "One of us is wearing \na push-up bra, its cute.",
            "Try my fist to\nyour face style.",
            "We were all brought here \nfor a reason.",
            "Dont tell me \nwhat i can't do!",
            "Why do you find it \nso hard to believe?",
            "I dont need a new haircut \nbut you will soon.",
            "This happens if you dont \nlisten to me.",
            "Try some of my \nlovely kicks.",
            "Never send a human \nto do a machines job.",
            "I suppose you have \nbeen expecting me.",
            "You hear that? That is the\nsound of inevitability.",
            "Mistakes are always forgivable \nif one has the courage...",
            "The less effort \nthe faster and more powerful.",
            "Just wait. I will kick you\nfrom here to Hong Kong.",
            "I'm not the best Karateka. But\nthere is no one better than me.",
            "I played Russian Roulette with\na fully loaded gun and won.",
            "I will always find you \nbefore you will find me."
        };

        public static int CurrentAiIndex = 0;
        public static int CurrentPlayerIndex = 0;
        /// <summary>
        /// Static, so it outlives any one AiManager. Each constructor call appends a full roster,
        /// so building two managers lists every opponent twice. Indexes passed to
        /// LoadCustumAiSettings refer to this list.
        /// </summary>
        public static List<AiPlayerSettings> aiPlayers = new List<AiPlayerSettings>();
        
        /// <summary>
        /// Movement speed per opponent, read by position and rising from 0.8 for the first entry.
        /// </summary>
        float[] customAiSpeed = new float[] 
        { 
            0.8f, 
            0.85f, 
            0.90f, 
            0.95f, 
            1.0f, 
            1.0f, 
            1.05f, 
            1.05f, 
            1.1f, 
            1.1f, 
            1.15f, 
            1.15f, 
            1.2f,
            1.2f,
            1.25f,
            1.25f,
            1.3f,
            1.33f,
            1.36f,
            1.39f,
            1.42f,
            1.45f,
            1.48f,
            1.5f
        };

        /// <summary>
        /// Strength per opponent, stored as short to match AiPlayerSettings.strength.
        /// </summary>
        short[] customAiStrength = new short[] { 3, 3, 4, 4, 4, 5, 5, 5, 6, 6, 6, 7, 7, 8, 8, 9, 9, 10, 11, 13};

        /// <summary>
        /// Five opponents per difficulty band, so positions 0 to 4 are Easy and positions 15 to 19
        /// are VeryHard.
        /// </summary>
        AiLevel[] customAiLevel = new AiLevel[] 
        { 
            AiLevel.Easy, AiLevel.Easy, AiLevel.Easy, AiLevel.Easy, AiLevel.Easy, 
            AiLevel.Medium, AiLevel.Medium, AiLevel.Medium, AiLevel.Medium, AiLevel.Medium, 
            AiLevel.Hard, AiLevel.Hard, AiLevel.Hard, AiLevel.Hard, AiLevel.Hard, 
            AiLevel.VeryHard, AiLevel.VeryHard, AiLevel.VeryHard, AiLevel.VeryHard, AiLevel.VeryHard
        };
        
        /// <summary>
        /// One row of seven values per opponent. The row is copied column by column into that
        /// opponent's own array, which LoadCustumAiSettings then hands to the AI component.
        /// </summary>
        int[,] customAiSettings = new int[,]
        {
            { 3, 2, 1 ,0 ,1 ,2, 0 },
            { 3, 2, 1 ,1 ,2 ,2, 0 },
            { 3, 2, 1 ,2 ,2 ,2, 1 },
            { 2, 2, 2 ,1 ,3 ,1, 1 },
            { 2, 2, 1 ,2 ,3 ,2, 1 },
            { 2, 3, 1 ,2 ,2 ,3, 1 },
            { 2, 3, 2 ,2 ,2 ,3, 1 },
            { 1, 1 ,2 ,2 ,3 ,3, 2 },
            { 1, 1 ,2 ,2 ,3 ,3, 2 },
            { 2, 2 ,2 ,1 ,3 ,2, 1 },
            { 1, 3 ,2 ,3 ,3 ,1, 2 },
            { 1, 3 ,3 ,2 ,3 ,1, 2 },
            { 0, 1 ,2 ,3 ,2 ,3, 3 },
            { 0, 1 ,3 ,2 ,2 ,3, 3 },
            { 0, 2 ,2 ,3 ,3 ,3, 3 },
            { 0, 2 ,3 ,2 ,3 ,2, 3 },
            { 0, 3 ,3 ,3 ,3 ,2, 3 },
            { 0, 3 ,3 ,3 ,3 ,3, 3 },
            { 0, 3 ,3 ,3 ,3 ,3, 3 },
            { 0, 3 ,3 ,3 ,3 ,3, 3 }
        };
        #endregion
        #region Methods

        public AiManager(ArtificialIntelligence artificialIntelligence, AvatarKarate avatarKarate)
        {
            this.artificialIntelligence = artificialIntelligence;
            this.avatarKarate = avatarKarate;
 
           // Sized from the name table so that the loop below drives every table by the same
           // index.
           aiPlayerSettings = new AiPlayerSettings[aiPlayerNames.Length];

            for (int i = 0; i < aiPlayerSettings.Length; ++i)
            {
                aiPlayerSettings[i].name = aiPlayerNames[i];
                aiPlayerSettings[i].characterText = new string[3];
                aiPlayerSettings[i].characterText[0] = aiPlayerCharacterText[(i*3)+0];
                aiPlayerSettings[i].characterText[1] = aiPlayerCharacterText[(i*3)+1];
                aiPlayerSettings[i].characterText[2] = aiPlayerCharacterText[(i*3)+2];
                aiPlayerSettings[i].movementSpeed = customAiSpeed[i];
                aiPlayerSettings[i].strength = customAiStrength[i];
                aiPlayerSettings[i].aiLevel = customAiLevel[i];
                // Fixed at seven to match the column count the inner loop reads with GetLength(1);
                // a wider table would overrun this array.
                aiPlayerSettings[i].customAiSettings = new int[7];

                for (int j = 0; j < customAiSettings.GetLength(1); ++j)
                {
                    aiPlayerSettings[i].customAiSettings[j] = customAiSettings[i, j];
                }//for j

                // Adds a copy of the struct, so the name and stats are copied while both arrays
                // stay shared.
                aiPlayers.Add(aiPlayerSettings[i]);
            }//for i
        }

        /// <summary>
        /// Expects an index that is valid in both aiPlayers and aiAvatars. Both lookups come first,
        /// so an out-of-range index throws before any avatar or shared field is changed.
        /// </summary>
        public void LoadCustumAiSettings(int index)
        {
            AiPlayerSettings tempAiPlayerSettings = aiPlayers[index];

            Avatar avatar = aiAvatars[index];
            // The flag is set before the avatar is registered, and the strength and speed below
            // are written after registration, onto avatar.AvatarPlayer.
            avatar.isAiControlled = true;
            avatarKarate.AddLocalAvatar(CurrentAiPlayerIndex, CurrentAiPlayerIndex, avatar, 2, false);
            avatar.AvatarPlayer.Strength = tempAiPlayerSettings.strength;
            avatar.AvatarPlayer.Speed = tempAiPlayerSettings.movementSpeed;
            // Settings, Gui and GamePlay are shared static state, so this call also changes the
            // difficulty level, the second gamer-tag slot and the current AI message seen by other
            // code.
            Settings.currentAiLevel = tempAiPlayerSettings.aiLevel;
            artificialIntelligence.customAiSettings = tempAiPlayerSettings.customAiSettings;
            Gui.gamerTag[1] = tempAiPlayerSettings.name;
            // Picks one of the opponent's three lines. characterText holds exactly three entries,
            // so the drawn index must stay within 0 to 2.
            GamePlay.currentAiMessage = tempAiPlayerSettings.characterText[Utility.Random.Next(0, 3)];
            // Called last, after the AI component already holds the new level and the seven-value
            // row.
            artificialIntelligence.SetAiAvatar(avatar);
        }



        #endregion
    }//class
}//namespace
