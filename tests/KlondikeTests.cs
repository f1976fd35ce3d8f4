/*
 * Plays Klondike through Harness commands and reads the outcome from card transforms and from the
 * statics of CreateCardsKlondike. DeckArray is the stock with its top card last, HelperArray is
 * read as the covered waste, and card1 and card3 are checked after stock deals. NearlyWon writes a
 * save string for a table one step from the end. Most tests use seed 3, whose deal the checks rely
 * on for the 6 of suit 1, the 7 of suit 2 and the Aces.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class KlondikeTests
{
	static ControlCardKlondike Card(int number, int suite) =>
		CreateCardsKlondike.CardsArray.First(c => c.number == number && c.suite == suite).card.GetComponent<ControlCardKlondike>();
	static ControlCardKlondike Script(GameObject g) => g.GetComponent<ControlCardKlondike>();
	static bool FaceUp(Component c) => (c.transform.rotation * Vector3.forward).y > 0;
	/// <summary>
	/// Lists the HelperArray entries as rank/suit in array order.
	/// </summary>
	static string Covered() => string.Join(",", Enumerable.Range(0, CreateCardsKlondike.HelperArray.length)
		.Select(i => (CardClass)CreateCardsKlondike.HelperArray[i]).Select(c => c.number + "/" + c.suite));
	/// <summary>
	/// The stock's top card is the last DeckArray entry.
	/// </summary>
	static GameObject StockTop => ((CardClass)CreateCardsKlondike.DeckArray[CreateCardsKlondike.DeckArray.length - 1]).card;

	/// <summary>
	/// A table a few moves from the end: Ace to Queen of each suit on its foundation, each King alone on one of
	/// the first four columns, in the format SaveGame writes.
	/// </summary>
	static string NearlyWon()
	{
		// The same face-up rotation is written for every card.
		Vector3 up = (Quaternion.Euler(90, 0, 0) * Quaternion.AngleAxis(-180, Vector3.up)).eulerAngles;
		string save = "";
		for (int x = 0; x < 52; x++)
		{
			int n = x % 13 + 1, s = x / 13 + 1;
			bool king = n == 13;
			// Kings lie in the columns at x = 13.85 + 2.2 × (suit − 1) and z 15.5. The other cards
			// stack on the foundations at x = 20.45 + 2.2 × (suit − 1) and z 19.
			float px = king ? 13.85f + 2.2f * (s - 1) : 20.45f + 2.2f * (s - 1), pz = king ? 15.5f : 19;
			// The King of suit s lies on base 3 + s and the Ace on base s − 1. Every other card
			// lies on the previous record, the card one rank lower.
			string parent = king ? "B" + (3 + s) : n == 1 ? "B" + (s - 1) : "C" + (x - 1);
			// Queens and Kings are marked last, every card but the Kings is marked as on a base,
			// and y rises by 0.005 per rank.
			save += n + "," + s + "," + (2 - s % 2) + "," + (n >= 12 ? "T" : "F") + ",F," + (king ? "F" : "T") + ",T,F,9,"
				+ px + "," + (0.05f + 0.005f * n) + "," + pz + "," + up.x + "," + up.y + "," + up.z + "," + parent + "|";
		}
		return save + "-1|-1|-1|Klondike";
	}

	[Fact]
	public void NewDealHasSevenColumnsAndTheStock()
	{
		Harness.Launch();
		Assert.Equal("Game", Application.loadedLevelName);
		// The deal puts 24 cards in the stock and 28 on the table: 7 face-up tops and 21 face-down
		// cards that can be flipped.
		Assert.Equal(24, CreateCardsKlondike.DeckArray.length);
		var table = CreateCardsKlondike.CardsArray.Select(c => Script(c.card)).Where(c => c.playing).ToList();
		Assert.Equal(28, table.Count);
		Assert.Equal(7, table.Count(c => FaceUp(c) && c.thelast));
		Assert.Equal(21, table.Count(c => !FaceUp(c) && c.flipable));
		Assert.Contains("#1 Card Klondike(Clone)", Harness.Screen());
	}

	[Fact]
	public void ACardGoesOntoTheNextRankOfTheOtherColourAndUndoTakesItBack()
	{
		Harness.Launch(seed: 3);
		ControlCardKlondike six = Card(6, 1), seven = Card(7, 2);
		Transform from = six.transform.parent;
		// The 6 of suit 1 goes onto the 7 of suit 2, the next rank in the other colour.
		Harness.Do("drag " + Harness.Id(six) + " " + Harness.Id(seven));
		Assert.Same(seven.transform, six.transform.parent);
		Harness.Do("key u");
		Assert.Same(from, six.transform.parent);
	}

	[Fact]
	public void AnInvalidDropGoesBack()
	{
		Harness.Launch(seed: 3);
		ControlCardKlondike six = Card(6, 1), three = Card(3, 4);
		Transform from = six.transform.parent;
		Vector3 at = six.transform.position;
		Harness.Do("drag " + Harness.Id(six) + " " + Harness.Id(three));
		Assert.Same(from, six.transform.parent);
		Assert.True((at - six.transform.position).magnitude < 0.01f);
		// The refused drop records no move.
		Assert.Equal(0, CreateCardsKlondike.MovesArray.length);
	}

	[Fact]
	public void TheStockDealsThreeAndUndoPutsThemBack()
	{
		Harness.Launch(seed: 3);
		// One click deals three cards from the stock.
		Harness.Do("click " + Harness.Id(StockTop));
		Assert.Equal(21, CreateCardsKlondike.DeckArray.length);
		Assert.True(FaceUp(CreateCardsKlondike.card3.card.transform) && Script(CreateCardsKlondike.card3.card).thelast);
		Harness.Do("key u");
		Assert.Equal(24, CreateCardsKlondike.DeckArray.length);
		// Undo clears card1 as well as refilling the stock.
		Assert.Null(CreateCardsKlondike.card1);
	}

	[Fact]
	public void CtrlZUndoesTheCardsWithTheirCreator()
	{
		Harness.Launch(seed: 3);
		ControlCardKlondike six = Card(6, 1);
		Transform from = six.transform.parent;
		Harness.Do("drag " + Harness.Id(six) + " " + Harness.Id(Card(7, 2)), "key left_ctrl+z");
		Assert.Same(from, six.transform.parent);
		GameObject top = StockTop;
		// Control let go before Z.
		Harness.Do("click " + Harness.Id(top), "key z+left_ctrl");
		// The stock deal is undone too: the same top card is back, face down again.
		Assert.Equal(24, CreateCardsKlondike.DeckArray.length);
		Assert.Same(top, StockTop);
		Assert.False(FaceUp(top.transform));
	}

	[Fact]
	public void WithSingleCardTheStockDealsOneAndRecyclesWhenEmpty()
	{
		Harness.Launch(seed: 3, prefs: () => PlayerPrefs.SetInt("SingleCard", 1));
		GameObject first = StockTop;
		for (int i = 0; i < 24; i++) Harness.Do("click " + Harness.Id(StockTop));
		Assert.Equal(0, CreateCardsKlondike.DeckArray.length);
		// Clicking base 11 with the stock empty turns the dealt cards back into a 24-card stock,
		// with the first dealt card on top again.
		Harness.Do("click " + Harness.Id(CreateCardsKlondike.BasesArray[11]));
		Assert.Equal(24, CreateCardsKlondike.DeckArray.length);
		Assert.Same(first, StockTop);
	}

	[Fact]
	public void AnUncoveredCardFlipsWhenClicked()
	{
		Harness.Launch(seed: 3);
		// under is the face-down card that the 6 covers.
		ControlCardKlondike six = Card(6, 1), under = Script(six.transform.parent.gameObject);
		Harness.Do("drag " + Harness.Id(six) + " " + Harness.Id(Card(7, 2)), "click " + Harness.Id(under));
		Assert.True(FaceUp(under) && !under.flipable);
	}

	[Fact]
	public void DoubleClickSendsAnAceToItsFoundation()
	{
		Harness.Launch(seed: 3);
		ControlCardKlondike ace = Card(1, 1);
		Harness.Do("dclick " + Harness.Id(ace));
		Assert.Same(CreateCardsKlondike.base1.transform, ace.transform.parent);
		Assert.True(ace.thebase);
	}

	[Fact]
	public void AutoPlaySendsTheAcesUpAfterAMove()
	{
		Harness.Launch(seed: 3, prefs: () => PlayerPrefs.SetInt("AutoPlay", 1));
		Harness.Do("drag " + Harness.Id(Card(6, 1)) + " " + Harness.Id(Card(7, 2)), "wait 3");
		Assert.Same(CreateCardsKlondike.base1.transform, Card(1, 1).transform.parent);
		Assert.Same(CreateCardsKlondike.base4.transform, Card(1, 4).transform.parent);
	}

	[Fact]
	public void QuitSavesAndTheNextStartRestoresTheTableOnAMachineSetToFrench()
	{
		// French culture writes decimal commas, and the save must still round-trip.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
		Harness.Launch(seed: 3);
		Harness.Do("drag " + Harness.Id(Card(6, 1)) + " " + Harness.Id(Card(7, 2)));
		for (int i = 0; i < 3; i++) Harness.Do("click " + Harness.Id(StockTop), "wait 1");
		string waste = Covered();
		Harness.Do("quit");
		string before = GUISettingss.savedGame;
		Harness.Relaunch(seed: 9);
		Assert.Same(Card(7, 2).transform, Card(6, 1).transform.parent);
		// The three deals of three leave 24 − 9 = 15 cards.
		Assert.Equal(15, CreateCardsKlondike.DeckArray.length);
		Assert.NotNull(CreateCardsKlondike.card3);
		// The covered waste comes back in its order, so the recycled stock deals as it would have.
		Assert.Equal(waste, Covered());
		// Forcing a save and running one frame writes the same text, so the restore lost nothing.
		CreateCardsKlondike.saveGame = true;
		Harness.Do("frames 1");
		Assert.Equal(before, GUISettingss.savedGame);
	}

	[Fact]
	public void KingsGoToEmptyColumnsAndTheLastOnesWinAndClearTheSave()
	{
		Harness.Launch(savedGame: NearlyWon());
		ControlCardKlondike king = Card(13, 1);
		// Base 9 is an empty column, and only a King is expected to go there.
		Harness.Do("drag " + Harness.Id(king) + " " + Harness.Id(CreateCardsKlondike.BasesArray[9]));
		Assert.Same(CreateCardsKlondike.BasesArray[9].transform, king.transform.parent);
		for (int s = 1; s <= 4; s++) Harness.Do("dclick " + Harness.Id(Card(13, s)));
		Assert.StartsWith("scene Game, game over", Harness.Screen());
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
	}

	[Fact]
	public void LockedTheTwentiethMoveGoesToAbout()
	{
		Harness.Launch(seed: 3);
		string six = Harness.Id(Card(6, 1)), seven = Harness.Id(Card(7, 2));
		// Twenty drag-and-undo pairs are made, and the twentieth drag leaves the game.
		for (int i = 0; i < 20; i++) Harness.Do("drag " + six + " " + seven, "key u");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
		Harness.Do("quit");
		Harness.Relaunch(seed: 3);
		// The relaunch with the same seed deals afresh, because the save was wiped.
		Assert.NotSame(Card(7, 2).transform, Card(6, 1).transform.parent);
	}
}
