/*
 * Plays Spider (level 2) through Harness, either from a seeded new deal or from a save text built
 * by Save, and checks the results. It covers the deal, moves of cards and runs, dealing from the
 * stock, foundations, undo, autoplay, saving on quit, winning and the move limit that sends the
 * game to About. The helpers read the game's static arrays. In BasesArray, indexes 0 to 7 are the
 * foundations and 8 to 17 the columns. DeckArray holds the stock with its top card at the last
 * index. Cards in a pile are parented to the card below them, so a card with no child is the top
 * of its pile.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Spider (level 2) played through the start program's scenes and frame loop.</summary>
public class SpiderTests
{
	static ControlCardSpider Script(CardClass c) => c.card.GetComponent<ControlCardSpider>();
	/// <summary>
	/// The test counts a card as face up when its rotated forward vector points upward. Save writes
	/// face-up cards with angles 270,180,0 and face-down cards with 90,0,0.
	/// </summary>
	static bool Up(CardClass c) => (c.trans.rotation * Vector3.forward).y > 0;
	static CardClass[] Cards => CreateCardsSpider.CardsArray.ToArray();
	/// <summary>
	/// Only uncovered, face-up, playing cards count, which is one per non-empty column.
	/// </summary>
	static CardClass[] Tops => Cards.Where(c => Script(c).playing && c.trans.childCount == 0 && Up(c)).ToArray();
	/// <summary>
	/// With two decks, the first match in CardsArray wins. Cards on foundations are not playing, so
	/// they are never found.
	/// </summary>
	static CardClass Find(int number, int suit = 1) => Cards.First(c => c.number == number && c.suite == suit && Script(c).playing);
	static string Id(CardClass c) => Harness.Id(c.card);
	static string Base(int i) => Harness.Id(CreateCardsSpider.BasesArray[i]);
	static int Stock => CreateCardsSpider.DeckArray.length;
	static CardClass StockTop => (CardClass)CreateCardsSpider.DeckArray[Stock - 1];
	/// <summary>
	/// An empty base counts 1, so the result is the number of cards under base i plus one.
	/// </summary>
	static int Bodies(int i) => CreateCardsSpider.BasesArray[i].GetComponentsInChildren(typeof(Rigidbody)).Length;

	/// <summary>
	/// All three options are always written, so false turns an option off instead of keeping an
	/// earlier value.
	/// </summary>
	static void Launch(string save = null, int seed = 1, bool autoplay = false, bool twoSuits = false, bool expert = false) =>
		Harness.Launch(2, save, seed, () =>
		{
			PlayerPrefs.SetInt("AutoPlay", autoplay ? 1 : 0);
			PlayerPrefs.SetInt("TwoSuits", twoSuits ? 1 : 0);
			PlayerPrefs.SetInt("ExpertMode", expert ? 1 : 0);
		});

	/// <summary>A save in SaveGame's format: `full` complete foundations (foundation f holds suit f % suits + 1), then the
	/// columns from the left, each a list of "number/suit" bottom to top ("d" before a face-down card); no stock.</summary>
	static string Save(int suits, int full, params string[] columns)
	{
		var s = new StringBuilder();
		int index = 0;
		// Foundation f gets King down to Ace. The King is parented to base f ("B" + f), and each
		// later card to the record written just before it ("C" + (index - 1)). Foundation f lies
		// at x = 14.95 + 2.2f.
		for (int f = 0; f < full; f++)
			for (int n = 13; n >= 1; n--, index++)
				s.Append(Card(n, f % suits + 1, true, false, 14.95f + 2.2f * f, 0.2f, 20.4f, n == 13 ? "B" + f : "C" + (index - 1)));
		// Column col hangs from base col + 8. Each row is 0.05 higher and 1 lower in z, so row 2
		// of column 0 is at (10.55, 0.3, 14.9).
		for (int col = 0; col < columns.Length; col++)
		{
			string[] cards = columns[col].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int r = 0; r < cards.Length; r++, index++)
			{
				bool up = cards[r][0] != 'd';
				int[] ns = cards[r].TrimStart('d').Split('/').Select(int.Parse).ToArray();
				s.Append(Card(ns[0], ns[1], up, true, 10.55f + 2.2f * col, 0.2f + 0.05f * r, 16.9f - r, r == 0 ? "B" + (col + 8) : "C" + (index - 1)));
			}
		}
		// A save must hold both decks. For example, Save(1, 6, Run(13, 6, 1), Run(5, 1, 1),
		// Run(13, 1, 1)) has 78 + 8 + 5 + 13 = 104 cards.
		Assert.Equal(104, index);
		return s + "Spider";
	}

	/// <summary>
	/// The third field is 2 - suit % 2, so suits 1 and 3 give 1 and suits 2 and 4 give 2. The fifth
	/// field is the opposite of the face-up flag, and the rotation follows the face.
	/// </summary>
	static string Card(int n, int suit, bool up, bool playing, float x, float y, float z, string parent) =>
		string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},F,{5},F,9,{6},{7},{8},{9},{10}|", n, suit, 2 - suit % 2,
			up ? "T" : "F", up ? "F" : "T", playing ? "T" : "F", x, y, z, up ? "270,180,0" : "90,0,0", parent);

	/// <summary>
	/// Run(13, 6, 1) gives "13/1 12/1 11/1 10/1 9/1 8/1 7/1 6/1", listed from bottom to top.
	/// </summary>
	static string Run(int high, int low, int suit) =>
		string.Join(" ", Enumerable.Range(low, high - low + 1).Reverse().Select(n => n + "/" + suit));

	/// <summary>Two face-up column tops where the first may go on the second, from a new deal.</summary>
	static (CardClass, CardClass) LegalMove() =>
		(from a in Tops from b in Tops where a.number == b.number - 1 select (a, b)).First();

	[Theory]
	[InlineData(false, false, 1)]
	[InlineData(true, false, 2)]
	[InlineData(false, true, 4)]
	public void NewDealHasTenColumnsAndFiftyInTheStockInEachSuitMode(bool twoSuits, bool expert, int suits)
	{
		Launch(twoSuits: twoSuits, expert: expert);
		Assert.Equal(50, Stock);
		for (int col = 0; col < 10; col++)
		{
			// GetComponentsInChildren also returns the base's own component, which Skip(1) drops.
			// The first four columns hold 6 cards and the rest hold 5, so 54 cards are dealt and
			// 50 stay in the stock.
			var pile = CreateCardsSpider.BasesArray[col + 8].GetComponentsInChildren<ControlCardSpider>().Skip(1).ToArray();
			Assert.Equal(col < 4 ? 6 : 5, pile.Length);
			Assert.All(pile.SkipLast(1), c => Assert.True(c.flipable && c.playing));
			Assert.True(pile.Last().thelast && !pile.Last().flipable && (pile.Last().transform.rotation * Vector3.forward).y > 0);
		}
		Assert.All(Cards.Where(c => !Script(c).playing), c => Assert.False(Up(c)));
		Assert.Equal(suits, Cards.Select(c => c.suite).Distinct().Count());
		Assert.All(Cards.GroupBy(c => (c.number, c.suite)), g => Assert.Equal(8 / suits, g.Count()));
		// Each foundation's suit follows the same f % suits + 1 rule that Save uses.
		for (int f = 0; f < 8; f++) Assert.Equal(f % suits + 1, CreateCardsSpider.BasesArray[f].GetComponent<ControlCardSpider>().mysuite);
	}

	[Fact]
	public void CardGoesOnACardOneRankHigherAndTheUncoveredCardFlips()
	{
		Launch();
		var (card, target) = LegalMove();
		Transform under = card.trans.parent;
		Harness.Do("drag " + Id(card) + " " + Id(target));
		Assert.Same(target.trans, card.trans.parent);
		// The move alone does not turn the uncovered card. A click turns it face up, after which
		// it is no longer flipable.
		Harness.Do("click " + Harness.Id(under));
		Assert.True((under.rotation * Vector3.forward).y > 0);
		Assert.False(under.GetComponent<ControlCardSpider>().flipable);
	}

	[Fact]
	public void SameSuitRunGoesOnACardOneRankHigher()
	{
		// The 5 to Ace run in column 9 goes under the 6 of column 8. The King at the bottom of
		// column 8 then carries 13 bodies, and base 9 is left with only its own.
		Launch(Save(1, 6, Run(13, 6, 1), Run(5, 1, 1), Run(13, 1, 1)));
		Harness.Do("drag " + Id(Find(5)) + " " + Id(Find(6)));
		Assert.Equal(13, Find(13).card.GetComponentsInChildren(typeof(Rigidbody)).Length);
		Assert.Equal(1, Bodies(9));
	}

	[Fact]
	public void RunGoesToAnEmptyColumn()
	{
		Launch(Save(1, 6, Run(13, 6, 1), Run(5, 1, 1), Run(13, 1, 1)));
		// An empty base accepts the whole 5 to Ace run, so base 12 counts 5 cards plus itself.
		Harness.Do("drag " + Id(Find(5)) + " " + Base(12));
		Assert.Same(CreateCardsSpider.BasesArray[12].transform, Find(5).trans.parent);
		Assert.Equal(6, Bodies(12));
	}

	[Fact]
	public void StockDealsOneFaceUpCardOnEachColumn()
	{
		Launch();
		// The deepest Transform under each column is its top card, taken before the deal. The wait
		// lets the deal animation end before each top is checked for a new face-up, playing child.
		var tops = Enumerable.Range(8, 10).Select(b => CreateCardsSpider.BasesArray[b].GetComponentsInChildren<Transform>().Last()).ToArray();
		Harness.Do("click " + Id(StockTop), "wait 6");
		Assert.Equal(40, Stock);
		for (int col = 0; col < 10; col++)
		{
			Transform dealt = tops[col].GetChild(0);
			Assert.True((dealt.rotation * Vector3.forward).y > 0 && dealt.GetComponent<ControlCardSpider>().playing);
		}
	}

	[Fact]
	public void FullRunGoesToItsFoundation()
	{
		Launch(Save(1, 6, Run(13, 1, 1), Run(13, 1, 1)));
		CardClass king = Find(13);
		// The whole 13-card run goes to foundation 6 and stops playing. The second run is still on
		// the table, so the game is not finished.
		Harness.Do("drag " + Id(king) + " " + Base(6));
		Assert.Equal(14, Bodies(6));
		Assert.All(king.card.GetComponentsInChildren<ControlCardSpider>(), c => Assert.False(c.playing));
		Assert.False(CreateCardsSpider.finished);
	}

	[Fact]
	public void UndoTakesBackADealThenAMove()
	{
		Launch();
		var (card, target) = LegalMove();
		Transform from = card.trans.parent;
		// The first undo takes back only the deal, which puts 50 cards back in the stock, all face
		// down. Ctrl+Z then takes back the move, which leaves MovesArray empty.
		Harness.Do("drag " + Id(card) + " " + Id(target), "click " + Id(StockTop), "wait 6", "key u");
		Assert.Equal(50, Stock);
		Assert.All(Cards.Where(c => !Script(c).playing), c => Assert.False(Up(c)));
		// Control let go before Z.
		Harness.Do("key z+left_ctrl");
		Assert.Same(from, card.trans.parent);
		Assert.Equal(0, CreateCardsSpider.MovesArray.length);
	}

	[Fact]
	public void AutoPlaySendsACompletedRunHomeAndWins()
	{
		// Seven full foundations hold 91 cards, plus 12 cards from King to 2 and a lone Ace, which
		// makes 104. Placing the Ace completes the run, which autoplay sends to a foundation near
		// base8 within three seconds.
		Launch(Save(1, 7, Run(13, 2, 1), "1/1"), autoplay: true);
		CardClass king = Find(13);
		Harness.Do("drag " + Id(Find(1)) + " " + Id(Find(2)), "wait 3");
		Assert.True(CreateCardsSpider.finished);
		Assert.True((king.trans.position - CreateCardsSpider.base8.transform.position).magnitude < 0.5f);
	}

	[Fact]
	public void QuitAndStartAgainGivesTheSameTableAlsoFromSettingsAfterAnOptionChange()
	{
		Launch(seed: 5);
		var (card, target) = LegalMove();
		Harness.Do("drag " + Id(card) + " " + Id(target), "click " + Id(StockTop), "wait 6");
		var before = Table();
		// Control 17 is also the control used later in this class to turn on Two Suits. Here,
		// quitting from Settings must still save the game in progress, and Relaunch(9) with a
		// different seed must restore that same table.
		Harness.Do("scene Settings", "gui 17", "quit");
		Harness.Relaunch(9);
		var after = Table();
		Assert.Equal(before.Select(t => t.Item1), after.Select(t => t.Item1));
		Assert.All(before.Zip(after), p => Assert.True((p.First.Item2 - p.Second.Item2).magnitude < 0.05f));
	}

	/// <summary>Each card in CardsArray order: number, suit, face, parent, and its place; then the stock.</summary>
	static (string, Vector3)[] Table() => Cards.Select(c => (c.number + "/" + c.suite + " " + Up(c) + " on "
		+ CreateCardsSpider.CardsArray.FindIndex(p => p.trans == c.trans.parent) + CreateCardsSpider.BasesArray.FindIndex(b => b.transform == c.trans.parent),
		c.trans.position)).Append((string.Join(",", Enumerable.Range(0, Stock).Select(i => (CardClass)CreateCardsSpider.DeckArray[i]).Select(c => CreateCardsSpider.CardsArray.IndexOf(c))), Vector3.zero)).ToArray();

	[Fact]
	public void RestoredNearFinishedGameIsWonAndSavesNothing()
	{
		// With four suits, foundations 0 to 6 hold suits 1, 2, 3, 4, 1, 2, 3, and foundation 7
		// takes suit 4, which is the run on the table.
		Launch(Save(4, 7, Run(13, 1, 4)));
		Harness.Do("drag " + Id(Find(13, 4)) + " " + Base(7), "wait 1");
		Assert.True(CreateCardsSpider.finished);
		Assert.True(GUISettingss.startNewGame);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
		Harness.Do("scene Settings", "scene Game");
		// Winning clears the save, so the next Game load deals afresh: 50 cards in the stock, each
		// card kinematic and each with a colour above 0.
		Assert.False(CreateCardsSpider.finished);
		Assert.Equal(50, Stock);
		Assert.All(Cards, c => Assert.True(c.card.GetComponent<Rigidbody>().isKinematic && Script(c).mycolor > 0));
	}

	[Fact]
	public void LockedGameGoesToAboutOnTheTwentiethMove()
	{
		Launch(Save(1, 7, Run(13, 2, 1), "1/1"));
		for (int move = 1; move <= 20; move++)
		{
			Assert.Equal("Game", Engine.LevelName);
			// The Ace moves back and forth between the empty bases 10 and 9. It never completes
			// the run, because autoplay is off and it is never placed on the 2. The level must
			// stay Game until the twentieth move.
			Harness.Do("drag " + Id(Find(1)) + " " + Base(move % 2 == 1 ? 10 : 9), "wait 1");
		}
		Assert.Equal("About", Engine.LevelName);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame"));
	}

	[Fact]
	public void IllegalDropGoesBackAndIsNotUndoable()
	{
		Launch();
		// The target is any other top card that is not exactly one rank higher than the dragged
		// card.
		CardClass card = Tops[0], target = Tops.First(t => t.number != card.number + 1 && t != card);
		Transform from = card.trans.parent;
		Vector3 at = card.trans.position;
		Harness.Do("drag " + Id(card) + " " + Id(target));
		Assert.Same(from, card.trans.parent);
		// The card must return to its parent and end within 1.1 units of where it started, and no
		// move is recorded.
		Assert.True((card.trans.position - at).magnitude < 1.1f);
		Assert.Equal(0, CreateCardsSpider.MovesArray.length);
	}

	[Fact]
	public void MixedSuitRunCannotBeMoved()
	{
		// The 7 of suit 1 carries a 6 of suit 2, so the pair is no run and stays on base 8, even
		// though an 8 of suit 1 is open.
		Launch(Save(2, 7, "7/1 6/2", Run(13, 8, 1), Run(5, 1, 2)));
		Harness.Do("drag " + Id(Find(7)) + " " + Id(Find(8)));
		Assert.Same(CreateCardsSpider.BasesArray[8].transform, Find(7).trans.parent);
	}

	[Fact]
	public void FoundationRefusesARunOfAnotherSuit()
	{
		// With four suits and six full foundations, foundation 7 takes suit 4. A King of suit 1 is
		// refused there and stays on base 17.
		Launch(Save(4, 6, "", "", "", "", "", "", "", "", Run(13, 1, 4), Run(13, 1, 1)));
		Harness.Do("drag " + Id(Find(13, 1)) + " " + Base(7));
		Assert.Equal(1, Bodies(7));
		Assert.Same(CreateCardsSpider.BasesArray[17].transform, Find(13, 1).trans.parent);
	}

	[Fact]
	public void ComingBackKeepsTheTableInTheNewCardSetUntilAnOptionChanges()
	{
		Launch();
		var before = Table();
		// Control 1 changes the card set and leaves the table unchanged. The material index is
		// (suit - 1) * 13 + number - 1, so the 5 of suit 1 uses "set2 face 4".
		Harness.Do("scene Settings", "gui 1", "scene Game");
		Assert.Equal(before, Table());
		CardClass card = Cards[0];
		Assert.Equal("set2 face " + ((card.suite - 1) * 13 + card.number - 1), card.card.GetComponent<Renderer>().sharedMaterials[0].name);
		// Changing an option makes the next Game load deal a new two-suit game.
		Harness.Do("scene Settings", "gui 17", "scene Game");
		Assert.Equal(2, Cards.Select(c => c.suite).Distinct().Count());
		Assert.Equal(50, Stock);
	}
}
