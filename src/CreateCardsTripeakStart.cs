using System.Collections.Generic;
using UnityEngine;
using Array = UnityScript.Lang.Array;

public partial class CreateCardsTripeak
{
	// The card set the cards were last dressed in, so a change of set is seen on the next entry to Game.
	private int dressedset = -1;

	/// <summary>
	/// Builds the 52 cards and the waste base (base1) once, then restores the saved game (first start after launch)
	/// or deals a new one; on a later entry to Game the table is kept unless GUISettingss.startNewGame asks for a
	/// new deal. Every start dresses the cards in the chosen set.
	/// </summary>
	public virtual void Start()
	{
		// A replaced variant's object lives one more frame; it must leave the shared state alone.
		if (GUISettingss.selectionLevel != 5) return;
		bool firstStart = !loaded;
		if (!loaded)
		{
			CardsArray = new List<CardClass>();
			for (int i = 0; i < 52; i++)
			{
				CardClass newcard = new CardClass();
				newcard.card = (GameObject) Instantiate(CardSample);
				newcard.trans = newcard.card.transform;
				newcard.trans.parent = transform;
				CardsArray.Add(newcard);
			}
			// The waste pile; its clone keeps mycolor 0 and thebase false, so it takes no click and no card.
			base1 = (GameObject) Instantiate(BaseSample);
			base1.transform.parent = transform;
			base1.transform.position = new Vector3(20.45f + spacing, 0, 10.5f);
			base1.transform.rotation = Quaternion.Euler(90, 0, 0);
			loaded = true;
		}
		bool newgame = firstStart || GUISettingss.startNewGame;
		if (newgame)
		{
			NewGameState();
			if (firstStart && GUISettingss.savedGame != null && GUISettingss.savedGame.EndsWith(GUISettingss.GameLevel[5]))
			{
				RestoreGame(GUISettingss.savedGame);
			}
			else
			{
				DealGame();
			}
		}
		bool reskin = GUISettingss.selectionSet != dressedset;
		ApplyMaterials();
		if (newgame || reskin)
		{
			// A card's own Start empties its undo history and reads the bump map of its new material, so the
			// moves recorded before it can no longer be undone.
			MovesArray = new Array();
			HelperArray = new Array();
			for (int i = 0; i < 52; i++)
			{
				CardsArray[i].card.SendMessage("Start");
			}
			base1.SendMessage("Start");
		}
		GUISettingss.startNewGame = false;
	}

	private void NewGameState()
	{
		DeckArray = new Array();
		finished = false;
		checkgame = false;
		dealing = false;
		deal1 = false;
		saveGame = false;
		movescounter = 0;
		GameOver.showGameOver = false;
		GameController.animating = false;
		// The win scatter frees the cards to physics; a new game takes them back, off the old waste chain.
		for (int i = 0; i < 52; i++)
		{
			CardsArray[i].TakeBack();
			CardsArray[i].trans.parent = transform;
			CardsArray[i].card.SendMessage("AssignLeft", null);
			CardsArray[i].card.SendMessage("AssignRight", null);
		}
	}

	private void SetCard(CardClass c, int number, int suite, int color, bool last, bool flip, bool isbase, bool play, bool help)
	{
		c.number = number;
		c.suite = suite;
		c.color = color;
		c.card.SendMessage("ApplyNumber", number);
		c.card.SendMessage("ApplySuite", suite);
		c.card.SendMessage("ApplyColor", color);
		c.card.SendMessage("MakeLast", last);
		c.card.SendMessage("MakeFlipable", flip);
		c.card.SendMessage("MakeBase", isbase);
		c.card.SendMessage("MakePlaying", play);
		c.card.SendMessage("MakeHelper", help);
	}

