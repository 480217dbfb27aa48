/*
 * Keeps a player's audio and gamma options, which opponents and stages are unlocked, and a
 * ten-entry score table for each of twenty opponents. The unlock arrays must exist before any
 * lookup, and CreateNewPlayerSettings allocates them. The Show methods pass a chosen index to
 * AiManager and Settings. Highscore likewise needs CreateNewHighscore (or loaded arrays) before
 * AddToHighscore.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using AvatarKarateGame;
using UtilityLib;

namespace AvatarKarateMenu
{
	public class PlayerSettings
	{
		public const int Version = 1;

		public int SFXVolume;
		public int MusicVolume;
		public float Gamma;

		public bool[] OpponentsUnlocked;				//Keep track of all the opponents the player have unlocked
		public bool[] StagesUnlocked;					//keep track of all the stages the player has unlocked

		/// <summary>
		/// Returns the highest unlocked index, not the first; with 0, 4 and 8 unlocked it gives 8,
		/// and with none unlocked it gives 0.
		/// </summary>
		public int FindCurrentOpponent()
		{
			int index = 0;
			for (int i = 0; i < OpponentsUnlocked.Length; i++)
			{
				if (OpponentsUnlocked[i])
				{
					index = i;
				}
			}

			return index;
		}

		public int UnlockOpponent(int opponentNumber)
		{
			OpponentsUnlocked[opponentNumber] = true;

			return opponentNumber;
		}

		/// <summary>
		/// Scans forward with wrap-around, so from 19 in a 20-entry array it checks 0 next. At
		/// least one entry must be true for the loop to stop. If only the given opponent is
		/// unlocked, the result is that same index.
		/// </summary>
		public int FindNextUnlockedOpponent(int opponentNumber)
		{
			int nextOpponent = opponentNumber + 1;
			if (nextOpponent >= OpponentsUnlocked.Length)
			{
				nextOpponent = 0;
			}

			while (!OpponentsUnlocked[nextOpponent])
			{
				nextOpponent++;
				if (nextOpponent >= OpponentsUnlocked.Length)
				{
					nextOpponent = 0;
				}
			}

			return nextOpponent;
		}

		public void ShowOpponentInMenu(int opponentNumber)
		{
			AiManager.CurrentAiIndex = opponentNumber;
		}

		/// <summary>
		/// Each block of five opponents maps to one stage: 0–4 give 0, 5–9 give 1, 10–14 give 2,
		/// and 15 and above give 3. For example, 12 gives 2.
		/// </summary>
		public int FindCurrentStage(int currentOpponent)
		{
			int stage = 0;
			if (currentOpponent >= 5)
			{
				stage = 1;
			}
			if (currentOpponent >= 10)
			{
				stage = 2;
			}
			if (currentOpponent >= 15)
			{
				stage = 3;
			}
		
			return stage;
		}

		public int UnlockStage(int stageNumber)
		{
			StagesUnlocked[stageNumber] = true;

			return stageNumber;
		}

		public void ShowStageInMenu(int stageNumber)
		{
			// The stage index is cast directly to SceneEnum, so stage numbers must follow that
			// enum's order.
			Settings.Scene = (SceneEnum)stageNumber;
		}

		public void CreateNewPlayerSettings()
		{
			//Set up default values
			SFXVolume = GlobalSettings.DefaultSoundVolume;
			MusicVolume = GlobalSettings.DefaultMusicVolume;
			Gamma = 0.1f;

			OpponentsUnlocked = new bool[20];
			StagesUnlocked = new bool[4];

			for (int i = 0; i < OpponentsUnlocked.Length; i++)
			{
				OpponentsUnlocked[i] = false;
			}

			for (int i = 0; i < StagesUnlocked.Length; i++)
			{
				StagesUnlocked[i] = false;
			}

			// Trial mode unlocks opponents 0, 4 and 8 and stage 0. Unlike the normal path, it does
			// not set the menu's stage or opponent.
			if (Guide.IsTrialMode)
			{
				OpponentsUnlocked[0] = true;
				OpponentsUnlocked[4] = true;
				OpponentsUnlocked[8] = true;
				StagesUnlocked[0] = true;
			}
			else
			{
				if (GlobalSettings.UnlockAllStagesAndOpponents)
				{
					for (int i = 0; i < OpponentsUnlocked.Length; i++)
					{
						OpponentsUnlocked[i] = true;
					}
					for (int i = 0; i < StagesUnlocked.Length; i++)
					{
						StagesUnlocked[i] = true;
					}
				}
				else
				{
					//This Unlocks the first Opponent and the first Stage
					OpponentsUnlocked[0] = true;
					StagesUnlocked[0] = true;

					//To show the first Stage
					ShowStageInMenu(0);
                                      
					//To Show the first Opponent
					ShowOpponentInMenu(0);
				}
			}
		}
	}

    public class Highscore
    {
        public const int Version = 1;

		public int[][] HighscoreValue;
		public string[][] HighscoreGamertag;

        public bool AddToHighscore(string gamertag, int value, int opponentIndex)
        {
            bool returnValue = false;

            // Each row is kept in ascending order, so slot 0 holds the lowest score. A value
            // replaces it only if strictly greater. Sorting with the names as items moves each
            // name with its score. With a row of 512–521, a value of 600 ends up in slot 9.
            if (HighscoreValue[opponentIndex][0] < value)
            {
                HighscoreValue[opponentIndex][0] = value;
                HighscoreGamertag[opponentIndex][0] = gamertag;

                Array.Sort(HighscoreValue[opponentIndex], HighscoreGamertag[opponentIndex], 0, 10);

                returnValue = true;
            }

			return returnValue;
        }

        public void CreateNewHighscore()
        {

			int numberOfOpponents = 20;                                              //Number of opponents

			HighscoreValue = new int[numberOfOpponents][];
			HighscoreGamertag = new string[numberOfOpponents][];
			
			for (int i = 0; i < numberOfOpponents; i++)
			{
				HighscoreValue[i] = new int[10];
				HighscoreGamertag[i] = new string[10];

				for (int j = 0; j < 10; j++)
				{
					// The default scores rise with the slot index, so each new row already meets
					// the ascending order that AddToHighscore relies on.
					HighscoreValue[i][j] = j + 512;
					HighscoreGamertag[i][j] = "          - Empty Slot -";
				}
			}
        }        
    }
}
