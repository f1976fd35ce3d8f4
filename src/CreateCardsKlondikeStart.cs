using UnityEngine;
using System.Collections;

public partial class CreateCardsKlondike {

	/// <summary>
	/// Builds the 52 cards and 12 bases once, then restores the saved game (first start after launch) or deals a
	/// new one; on a later entry to Game the table is kept unless GUISettingss.startNewGame asks for a new deal.
	/// Bases: 0 to 3 the foundations base1..base4 (suits 1 to 4), 4 to 10 the columns, 11 the stock.
	/// </summary>
	public virtual void Start() {
		// A replaced variant's object lives one more frame; it must leave the shared state alone.
		if (GUISettingss.selectionLevel != 0) return;
		bool firstStart = !loaded;
		if (!loaded) {
			CardsArray.Clear();
			BasesArray.Clear();
			for (int x = 0; x < 52; x++) {
				CardClass newcard = new CardClass();
				newcard.card = (GameObject)Instantiate(CardSample);
				newcard.trans = newcard.card.transform;
				newcard.trans.parent = transform;
				CardsArray.Add(newcard);
			}
			for (int y = 0; y < 12; y++) {
				GameObject newbase = (GameObject)Instantiate(BaseSample);
				newbase.transform.parent = transform;
				// Foundations and the stock lie on the top row at z 19, the columns 3.5 below it.
				float basex = 20.45f + spacing * (y < 4 ? y : y < 11 ? y - 7 : -3);
				newbase.transform.position = new Vector3(basex, 0, y < 4 || y == 11 ? 20 - offy : 15.5f);
				newbase.transform.rotation = Quaternion.Euler(90, 0, 0);
				newbase.SendMessage("ApplyNumber", 0);
				newbase.SendMessage("ApplySuite", y < 4 ? y + 1 : 0);
				newbase.SendMessage("ApplyColor", y < 4 ? 0 : y < 11 ? 3 : 4);
				newbase.SendMessage("MakeBase", true);
				BasesArray.Add(newbase);
			}
			base1 = BasesArray[0];
			base2 = BasesArray[1];
			base3 = BasesArray[2];
			base4 = BasesArray[3];
			loaded = true;
		}
		if (firstStart || GUISettingss.startNewGame) {
			NewGameState();
			if (firstStart && GUISettingss.savedGame != null && GUISettingss.savedGame.EndsWith(GUISettingss.GameLevel[0])) RestoreGame(GUISettingss.savedGame);
			else DealGame();
		}
		ApplyMaterials();
		// A card's own Start reads the bump map of its new material and empties its undo history, so the
		// moves recorded here go too.
		for (int x = 0; x < 52; x++) CardsArray[x].card.SendMessage("Start");
		for (int y = 0; y < 12; y++) BasesArray[y].SendMessage("Start");
		MovesArray = new UnityScript.Lang.Array();
		Card1Array = new UnityScript.Lang.Array();
		Card2Array = new UnityScript.Lang.Array();
		Card3Array = new UnityScript.Lang.Array();
		GUISettingss.startNewGame = false;
	}

	void NewGameState() {
		DeckArray = new UnityScript.Lang.Array();
		HelperArray = new UnityScript.Lang.Array();
		card1 = null;
		card2 = null;
		card3 = null;
		finished = false;
		checkgame = false;
		deal3 = false;
		dealing = false;
		saveGame = false;
		movescounter = 0;
		GameOver.showGameOver = false;
		GameController.animating = false;
		// The win scatter frees the cards to physics; a new game takes them back.
		for (int x = 0; x < 52; x++) {
			CardsArray[x].TakeBack();
			CardsArray[x].trans.parent = transform;
		}
	}

	void SetCard(CardClass c, int number, int suite, bool last, bool flip, bool isbase, bool play, bool help) {
		c.number = number;
		c.suite = suite;
		// Suits 1 and 3 are one colour, 2 and 4 the other.
		c.color = 2 - suite % 2;
		c.card.SendMessage("ApplyNumber", number);
		c.card.SendMessage("ApplySuite", suite);
		c.card.SendMessage("ApplyColor", c.color);
		c.card.SendMessage("MakeLast", last);
		c.card.SendMessage("MakeFlipable", flip);
		c.card.SendMessage("MakeBase", isbase);
		c.card.SendMessage("MakePlaying", play);
		c.card.SendMessage("MakeHelper", help);
	}

