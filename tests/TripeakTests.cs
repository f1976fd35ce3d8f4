/*
 * Plays Tri Peaks (level 5) through Harness. It checks the deal, moves to the waste, flips of
 * covered cards, dealing from the stock, counters, undo, save and restore, winning, the move limit
 * and changes of card set or game. Table builds a chosen position by saving the seed 3 deal and
 * rewriting card records, and NearlyWon writes a whole save by hand. The waste is a chain of cards
 * under base1, so the deepest child is its top card. Record i of a save is treated as card i of
 * CardsArray, which is why the helpers use CardsArray indexes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TripeakTests
{
	static ControlCardTripeak[] All => CreateCardsTripeak.CardsArray.Select(c => c.card.GetComponent<ControlCardTripeak>()).ToArray();
	static bool FaceUp(Component c) => (c.transform.rotation * Vector3.forward).y > 0;
	static int Index(Component c) => CreateCardsTripeak.CardsArray.FindIndex(x => x.card == c.gameObject);
	static GameObject StockTop => ((CardClass)CreateCardsTripeak.DeckArray[CreateCardsTripeak.DeckArray.length - 1]).card;
	static ControlCardTripeak WasteTop
	{
		get
		{
			// Following the first child down from base1 reaches the last card laid on the waste.
			Transform t = CreateCardsTripeak.base1.transform;
			while (t.childCount > 0) t = t.GetChild(0);
			return t.GetComponent<ControlCardTripeak>();
		}
	}
	/// <summary>The face-up peak cards, left to right.</summary>
	static ControlCardTripeak[] Open => All.Where(c => c.playing && !c.thebase && !c.flipable).OrderBy(c => c.transform.position.x).ToArray();

	static void Drag(Component card, Component target) => Harness.Do("drag " + Harness.Id(card) + " " + Harness.Id(target));

	/// <summary>
	/// The seeded deal as SaveGame writes it, restored with the waste card made rank `waste` and the open cards
	/// 0, 1, ... (left to right) made ranks `open`, each by swapping number, suit and colour with a card of that rank.
	/// </summary>
	static void Table(int waste, params int[] open)
	{
		Harness.Launch(5, seed: 3);
		// Setting saveGame and running one frame makes the game write the current table to
		// GUISettingss.savedGame.
		CreateCardsTripeak.saveGame = true;
		Harness.Do("frames 1");
		string save = GUISettingss.savedGame;
		// Slot 0 is the waste card, and slots 1 and up are the open cards from left to right,
		// matching the order of ranks.
		int[] fixedcards = new[] { Index(WasteTop) }.Concat(Open.Select(Index)).ToArray();
		int[] ranks = new[] { waste }.Concat(open).ToArray();
		string[] recs = save.Split('|');
		for (int k = 0; k < ranks.Length; k++)
		{
			int to = fixedcards[k];
			// For slot k, the loop takes the first record with the wanted rank, skipping slots
			// already fixed unless the slot itself has that rank. Swapping only the first three
			// fields changes which card sits at that place without moving it. For example,
			// Table(1, 13) makes the waste an Ace and the leftmost open card a King.
			int from = Enumerable.Range(0, 52).First(i => (i == to || !fixedcards.Take(k).Contains(i)) && recs[i].Split(',')[0] == ranks[k].ToString());
			string[] a = recs[to].Split(','), b = recs[from].Split(',');
			for (int f = 0; f < 3; f++) (a[f], b[f]) = (b[f], a[f]);
			recs[to] = string.Join(",", a);
			recs[from] = string.Join(",", b);
		}
		Harness.Launch(5, string.Join("|", recs));
	}

	/// <summary>
	/// One Queen left on the peaks, a King on top of the waste, one card in the stock, in the format SaveGame writes.
	/// Card x is rank x % 13 + 1 of suit x / 13 + 1: 50 is the Queen, 0 the stock card, the rest the waste from 1 up.
	/// </summary>
	static string NearlyWon()
	{
		Vector3 up = (Quaternion.Euler(90, 0, 0) * Quaternion.AngleAxis(-180, Vector3.up)).eulerAngles;
		string save = "";
		int below = -1, height = 0;
		for (int x = 0; x < 52; x++)
		{
			// Card x has rank x % 13 + 1 and suit x / 13 + 1. Card 50 is therefore the Queen of
			// suit 4, and card 51 is the King of suit 4, which ends the waste chain.
			int n = x % 13 + 1, s = x / 13 + 1;
			string head = n + "," + s + "," + (2 - s % 2) + ",";
			// Card 0 is the only stock card: face down, with no parent.
			if (x == 0) save += head + "F,F,F,F,F,11,18.25,0.03,10.5,90,0,0,N,N,N,|";
			else if (x == 50) save += head + "T,F,F,T,F,9,20.45,0.2,14.4," + up.x + "," + up.y + "," + up.z + ",N,N,N,|";
			else
			{
				// Each waste card after the first is parented to the previous one and sits 0.02
				// higher.
				save += head + "T,F,T,T,F,9,22.65," + (0.2f + 0.02f * height++) + ",10.5," + up.x + "," + up.y + "," + up.z + "," + (below < 0 ? "B1" : "C" + below) + ",N,N,|";
				below = x;
			}
		}
		return save + "0|Tripeak";
	}

	[Fact]
	public void NewDealHasThreePeaksTheWasteCardAndTheStock()
	{
		Harness.Launch(5, seed: 3);
		var peaks = All.Where(c => c.playing && !c.thebase).ToList();
		// The 28 peak cards are 10 uncovered face-up cards and 18 face-down cards covered on both
		// sides. With the waste card and 23 in the stock, that makes 52 distinct cards.
		Assert.Equal(28, peaks.Count);
		Assert.Equal(10, peaks.Count(c => FaceUp(c) && !c.flipable && !c.leftson && !c.rightson));
		Assert.Equal(18, peaks.Count(c => !FaceUp(c) && c.flipable && c.leftson && c.rightson));
		Assert.True(FaceUp(WasteTop) && WasteTop.thebase && WasteTop.transform.parent == CreateCardsTripeak.base1.transform);
		Assert.Equal(23, CreateCardsTripeak.DeckArray.length);
		Assert.Equal(52, All.Select(c => c.mynumber * 10 + c.mysuite).Distinct().Count());
		Assert.Contains("Card Tripeak(Clone)", Harness.Screen());
	}

	[Fact]
	public void AnOpenCardOneRankAwayGoesToTheWasteKingOnAce()
	{
		// A King may go on an Ace, which shows that rank order wraps around.
		Table(1, 13);
		ControlCardTripeak king = Open[0], ace = WasteTop;
		Drag(king, ace);
		Assert.Same(ace.transform, king.transform.parent);
		Assert.True(king.thebase);
		Assert.Same(king, WasteTop);
	}

	[Fact]
	public void ACardThatDoesNotFitStays()
	{
		Table(1, 5);
		ControlCardTripeak five = Open[0], ace = WasteTop;
		Vector3 from = five.transform.position;
		Drag(five, ace);
		Assert.Same(ace, WasteTop);
		Assert.False(five.thebase);
		// Only x and z are compared. The move counter stays 0.
		Assert.Equal(from.x, five.transform.position.x, 3);
		Assert.Equal(from.z, five.transform.position.z, 3);
		Assert.Equal(0, CreateCardsTripeak.MovesArray.length);
	}

	[Fact]
	public void ACoveredCardTurnsUpOnlyOnceBothCoveringCardsAreGone()
	{
		Table(1, 2, 3);
		ControlCardTripeak two = Open[0], three = Open[1];
		// The card covered by both the two and the three must stay face down until both are gone.
		ControlCardTripeak covered = All.Single(c => c.leftson == two.gameObject && c.rightson == three.gameObject);
		Harness.Do("click " + Harness.Id(covered));
		Assert.False(FaceUp(covered));
		Drag(two, WasteTop);
		Harness.Do("click " + Harness.Id(covered));
		Assert.False(FaceUp(covered));
		Drag(three, WasteTop);
		Harness.Do("click " + Harness.Id(covered));
		Assert.True(FaceUp(covered) && !covered.flipable);
	}

	[Fact]
	public void ClickingTheStockDealsOneOntoTheWaste()
	{
		Harness.Launch(5, seed: 3);
		GameObject top = StockTop;
		ControlCardTripeak waste = WasteTop;
		// The stock drops from 23 to 22, and its top card lands face up on the waste top.
		Harness.Do("click " + Harness.Id(top));
		Assert.Equal(22, CreateCardsTripeak.DeckArray.length);
		Assert.Same(waste.transform, top.transform.parent);
		Assert.True(FaceUp(top.transform) && WasteTop.gameObject == top && WasteTop.thebase);
	}

	[Fact]
	public void TheCountersShowTheMovesAndTheStock()
	{
		// A move and a deal each add to Moves.
		Table(1, 2);
		Assert.Contains("\"Moves: 0\"", Harness.Screen());
		Drag(Open[0], WasteTop);
		Harness.Do("click " + Harness.Id(StockTop));
		string screen = Harness.Screen();
		Assert.Contains("\"Moves: 2\"", screen);
		Assert.Contains("\"Deck: 22\"", screen);
	}

	[Fact]
	public void UUndoesTheDealAndTheMove()
	{
		Table(1, 2);
		ControlCardTripeak two = Open[0], ace = WasteTop;
		Vector3 from = two.transform.position;
		GameObject top = StockTop;
		Drag(two, ace);
		// For a second after a deal, undo waits (dealing).
		Harness.Do("click " + Harness.Id(top), "wait 1", "key u");
		Assert.Same(top, StockTop);
		Assert.Equal(23, CreateCardsTripeak.DeckArray.length);
		Assert.False(FaceUp(top.transform));
		// The first undo took back the deal. This second one takes back the move, returning the
		// two to its exact place.
		Harness.Do("key u");
		Assert.Same(ace, WasteTop);
		Assert.False(two.thebase);
		Assert.Equal(from, two.transform.position);
		// Ctrl+Z with Control let go before Z undoes a deal too.
		Harness.Do("click " + Harness.Id(top), "wait 1", "key z+left_ctrl");
		Assert.Same(top, StockTop);
		Assert.False(FaceUp(top.transform));
	}

	[Fact]
	public void QuitSavesAndTheNextStartRestoresTheTable()
	{
		Table(1, 2);
		ControlCardTripeak two = Open[0];
		Drag(two, WasteTop);
		Harness.Do("click " + Harness.Id(StockTop), "quit");
		string before = GUISettingss.savedGame;
		int twoIndex = Index(two);
		// A different seed shows that the table comes from the save. The two lies on the Ace,
		// which lies on base1.
		Harness.Relaunch(seed: 9);
		Assert.Equal(22, CreateCardsTripeak.DeckArray.length);
		Assert.True(All[twoIndex].thebase && All[twoIndex].transform.parent.parent == CreateCardsTripeak.base1.transform);
		CreateCardsTripeak.saveGame = true;
		Harness.Do("frames 1");
		// The same save, but for the last digit of a rounded angle near 90 degrees.
		string[] a = before.Split('|', ','), b = GUISettingss.savedGame.Split('|', ',');
		Assert.Equal(a.Length, b.Length);
		for (int i = 0; i < a.Length; i++)
			Assert.True(a[i] == b[i] || System.Math.Abs(float.Parse(a[i]) - float.Parse(b[i])) < 0.05f, a[i] + " / " + b[i]);
	}

	[Fact]
	public void TheLastPeakCardWinsAndClearsTheSave()
	{
		// The waste top is a King, so the Queen fits. Playing her wins the game, shows game over
		// and clears the save.
		Harness.Launch(5, NearlyWon());
		Assert.Equal(13, WasteTop.mynumber);
		Harness.Do("dclick " + Harness.Id(All[50]), "wait 2");
		Assert.True(CreateCardsTripeak.finished && GameOver.showGameOver);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
	}

	[Fact]
	public void LockedTheTwentiethMoveGoesToAbout()
	{
		Table(1, 2);
		ControlCardTripeak two = Open[0], ace = WasteTop;
		// Each drag counts as a move even though it is undone, so twenty pairs reach the limit.
		for (int i = 0; i < 20; i++)
		{
			Drag(two, ace);
			Harness.Do("key u");
		}
		Harness.Do("wait 2");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
	}

	[Fact]
	public void BackInGameTheTableIsKeptInTheNewCardSet()
	{
		Harness.Launch(5, seed: 3);
		GameObject top = StockTop;
		// Control 1 changes the card set. The table and the move counter stay as they were.
		Harness.Do("click " + Harness.Id(top), "scene Settings", "gui 1", "scene Game");
		Assert.Same(top, WasteTop.gameObject);
		Assert.Equal(1, CreateCardsTripeak.movescounter);
		Assert.StartsWith("set2 face", top.GetComponent<Renderer>().materials[0].name);
		// The new set restarts the cards' undo history, so the deal can no longer be undone by halves.
		Harness.Do("key u");
		Assert.Same(top, WasteTop.gameObject);
		Assert.Equal(22, CreateCardsTripeak.DeckArray.length);
	}

	[Fact]
	public void AChangeOfGameAndBackDealsANewTable()
	{
		Harness.Launch(5, seed: 3);
		// Switching to another game and back deals a new table: 23 cards in the stock, no moves
		// and 28 peak cards.
		Harness.Do("click " + Harness.Id(StockTop), "scene Settings", "gui 3", "gui 8", "scene Game");
		Assert.Equal(23, CreateCardsTripeak.DeckArray.length);
		Assert.Equal(0, CreateCardsTripeak.movescounter);
		Assert.Equal(28, All.Count(c => c.playing && !c.thebase));
		Assert.False(GUISettingss.startNewGame);
	}
}
