/*
 * Sets up the Spider table of 104 cards and 18 bases when variant 2 is chosen. The first start
 * builds everything under this object, then restores a save whose text ends with this variant's
 * tag, or deals a new game. Later starts deal only when GUISettingss.startNewGame is set.
 * DealCards and RestoreGame place cards through SetCard, then give the foundations their suits and
 * clear the game flags with ResetGame. Every start ends by applying the chosen material set and
 * re-running each card's and base's Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public partial class CreateCardsSpider {
	public virtual void  Start (){
		// With any other variant chosen, this object changes nothing, not even the reset of
		// startNewGame below.
		if (GUISettingss.selectionLevel != 2) return;

		//cards and bases are made once and live under this object: base1..base8 the foundations, 8..17 the columns
		if (!loaded) {
			CardsArray = new List<CardClass>();
			BasesArray = new List<GameObject>();
			for (int cardsc = 0; cardsc < 104; cardsc++) {
				CardClass newcard = new CardClass();
				newcard.card = Instantiate (CardSample) as GameObject;
				newcard.trans = newcard.card.transform;
				newcard.trans.parent = transform;
				CardsArray.Add (newcard);
			}
			for (int bases = 0; bases < 18; bases++) {
				GameObject newbase = Instantiate (BaseSample) as GameObject;
				newbase.transform.parent = transform;
				newbase.transform.eulerAngles = new Vector3(90, 0, 0);
				// Both rows start at x = 20.45 - 4.5 * spacing. The columns take slots 0 to 9, and
				// the foundations take slots 2 to 9 of the row above, which leaves slot 0 for the
				// stock that DealCards stacks there.
				if (bases < 8) newbase.transform.position = new Vector3(20.45f - 4.5f * spacing + spacing * (bases + 2), 0, 20 - offy);
				else newbase.transform.position = new Vector3(20.45f - 4.5f * spacing + spacing * (bases - 8), 0, 16.5f - offy);
				newbase.SendMessage ("MakeBase", true);
				newbase.SendMessage ("ApplyColor", bases < 8 ? 0 : 3);
				BasesArray.Add (newbase);
			}
			base1 = BasesArray[0]; base2 = BasesArray[1]; base3 = BasesArray[2]; base4 = BasesArray[3];
			base5 = BasesArray[4]; base6 = BasesArray[5]; base7 = BasesArray[6]; base8 = BasesArray[7];
			loaded = true;

			if (GUISettingss.savedGame.EndsWith (GUISettingss.GameLevel[2])) RestoreGame ();
			else DealCards ();
		}
		else if (GUISettingss.startNewGame) DealCards ();
		GUISettingss.startNewGame = false;

		//the chosen card set; Start on every card and base resets its undo stacks and bump cache, so the undo list goes too
		Cards materials = GetComponent<Cards>();
		for (int cardsc = 0; cardsc < 104; cardsc++) {
			CardsArray[cardsc].card.GetComponent<Renderer>().materials = materials.CardMaterials (GUISettingss.selectionSet, CardsArray[cardsc].number, CardsArray[cardsc].suite);
			CardsArray[cardsc].card.SendMessage ("Start");
		}
		for (int bases = 0; bases < 18; bases++) {
			BasesArray[bases].GetComponent<Renderer>().materials = materials.BaseMaterials (GUISettingss.selectionSet, bases < 8 ? 0 : 1);
			BasesArray[bases].SendMessage ("Start");
		}
		MovesArray = new UnityScript.Lang.Array();
		HelperArray = new UnityScript.Lang.Array();
	}

	//one suit, Two Suits 2, Expert Mode 4; ten columns of 6,6,6,6,5,5,5,5,5,5 with the top face up, 50 in the stock
	private void DealCards (){
		int suits = 1;
		if (GUISettingss.expertmode) suits = 4;
		// Two Suits is checked last, so it wins when both flags are set.
		if (GUISettingss.doublesuit) suits = 2;
		List<CardClass> shuffled = new List<CardClass>();
		for (int cardsc = 0; cardsc < 104; cardsc++) {
			CardsArray[cardsc].number = cardsc % 13 + 1;
			// cardsc / 13 runs 0 to 7, one block of 13 numbers each. With suits 2 the blocks
			// alternate 1,2,1,2, giving 52 cards of each suit; with 4 they cycle 1 to 4, giving 26
			// of each.
			CardsArray[cardsc].suite = cardsc / 13 % suits + 1;
			CardsArray[cardsc].color = 2 - CardsArray[cardsc].suite % 2;
			shuffled.Add (CardsArray[cardsc]);
		}
		for (int cardsc = 103; cardsc > 0; cardsc--) {
			// Random.Range with int bounds excludes the maximum, so other runs from 0 to cardsc
			// inclusive, as a Fisher–Yates shuffle needs.
			int other = Random.Range (0, cardsc + 1);
			CardClass temp = shuffled[cardsc];
			shuffled[cardsc] = shuffled[other];
			shuffled[other] = temp;
		}

		Transform[] tops = new Transform[10];
		for (int cardsc = 0; cardsc < 54; cardsc++) {
			int column = cardsc % 10;
			int row = cardsc / 10;
			// Cards go round-robin across the columns: card 53 lands in column 3, row 5, so
			// columns 0 to 3 reach row 5 and the rest stop at row 4. Only those last cards are
			// last and not flippable, and they are turned face up below.
			bool top = row == (column < 4 ? 5 : 4);
			Vector3 basepos = BasesArray[column + 8].transform.position;
			SetCard (shuffled[cardsc], top, !top, false, true, false, 9, new Vector3(basepos.x, 0.2f + 0.05f * row, basepos.z - row), new Vector3(90, 0, 0));
			if (top) shuffled[cardsc].trans.Rotate (Vector3.up, -180);
			// Each card is parented to the one before it in its column; SetCard has already set
			// its world position, which the parent change keeps.
			shuffled[cardsc].trans.parent = row == 0 ? BasesArray[column + 8].transform : tops[column];
			tops[column] = shuffled[cardsc].trans;
		}
		DeckArray = new UnityScript.Lang.Array();
		for (int cardsc = 54; cardsc < 104; cardsc++) {
			// Card 54 sits at height 0.025 and card 103 at 1.25, so the last stock card pushed is
			// on top.
			SetCard (shuffled[cardsc], false, false, false, false, false, 9, new Vector3(20.45f - 4.5f * spacing, (cardsc - 53) * 0.025f, 20 - offy), new Vector3(90, 0, 0));
			DeckArray.Push (shuffled[cardsc]);
		}
		for (int bases = 0; bases < 8; bases++) BasesArray[bases].SendMessage ("ApplySuite", bases % suits + 1);
		ResetGame ();
	}

	//the format SaveGame writes: 104 cards, then the stock bottom to top, then the tag
	private void RestoreGame (){
		string[] records = GUISettingss.savedGame.Split ('|');
		CultureInfo inv = CultureInfo.InvariantCulture;
		int suits = 1;
		for (int cardsc = 0; cardsc < 104; cardsc++) {
			string[] f = records[cardsc].Split (',');
			CardsArray[cardsc].number = int.Parse (f[0]);
			CardsArray[cardsc].suite = int.Parse (f[1]);
			CardsArray[cardsc].color = int.Parse (f[2]);
			// The number of suits is not saved, so it is taken as the highest suit found; a
			// one-suit game gives 1.
			if (CardsArray[cardsc].suite > suits) suits = CardsArray[cardsc].suite;
			SetCard (CardsArray[cardsc], ParseBool (f[3]), ParseBool (f[4]), ParseBool (f[5]), ParseBool (f[6]), ParseBool (f[7]), int.Parse (f[8]),
				new Vector3(float.Parse (f[9], inv), float.Parse (f[10], inv), float.Parse (f[11], inv)),
				new Vector3(float.Parse (f[12], inv), float.Parse (f[13], inv), float.Parse (f[14], inv)));
		}
		// Parents are set in a second pass because SetCard moves each card in world space, which
		// would drag along any card already parented to it.
		for (int cardsc = 0; cardsc < 104; cardsc++) {
			string parentcode = records[cardsc].Split (',')[15];
			if (parentcode[0] == 'B') CardsArray[cardsc].trans.parent = BasesArray[int.Parse (parentcode.Substring (1))].transform;
			if (parentcode[0] == 'C') CardsArray[cardsc].trans.parent = CardsArray[int.Parse (parentcode.Substring (1))].trans;
		}
		DeckArray = new UnityScript.Lang.Array();
		// Every entry after the 104 card records, except the final tag, is a stock card index,
		// pushed bottom first.
		for (int numdeck = 104; numdeck < records.Length - 1; numdeck++) DeckArray.Push (CardsArray[int.Parse (records[numdeck])]);
		for (int bases = 0; bases < 8; bases++) BasesArray[bases].SendMessage ("ApplySuite", bases % suits + 1);
		ResetGame ();
	}

	private void SetCard (CardClass thecard, bool last, bool flip, bool tbase, bool play, bool help, int layer, Vector3 pos, Vector3 angles){
		thecard.card.SendMessage ("ApplyNumber", thecard.number);
		thecard.card.SendMessage ("ApplySuite", thecard.suite);
		thecard.card.SendMessage ("ApplyColor", thecard.color);
		thecard.card.SendMessage ("MakeLast", last);
		thecard.card.SendMessage ("MakeFlipable", flip);
		thecard.card.SendMessage ("MakeBase", tbase);
		thecard.card.SendMessage ("MakePlaying", play);
		thecard.card.SendMessage ("MakeHelper", help);
		thecard.card.layer = layer;
		//undo what a won game's scatter did
		thecard.TakeBack();
		// Detaching to this object before placing the card keeps the move from carrying cards of
		// its old chain; both callers rebuild the chains afterwards.
		thecard.trans.parent = transform;
		thecard.trans.position = pos;
		thecard.trans.eulerAngles = angles;
	}

	private void ResetGame (){
		finished = false;
		checkgame = false;
		deal10 = false;
		dealing = false;
		saveGame = false;
		movescounter = 0;
		ControlCardSpider.grabbing = false;
		GameController.animating = false;
	}
}