	/// <summary>
	/// Seven columns of 1 to 7 cards, only the top card face up, each card the child of the one below it; the other
	/// 24 cards face down in the stock at the place DealThree deals from, the last one on top.
	/// </summary>
	void DealGame() {
		int[] order = CardClass.Shuffled(52);
		int next = 0;
		for (int col = 0; col < 7; col++) {
			Transform below = BasesArray[4 + col].transform;
			for (int row = 0; row <= col; row++) {
				CardClass c = CardsArray[order[next]];
				SetCard(c, order[next] % 13 + 1, order[next] / 13 + 1, row == col, row < col, false, true, false);
				next++;
				c.card.layer = 9;
				c.trans.position = new Vector3(below.position.x, below.position.y + 0.05f, BasesArray[4 + col].transform.position.z - row);
				c.trans.rotation = Quaternion.Euler(90, 0, 0);
				if (row == col) c.trans.Rotate(Vector3.up, -180);
				c.trans.parent = below;
				below = c.trans;
			}
		}
		for (int x = 0; next < 52; x++, next++) {
			CardClass c = CardsArray[order[next]];
			SetCard(c, order[next] % 13 + 1, order[next] / 13 + 1, false, false, false, false, false);
			c.card.layer = 11;
			c.trans.position = new Vector3(20.45f - 3 * spacing, x * 0.025f + 0.025f, 20 - offy);
			c.trans.rotation = Quaternion.Euler(90, 0, 0);
			DeckArray.Push(c);
		}
	}

	/// <summary>
	/// Rebuilds the table from the format SaveGame writes. Cards saved mid-grab (layer 10, lifted) are put back
	/// down. HelperArray, the covered waste, follows the stock as "H" entries, in its order.
	/// </summary>
	void RestoreGame(string saved) {
		string[] parts = saved.Split('|');
		System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
		string[][] records = new string[52][];
		for (int x = 0; x < 52; x++) {
			string[] f = parts[x].Split(',');
			records[x] = f;
			CardClass c = CardsArray[x];
			SetCard(c, int.Parse(f[0]), int.Parse(f[1]), ParseBool(f[3]), ParseBool(f[4]), ParseBool(f[5]), ParseBool(f[6]), ParseBool(f[7]));
			int layer = int.Parse(f[8]);
			c.card.layer = layer == 10 ? 9 : layer;
			c.trans.position = new Vector3(float.Parse(f[9], inv), float.Parse(f[10], inv), float.Parse(f[11], inv));
			c.trans.rotation = Quaternion.Euler(float.Parse(f[12], inv), float.Parse(f[13], inv), float.Parse(f[14], inv));
		}
		for (int x = 0; x < 52; x++) {
			string tag = records[x][15];
			Transform parent = transform;
			if (tag.StartsWith("B")) parent = BasesArray[int.Parse(tag.Substring(1))].transform;
			if (tag.StartsWith("C")) parent = CardsArray[int.Parse(tag.Substring(1))].trans;
			CardsArray[x].trans.parent = parent;
			if (int.Parse(records[x][8]) == 10) {
				Vector3 down = CardsArray[x].trans.position;
				down.y = parent.position.y + 0.05f;
				CardsArray[x].trans.position = down;
			}
		}
		int w1 = int.Parse(parts[52]);
		int w2 = int.Parse(parts[53]);
		int w3 = int.Parse(parts[54]);
		card1 = w1 < 0 ? null : CardsArray[w1];
		card2 = w2 < 0 ? null : CardsArray[w2];
		card3 = w3 < 0 ? null : CardsArray[w3];
		bool[] indeck = new bool[52];
		for (int x = 55; x < parts.Length - 1; x++) {
			if (parts[x].StartsWith("H")) { HelperArray.Push(CardsArray[int.Parse(parts[x].Substring(1))]); continue; }
			DeckArray.Push(CardsArray[int.Parse(parts[x])]);
			indeck[int.Parse(parts[x])] = true;
		}
		// A save written before the covered waste was saved ("H" entries) brings it back in CardsArray order.
		if (HelperArray.length == 0) for (int x = 0; x < 52; x++) {
			CardClass c = CardsArray[x];
			if (ParseBool(records[x][7]) && c.card.layer == 11 && !indeck[x] && c != card1 && c != card2 && c != card3) HelperArray.Push(c);
		}
	}

	/// <summary>Every start dresses the cards and bases in the chosen set (GUISettingss.selectionSet).</summary>
	void ApplyMaterials() {
		Cards sets = GetComponent<Cards>();
		int set = GUISettingss.selectionSet;
		for (int x = 0; x < 52; x++) {
			CardsArray[x].card.GetComponent<Renderer>().materials = sets.CardMaterials(set, CardsArray[x].number, CardsArray[x].suite);
		}
		for (int y = 0; y < 12; y++) {
			BasesArray[y].GetComponent<Renderer>().materials = sets.BaseMaterials(set, y < 4 ? 0 : y < 11 ? 1 : 2);
		}
	}
}