	/// <summary>
	/// Three peaks of rows 3, 6, 9 and 10, only the bottom row face up; a card at slot s of a row is covered by the
	/// cards at slots s - 0.5 (left) and s + 0.5 (right) of the row below. One card face up on the waste, the other
	/// 23 face down in the stock, the last one on top.
	/// </summary>
	private void DealGame()
	{
		int[] order = CardClass.Shuffled(52);
		float[][] rows = new float[][] {
			new float[] {1.5f, 4.5f, 7.5f},
			new float[] {1, 2, 4, 5, 7, 8},
			new float[] {0.5f, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f, 6.5f, 7.5f, 8.5f},
			new float[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}};
		int next = 0;
		GameObject[] below = null;
		for (int row = 3; row >= 0; row--)
		{
			GameObject[] placed = new GameObject[rows[row].Length];
			for (int j = 0; j < rows[row].Length; j++)
			{
				CardClass c = CardsArray[order[next]];
				SetCard(c, order[next] % 13 + 1, order[next] / 13 + 1, 2 - (order[next] / 13 + 1) % 2, true, row < 3, false, true, false);
				next++;
				c.card.layer = 9;
				// Lower rows lie nearer the player and higher, so a covering card is the one the pointer meets.
				c.trans.position = new Vector3(20.45f + spacing * (rows[row][j] - 4.5f), 0.05f * (row + 1), 18 - 1.2f * row);
				c.trans.rotation = Quaternion.Euler(90, 0, 0);
				if (row == 3)
				{
					c.trans.Rotate(Vector3.up, -180);
				}
				else
				{
					c.card.SendMessage("AssignLeft", below[System.Array.IndexOf(rows[row + 1], rows[row][j] - 0.5f)]);
					c.card.SendMessage("AssignRight", below[System.Array.IndexOf(rows[row + 1], rows[row][j] + 0.5f)]);
				}
				placed[j] = c.card;
			}
			below = placed;
		}
		CardClass waste = CardsArray[order[next]];
		SetCard(waste, order[next] % 13 + 1, order[next] / 13 + 1, 2 - (order[next] / 13 + 1) % 2, true, false, true, true, false);
		next++;
		waste.card.layer = 9;
		waste.trans.position = base1.transform.position + new Vector3(0, 0.2f, 0);
		waste.trans.rotation = Quaternion.Euler(90, 0, 0);
		waste.trans.Rotate(Vector3.up, -180);
		waste.trans.parent = base1.transform;
		waste.card.GetComponent<Rigidbody>().freezeRotation = true;
		for (int i = 0; next < 52; i++, next++)
		{
			CardClass c = CardsArray[order[next]];
			SetCard(c, order[next] % 13 + 1, order[next] / 13 + 1, 2 - (order[next] / 13 + 1) % 2, false, false, false, false, false);
			c.card.layer = 11;
			c.trans.position = new Vector3(20.45f - spacing, (i + 1) * 0.025f, 10.5f);
			c.trans.rotation = Quaternion.Euler(90, 0, 0);
			DeckArray.Push(c);
		}
	}

	/// <summary>Rebuilds the table from the format SaveGame writes; parents are set once every card is in place.</summary>
	private void RestoreGame(string saved)
	{
		System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
		string[] parts = saved.Split('|');
		string[][] records = new string[52][];
		for (int i = 0; i < 52; i++)
		{
			string[] f = parts[i].Split(',');
			records[i] = f;
			CardClass c = CardsArray[i];
			SetCard(c, int.Parse(f[0]), int.Parse(f[1]), int.Parse(f[2]), ParseBool(f[3]), ParseBool(f[4]), ParseBool(f[5]), ParseBool(f[6]), ParseBool(f[7]));
			c.card.layer = int.Parse(f[8]);
			c.trans.position = new Vector3(float.Parse(f[9], inv), float.Parse(f[10], inv), float.Parse(f[11], inv));
			c.trans.rotation = Quaternion.Euler(float.Parse(f[12], inv), float.Parse(f[13], inv), float.Parse(f[14], inv));
			// Waste cards keep their rotation fixed, as DealOne and a drop on the waste leave them.
			c.card.GetComponent<Rigidbody>().freezeRotation = ParseBool(f[5]);
		}
		for (int i = 0; i < 52; i++)
		{
			string[] f = records[i];
			Transform father = transform;
			if (f[15] == "B1")
			{
				father = base1.transform;
			}
			if (f[15].StartsWith("C"))
			{
				father = CardsArray[int.Parse(f[15].Substring(1))].trans;
			}
			CardsArray[i].trans.parent = father;
			if (f[16] != "N")
			{
				CardsArray[i].card.SendMessage("AssignLeft", CardsArray[int.Parse(f[16].Substring(1))].card);
			}
			if (f[17] != "N")
			{
				CardsArray[i].card.SendMessage("AssignRight", CardsArray[int.Parse(f[17].Substring(1))].card);
			}
		}
		for (int i = 52; i < parts.Length - 1; i++)
		{
			DeckArray.Push(CardsArray[int.Parse(parts[i])]);
		}
	}

	/// <summary>Dresses the cards and the waste base in the chosen set (GUISettingss.selectionSet).</summary>
	private void ApplyMaterials()
	{
		Cards sets = GetComponent<Cards>();
		int set = GUISettingss.selectionSet;
		for (int i = 0; i < 52; i++)
		{
			CardsArray[i].card.GetComponent<Renderer>().materials = sets.CardMaterials(set, CardsArray[i].number, CardsArray[i].suite);
		}
		base1.GetComponent<Renderer>().materials = sets.BaseMaterials(set, 2);
		dressedset = set;
	}
}
