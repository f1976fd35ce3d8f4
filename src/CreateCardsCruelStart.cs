using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class CreateCardsCruel {

	/// <summary>
	/// Runs when the object is made and each time Game is entered. The cards and bases are made once;
	/// then the saved game is restored (first start only), a new game is dealt (first start, or when
	/// GUISettingss.startNewGame asks), or the table is kept. Every start puts on the chosen card set.
	/// </summary>
	public virtual void Start()
	{
		if (GUISettingss.selectionLevel != 3)
		{
			return;
		}
		bool created = !loaded;
		int i;
		if (created)
		{
			loaded = true;
			CardsArray = new List<CardClass>();
			BasesArray = new List<GameObject>();
			for ( i = 0; i < 52; i++)
			{
				CardClass tempcard = new CardClass();
				tempcard.card = Instantiate(CardSample);
				tempcard.trans = tempcard.card.transform;
				tempcard.trans.parent = transform;
				tempcard.number = i % 13 + 1;
				tempcard.suite = i / 13 + 1;
				tempcard.color = 2 - tempcard.suite % 2;
				tempcard.card.SendMessage("ApplyNumber", tempcard.number);
				tempcard.card.SendMessage("ApplySuite", tempcard.suite);
				tempcard.card.SendMessage("ApplyColor", tempcard.color);
				CardsArray.Add(tempcard);
			}
			// Bases 0 to 3 are the foundations of suits 1 to 4 (mycolor 0); base 4, on the stock spot, is
			// the redeal button (mycolor 4).
			for ( i = 0; i < 5; i++)
			{
				GameObject tempbase = Instantiate(BaseSample);
				tempbase.transform.parent = transform;
				tempbase.transform.position = new Vector3((i < 4) ? 20.45f + spacing * i : 20.45f - 3 * spacing, 0, 20 - offy);
				tempbase.transform.rotation = Quaternion.Euler(90, 0, 0);
				tempbase.transform.Rotate(0, 180, 0);
				tempbase.layer = 9;
				tempbase.SendMessage("ApplySuite", (i < 4) ? i + 1 : 0);
				tempbase.SendMessage("ApplyColor", (i < 4) ? 0 : 4);
				tempbase.SendMessage("MakeBase", true);
				BasesArray.Add(tempbase);
			}
			base1 = BasesArray[0];
			base2 = BasesArray[1];
			base3 = BasesArray[2];
			base4 = BasesArray[3];
		}
		if (created && GUISettingss.savedGame.EndsWith(GUISettingss.GameLevel[3]))
		{
			ClearTable();
			RestoreGame(GUISettingss.savedGame.Split('|'));
		}
		else if (created || GUISettingss.startNewGame)
		{
			ClearTable();
			NewGame();
		}
		GUISettingss.startNewGame = false;
		// The cards' Start empties their undo stacks and takes the new set's bump map, so the
		// bookkeeping of the moves starts again with them.
		Cards cardset = (Cards) GetComponent(typeof(Cards));
		for ( i = 0; i < 52; i++)
		{
			CardsArray[i].card.GetComponent<Renderer>().materials = cardset.CardMaterials(GUISettingss.selectionSet, CardsArray[i].number, CardsArray[i].suite);
			CardsArray[i].card.SendMessage("Start");
		}
		for ( i = 0; i < 5; i++)
		{
			BasesArray[i].GetComponent<Renderer>().materials = cardset.BaseMaterials(GUISettingss.selectionSet, (i < 4) ? 0 : 2);
			BasesArray[i].SendMessage("Start");
		}
		MovesArray = new UnityScript.Lang.Array();
		HelpingArray = new UnityScript.Lang.Array();
		QuantArray = new UnityScript.Lang.Array();
	}

	/// <summary>
	/// Takes every card off its pile and back to rest as made (a win scatters them), and resets the
	/// state of the game before a deal or a restore.
	/// </summary>
	private void ClearTable()
	{
		int i;
		for ( i = 0; i < 52; i++)
		{
			CardsArray[i].card.transform.parent = transform;
			CardsArray[i].card.layer = 9;
			CardsArray[i].TakeBack();
		}
		DeckArray = new UnityScript.Lang.Array();
		HelperArray = new UnityScript.Lang.Array();
		finished = false;
		checkgame = false;
		movescounter = 0;
		redeal = false;
		saveGame = false;
		dealing = false;
		GameController.animating = false;
	}

	/// <summary>
	/// The four Aces go face up onto their foundations; the other 48 cards are shuffled face down into
	/// the stock (DeckArray[0] on top, dealt first) and DealCards lays them out in twelve piles.
	/// </summary>
	private void NewGame()
	{
		List<CardClass> deck = new List<CardClass>();
		int i;
		for ( i = 0; i < 52; i++)
		{
			GameObject thecard = CardsArray[i].card;
			thecard.SendMessage("MakeLast", false);
			thecard.SendMessage("MakeFlipable", false);
			thecard.SendMessage("MakeHelper", false);
			thecard.SendMessage("MakePlaying", false);
			thecard.SendMessage("MakeBase", CardsArray[i].number == 1);
			if (CardsArray[i].number == 1)
			{
				Transform foundation = BasesArray[CardsArray[i].suite - 1].transform;
				thecard.transform.position = foundation.position + new Vector3(0, 0.2f, 0);
				thecard.transform.rotation = Quaternion.Euler(90, 0, 0);
				thecard.transform.Rotate(0, 180, 0);
				thecard.transform.parent = foundation;
			}
			else
			{
				deck.Add(CardsArray[i]);
			}
		}
		for (i = deck.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			CardClass tempcard = deck[i];
			deck[i] = deck[j];
			deck[j] = tempcard;
		}
		for (i = 0; i < deck.Count; i++)
		{
			deck[i].card.transform.position = new Vector3(20.45f - 3 * spacing, (deck.Count - 1 - i) * 0.025f, 20 - offy);
			deck[i].card.transform.rotation = Quaternion.Euler(90, 0, 0);
			DeckArray.Push(deck[i]);
		}
		dealing = true;
		StartCoroutine(DealCards());
	}

	/// <summary>
	/// Reads the records SaveGame writes: 52 cards of 16 fields (number, suite, color, thelast,
	/// flipable, thebase, playing, helper, layer, position, euler angles, parent B&lt;base&gt;,
	/// C&lt;card&gt; or N), then the indices of HelperArray, then the tag.
	/// </summary>
	private void RestoreGame(string[] records)
	{
		int i;
		for ( i = 0; i < 52; i++)
		{
			string[] fields = records[i].Split(',');
			GameObject thecard = CardsArray[i].card;
			CardsArray[i].number = int.Parse(fields[0]);
			CardsArray[i].suite = int.Parse(fields[1]);
			CardsArray[i].color = int.Parse(fields[2]);
			thecard.SendMessage("ApplyNumber", CardsArray[i].number);
			thecard.SendMessage("ApplySuite", CardsArray[i].suite);
			thecard.SendMessage("ApplyColor", CardsArray[i].color);
			thecard.SendMessage("MakeLast", ParseBool(fields[3]));
			thecard.SendMessage("MakeFlipable", ParseBool(fields[4]));
			thecard.SendMessage("MakeBase", ParseBool(fields[5]));
			thecard.SendMessage("MakePlaying", ParseBool(fields[6]));
			thecard.SendMessage("MakeHelper", ParseBool(fields[7]));
			// A game is saved as a move starts, with the lifted card on layer 10; at rest it lies on 9.
			thecard.layer = (fields[8] == "10") ? 9 : int.Parse(fields[8]);
			thecard.transform.position = new Vector3(ParseFloat(fields[9]), ParseFloat(fields[10]), ParseFloat(fields[11]));
			thecard.transform.eulerAngles = new Vector3(ParseFloat(fields[12]), ParseFloat(fields[13]), ParseFloat(fields[14]));
		}
		// Parents are set once every card is in place, so no card drags another with it.
		for ( i = 0; i < 52; i++)
		{
			string parent = records[i].Split(',')[15];
			if (parent[0] == 'B')
			{
				CardsArray[i].card.transform.parent = BasesArray[int.Parse(parent.Substring(1))].transform;
			}
			if (parent[0] == 'C')
			{
				CardsArray[i].card.transform.parent = CardsArray[int.Parse(parent.Substring(1))].card.transform;
			}
			CardsArray[i].card.GetComponent<Rigidbody>().isKinematic = false;
		}
		for (i = 52; i < records.Length - 1; i++)
		{
			HelperArray.Push(CardsArray[int.Parse(records[i])]);
		}
	}

	private float ParseFloat(string str)
	{
		return float.Parse(str, CultureInfo.InvariantCulture);
	}
}
