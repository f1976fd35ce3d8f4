using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class CreateCardsCanfield
{
	/// <summary>
	/// Builds the 52 cards and 9 bases once. On that first build it restores a saved Canfield game,
	/// else it deals; on a later entry to Game it deals only when startNewGame asks for it. Every
	/// call puts on the chosen card set and resets each card's undo history.
	/// </summary>
	public void Start()
	{
		if (GUISettingss.selectionLevel != 4)
		{
			return;
		}
		bool first = !this.loaded;
		if (first)
		{
			this.loaded = true;
			CreateCardsCanfield.CardsArray = new List<CardClass>();
			CreateCardsCanfield.BasesArray = new List<GameObject>();
			for (int i = 0; i < 52; i++)
			{
				CardClass cardClass = new CardClass();
				cardClass.card = UnityEngine.Object.Instantiate(this.CardSample);
				cardClass.trans = cardClass.card.transform;
				cardClass.trans.parent = this.transform;
				CreateCardsCanfield.CardsArray.Add(cardClass);
			}
			// BasesArray 0-3 are the foundations of suits 1-4, 4-7 the tableau piles (colour 3) and
			// 8 the stock (colour 4), all lying face up like the cards.
			for (int j = 0; j < 9; j++)
			{
				GameObject baseObject = UnityEngine.Object.Instantiate(this.BaseSample);
				baseObject.transform.parent = this.transform;
				float x = j < 8 ? 20.45f + (j % 4) * CreateCardsCanfield.spacing : 20.45f - 3 * CreateCardsCanfield.spacing;
				baseObject.transform.position = new Vector3(x, 0f, 20 - CreateCardsCanfield.offy - (j < 4 || j == 8 ? 0 : 4));
				baseObject.transform.eulerAngles = new Vector3(270f, 180f, 0f);
				baseObject.SendMessage("MakeBase", true);
				baseObject.SendMessage("ApplySuite", j < 4 ? j + 1 : 0);
				baseObject.SendMessage("ApplyColor", j < 4 ? 0 : (j < 8 ? 3 : 4));
				CreateCardsCanfield.BasesArray.Add(baseObject);
			}
			CreateCardsCanfield.base1 = CreateCardsCanfield.BasesArray[0];
			CreateCardsCanfield.base2 = CreateCardsCanfield.BasesArray[1];
			CreateCardsCanfield.base3 = CreateCardsCanfield.BasesArray[2];
			CreateCardsCanfield.base4 = CreateCardsCanfield.BasesArray[3];
		}
		if (first || GUISettingss.startNewGame)
		{
			CreateCardsCanfield.DeckArray = new UnityScript.Lang.Array();
			CreateCardsCanfield.HelperArray = new UnityScript.Lang.Array();
			CreateCardsCanfield.card1 = (CreateCardsCanfield.card2 = (CreateCardsCanfield.card3 = null));
			CreateCardsCanfield.finished = (CreateCardsCanfield.checkgame = (CreateCardsCanfield.dealing = (CreateCardsCanfield.deal3 = false)));
			CreateCardsCanfield.movescounter = 0;
			GameOver.showGameOver = false;
			ControlCardCanfield.lastreserve = null;
			GameController.animating = false;
			// A won game's cards were let go of by the win; they lie still again.
			for (int k = 0; k < 52; k++)
			{
				CreateCardsCanfield.CardsArray[k].TakeBack();
			}
			if (first && GUISettingss.savedGame.EndsWith(GUISettingss.GameLevel[4]))
			{
				this.RestoreGame(GUISettingss.savedGame);
			}
			else
			{
				this.DealGame();
			}
			// An empty foundation takes the first rank of its suit.
			for (int l = 0; l < 4; l++)
			{
				CreateCardsCanfield.BasesArray[l].SendMessage("ApplyNumber", CreateCardsCanfield.firstnumber - 1);
			}
			CreateCardsCanfield.StopCards();
		}
		GUISettingss.startNewGame = false;
		// The chosen set may have changed outside the game. Each card's own Start caches the new bump
		// texture and empties its history, so the shared move stacks are emptied with it.
		Cards cards = this.GetComponent<Cards>();
		for (int m = 0; m < 52; m++)
		{
			CreateCardsCanfield.CardsArray[m].card.GetComponent<Renderer>().materials = cards.CardMaterials(GUISettingss.selectionSet, CreateCardsCanfield.CardsArray[m].number, CreateCardsCanfield.CardsArray[m].suite);
			CreateCardsCanfield.CardsArray[m].card.SendMessage("Start");
		}
		for (int n = 0; n < 9; n++)
		{
			CreateCardsCanfield.BasesArray[n].GetComponent<Renderer>().materials = cards.BaseMaterials(GUISettingss.selectionSet, n < 4 ? 0 : (n < 8 ? 1 : 2));
			CreateCardsCanfield.BasesArray[n].SendMessage("Start");
		}
		CreateCardsCanfield.MovesArray = new UnityScript.Lang.Array();
		CreateCardsCanfield.Card1Array = new UnityScript.Lang.Array();
		CreateCardsCanfield.Card2Array = new UnityScript.Lang.Array();
		CreateCardsCanfield.Card3Array = new UnityScript.Lang.Array();
	}

	/// <summary>
	/// A shuffled deck: the thirteen-card reserve as a chain, one card on each tableau pile, one on
	/// its foundation (its rank becomes firstnumber) and the other 34 face down in the stock.
	/// </summary>
	private void DealGame()
	{
		int[] order = CardClass.Shuffled(52);
		for (int i = 0; i < 52; i++)
		{
			CreateCardsCanfield.CardsArray[i].number = i % 13 + 1;
			CreateCardsCanfield.CardsArray[i].suite = i / 13 + 1;
			CreateCardsCanfield.CardsArray[i].color = 2 - CreateCardsCanfield.CardsArray[i].suite % 2;
		}
		Vector3 faceup = new Vector3(270f, 180f, 0f);
		float left = 20.45f - 3 * CreateCardsCanfield.spacing;
		float top = 20 - CreateCardsCanfield.offy;
		for (int r = 0; r < 13; r++)
		{
			this.SetCard(CreateCardsCanfield.CardsArray[order[r]], r == 12, false, false, true, true, true, 9, new Vector3(left, 0.02f * (r + 1), top - 4f), faceup);
			if (r > 0)
			{
				CreateCardsCanfield.CardsArray[order[r]].trans.parent = CreateCardsCanfield.CardsArray[order[r - 1]].trans;
			}
		}
		CardClass founder = CreateCardsCanfield.CardsArray[order[13]];
		CreateCardsCanfield.firstnumber = founder.number;
		Transform foundation = CreateCardsCanfield.BasesArray[founder.suite - 1].transform;
		this.SetCard(founder, true, false, true, true, false, false, 9, foundation.position + new Vector3(0f, 0.02f, 0f), faceup);
		founder.trans.parent = foundation;
		for (int t = 0; t < 4; t++)
		{
			Transform pile = CreateCardsCanfield.BasesArray[4 + t].transform;
			this.SetCard(CreateCardsCanfield.CardsArray[order[14 + t]], true, false, false, true, false, false, 9, pile.position + new Vector3(0f, 0.02f, 0f), faceup);
			CreateCardsCanfield.CardsArray[order[14 + t]].trans.parent = pile;
		}
		for (int s = 18; s < 52; s++)
		{
			this.SetCard(CreateCardsCanfield.CardsArray[order[s]], false, false, false, false, false, false, 11, new Vector3(left, (s - 17) * 0.025f, top), new Vector3(90f, 0f, 0f));
			CreateCardsCanfield.DeckArray.Push(CreateCardsCanfield.CardsArray[order[s]]);
		}
	}

	/// <summary>
	/// Rebuilds the table from the string SaveGame writes; the covered waste (HelperArray) follows the stock
	/// as "H" entries.
	/// </summary>
	private void RestoreGame(string save)
	{
		string[] parts = save.Split('|');
		for (int i = 0; i < 52; i++)
		{
			string[] f = parts[i].Split(',');
			CardClass cardClass = CreateCardsCanfield.CardsArray[i];
			cardClass.number = int.Parse(f[0]);
			cardClass.suite = int.Parse(f[1]);
			cardClass.color = int.Parse(f[2]);
			this.SetCard(cardClass, this.ParseBool(f[3]), this.ParseBool(f[4]), this.ParseBool(f[5]), this.ParseBool(f[6]), this.ParseBool(f[7]), this.ParseBool(f[8]), int.Parse(f[9]), new Vector3(this.ParseFloat(f[10]), this.ParseFloat(f[11]), this.ParseFloat(f[12])), new Vector3(this.ParseFloat(f[13]), this.ParseFloat(f[14]), this.ParseFloat(f[15])));
		}
		// Parents are set once every card is in place; a transform keeps its world pose.
		for (int j = 0; j < 52; j++)
		{
			string parent = parts[j].Split(',')[16];
			if (parent[0] == 'B')
			{
				CreateCardsCanfield.CardsArray[j].trans.parent = CreateCardsCanfield.BasesArray[int.Parse(parent.Substring(1))].transform;
			}
			if (parent[0] == 'C')
			{
				CreateCardsCanfield.CardsArray[j].trans.parent = CreateCardsCanfield.CardsArray[int.Parse(parent.Substring(1))].trans;
			}
		}
		CreateCardsCanfield.firstnumber = int.Parse(parts[52]);
		CreateCardsCanfield.card1 = this.SavedCard(parts[53]);
		CreateCardsCanfield.card2 = this.SavedCard(parts[54]);
		CreateCardsCanfield.card3 = this.SavedCard(parts[55]);
		bool[] stocked = new bool[52];
		for (int d = 56; d < parts.Length - 1; d++)
		{
			if (parts[d].StartsWith("H"))
			{
				CreateCardsCanfield.HelperArray.Push(CreateCardsCanfield.CardsArray[int.Parse(parts[d].Substring(1))]);
				continue;
			}
			CreateCardsCanfield.DeckArray.Push(CreateCardsCanfield.CardsArray[int.Parse(parts[d])]);
			stocked[int.Parse(parts[d])] = true;
		}
		// A save written before the covered waste was saved: helper cards on layer 11 that are neither shown nor in
		// the stock, in CardsArray order.
		if (CreateCardsCanfield.HelperArray.length == 0) for (int h = 0; h < 52; h++)
		{
			CardClass cardClass = CreateCardsCanfield.CardsArray[h];
			if (parts[h].Split(',')[7] == "T" && cardClass.card.layer == 11 && !stocked[h] && cardClass != CreateCardsCanfield.card1 && cardClass != CreateCardsCanfield.card2 && cardClass != CreateCardsCanfield.card3)
			{
				CreateCardsCanfield.HelperArray.Push(cardClass);
			}
		}
	}

	private CardClass SavedCard(string index)
	{
		int i = int.Parse(index);
		return i < 0 ? null : CreateCardsCanfield.CardsArray[i];
	}

	private float ParseFloat(string str)
	{
		return float.Parse(str, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Gives a card its rank, suit, colour and flags through its own messages, and lays it at a
	/// world position and rotation under this object.
	/// </summary>
	private void SetCard(CardClass cardClass, bool last, bool flip, bool isbase, bool play, bool help, bool resv, int layer, Vector3 position, Vector3 euler)
	{
		GameObject card = cardClass.card;
		card.SendMessage("ApplyNumber", cardClass.number);
		card.SendMessage("ApplySuite", cardClass.suite);
		card.SendMessage("ApplyColor", cardClass.color);
		card.SendMessage("MakeLast", last);
		card.SendMessage("MakeFlipable", flip);
		card.SendMessage("MakeBase", isbase);
		card.SendMessage("MakePlaying", play);
		card.SendMessage("MakeHelper", help);
		card.SendMessage("MakeReserve", resv);
		card.layer = layer;
		cardClass.trans.parent = this.transform;
		cardClass.trans.position = position;
		cardClass.trans.eulerAngles = euler;
	}
}
