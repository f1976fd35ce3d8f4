/*
 * Plays Freecell through Harness commands and checks the parents and flags of CreateCardsFreecell
 * cards. Cards are named by an int code, which Card turns into a CardsArray index. Save builds a
 * full restore string from lists of column and cell codes and puts every unlisted card on its
 * foundation, so a test can start from any chosen position. BasesArray holds the foundations at 0
 * to 3, the free cells at 4 to 7 and the columns at 8 to 15, and Layout maps every card's parent
 * for comparing tables across a quit or a scene change.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Freecell through the real scenes and frame loop. Cards are written n*10+s (131 is the king of suit 1).</summary>
public class FreecellTests
{
	// A middle game: A-5 of every suit on the foundations, the rest in eight columns (bottom first), free cells empty.
	static readonly int[][] Middle = {
		new[] { 131, 122, 111, 101 }, new[] { 132, 121, 92, 81 }, new[] { 133, 124, 113, 61 }, new[] { 134, 123, 114, 62 },
		new[] { 112, 103, 71, 63 }, new[] { 102, 104, 91, 72 }, new[] { 93, 94, 83, 73 }, new[] { 82, 84, 74, 64 } };

	/// <summary>
	/// The index is (suit − 1) × 13 + rank − 1, so 131, the King of suit 1, is 12, and 62 is 18.
	/// </summary>
	static GameObject Card(int c) => CreateCardsFreecell.CardsArray[(c % 10 - 1) * 13 + c / 10 - 1].card;
	static GameObject Base(int i) => CreateCardsFreecell.BasesArray[i];
	static ControlCardFreecell Script(int c) => Card(c).GetComponent<ControlCardFreecell>();
	static Transform Parent(int c) => Card(c).transform.parent;
	static void Drag(int c, GameObject to) => Harness.Do("drag " + Harness.Id(Card(c)) + " " + Harness.Id(to));

	/// <summary>The first card, in suit and rank order, that lies on top of its column.</summary>
	static int Top() => CreateCardsFreecell.CardsArray.Where(c => c.card.transform.childCount == 0).Select(c => c.number * 10 + c.suite).First();

	/// <summary>
	/// Prints at most two decimals with a '.' point, so 19.0 prints as 19 and 12.75 stays 12.75.
	/// </summary>
	static string F(double v) => v.ToString("0.##", CultureInfo.InvariantCulture);

	/// <summary>A save as SaveGame writes it: the cards of the columns and cells as given, every other card on its foundation.</summary>
	static string Save(int[] cells, int[][] columns, int lifted = 0)
	{
		var rec = new string[52];
		// Colour is 2 − suit % 2. x follows the place as 20.45 + (place − 3.5) × 2.2, so place 0
		// is 12.75 and place 7 is 28.15. The lifted card gets layer 10 and y 1, and every other
		// card gets layer 9.
		string Rec(int c, bool last, bool onbase, bool help, int place, double y, double z, string parent) =>
			c / 10 + "," + c % 10 + "," + (2 - c % 10 % 2) + "," + (last ? "T" : "F") + "," + (onbase ? "T" : "F") + "," + (help ? "T" : "F") + ","
			+ (c == lifted ? 10 : 9) + "," + F(20.45 + (place - 3.5) * 2.2) + "," + F(c == lifted ? 1 : y) + "," + F(z) + ",270,180,0," + parent;
		int Index(int c) => (c % 10 - 1) * 13 + c / 10 - 1;
		// Column cards stack upward with y = 0.05 × (i + 1) and z = 15.5 − i. The bottom card lies
		// on base 8 + col and each other card on the record of the card below it; only the top
		// card is marked last.
		for (int col = 0; col < columns.Length; col++)
			for (int i = 0; i < columns[col].Length; i++)
				rec[Index(columns[col][i])] = Rec(columns[col][i], i == columns[col].Length - 1, false, false, col,
					0.05 * (i + 1), 15.5 - i, i == 0 ? "B" + (8 + col) : "C" + Index(columns[col][i - 1]));
		// Cells take places 0 to 3 on bases 4 to 7 at z 19 and are marked helper.
		for (int i = 0; i < cells.Length; i++) rec[Index(cells[i])] = Rec(cells[i], true, false, true, i, 0.05, 19, "B" + (4 + i));
		// Each unlisted card goes on its suit's foundation at place 4 + suit − 1, with y = 0.005 ×
		// rank rounded to two places. The Ace lies on base suit − 1 and each other card on the
		// card one rank lower, so the listed cards should be the upper ranks of each suit.
		for (int k = 0; k < 52; k++)
			if (rec[k] == null) rec[k] = Rec((k % 13 + 1) * 10 + k / 13 + 1, true, true, false, 4 + k / 13, System.Math.Round(0.005 * (k % 13 + 1), 2), 19, k % 13 == 0 ? "B" + k / 13 : "C" + (k - 1));
		return string.Join("|", rec) + "|Freecell";
	}

	static void Restore(string save, bool autoplay = false) =>
		Harness.Launch(1, save, prefs: () => PlayerPrefs.SetInt("AutoPlay", autoplay ? 1 : 0));

	/// <summary>Where every card lies: its parent, a base index or the card below.</summary>
	static string Layout() => string.Join(" ", CreateCardsFreecell.CardsArray.Select(c =>
	{
		Transform p = c.card.transform.parent;
		// Gives −1 when the parent is a card or another object rather than a base.
		int b = CreateCardsFreecell.BasesArray.IndexOf(p.gameObject);
		var s = p.GetComponent<ControlCardFreecell>();
		return c.number + "/" + c.suite + ">" + (b >= 0 ? "B" + b : s != null ? s.mynumber + "/" + s.mysuite : "N");
	}));

	[Fact]
	public void ANewDealLaysAll52CardsFaceUpInEightColumns()
	{
		Harness.Launch(1);
		var lengths = Enumerable.Range(8, 8).Select(b =>
		{
			int n = 0;
			for (Transform t = Base(b).transform; t.childCount > 0; t = t.GetChild(0)) n++;
			return n;
		});
		// 4 × 7 + 4 × 6 = 52, so every card is dealt into a column.
		Assert.Equal(new[] { 7, 7, 7, 7, 6, 6, 6, 6 }, lengths);
		Assert.Equal(52, CreateCardsFreecell.CardsArray.Select(c => c.number * 10 + c.suite).Distinct().Count());
		Assert.All(CreateCardsFreecell.CardsArray, c => Assert.True((c.card.transform.rotation * Vector3.forward).y > 0));
		Assert.All(Enumerable.Range(0, 8), b => Assert.Equal(0, Base(b).transform.childCount));
		// thelast marks exactly the cards that have nothing on them.
		Assert.All(CreateCardsFreecell.CardsArray, c => Assert.Equal(c.card.transform.childCount == 0, c.card.GetComponent<ControlCardFreecell>().thelast));
	}

	[Fact]
	public void ACardGoesToAFreeCellAndBackToAColumn()
	{
		Restore(Save(new int[0], Middle));
		Drag(72, Base(7));
		Assert.Equal(Base(7).transform, Parent(72));
		Assert.True(Script(72).helper);
		// The 7 of suit 2 goes onto the 8 of suit 1: one rank higher, and colour 2 against colour
		// 1.
		Drag(72, Card(81));
		Assert.Equal(Card(81).transform, Parent(72));
		Assert.False(Script(72).helper);
	}

	[Fact]
	public void ARunMovesOntoTheOtherColourOneRankHigher()
	{
		Restore(Save(new int[0], Middle));
		// The 9 of suit 2 carries the 8 of suit 1, and both move onto the 10 of suit 1, leaving
		// the Queen of suit 1 uncovered.
		Drag(92, Card(101));
		Assert.Equal(Card(101).transform, Parent(92));
		Assert.Equal(Card(92).transform, Parent(81));
		Assert.Equal(0, Card(121).transform.childCount);
	}

	[Fact]
	public void ACardGoesToItsFoundationByDragAndByDoubleClick()
	{
		Restore(Save(new int[0], Middle));
		Drag(61, Base(0));
		Assert.Equal(Card(51).transform, Parent(61));
		Harness.Do("dclick " + Harness.Id(Card(62)));
		Assert.Equal(Card(52).transform, Parent(62));
		Assert.True(Script(62).thebase);
	}

	[Fact]
	public void AnInvalidDropGoesBack()
	{
		Restore(Save(new int[0], Middle));
		Vector3 was = Card(61).transform.position;
		// A 6 onto a 6 is refused, so 61 returns onto the Jack of suit 3, within 0.01 of where it
		// was.
		Drag(61, Card(62));
		Assert.Equal(Card(113).transform, Parent(61));
		Assert.True((Card(61).transform.position - was).magnitude < 0.01f);
	}

	[Fact]
	public void UTakesTheMoveBack()
	{
		Restore(Save(new int[0], Middle));
		Drag(61, Base(0));
		Harness.Do("key u");
		Assert.Equal(Card(113).transform, Parent(61));
		Assert.Equal(0, Card(51).transform.childCount);
	}

	[Fact]
	public void AutoPlaySendsTheNextCardsUpAfterAMove()
	{
		// Suit 1 from the 5 up is out; the 7 lies under the 8, so Auto Play stops after the 6.
		Restore(Save(new int[0], new[] { new[] { 131, 51 }, new[] { 61 }, new[] { 71, 81 }, new[] { 91 }, new[] { 101 }, new[] { 111 }, new[] { 121 } }), true);
		// Ace to 4 of suit 1 are already on the foundation in this save.
		Drag(51, Base(0));
		Harness.Do("wait 2");
		Assert.Equal(Card(51).transform, Parent(61));
		Assert.Equal(Card(71).transform, Parent(81));
	}

	[Fact]
	public void AfterQuittingTheNextStartShowsTheSameTable()
	{
		Harness.Launch(1, seed: 5);
		int top = Top();
		// Base 5 is a free cell, and the relaunch with another seed must restore the card there
		// from the save.
		Drag(top, Base(5));
		string before = Layout();
		Harness.Do("quit");
		Harness.Relaunch(9);
		Assert.Equal(before, Layout());
		Assert.Equal(Base(5).transform, Parent(top));
		Assert.True(Script(top).helper);
	}

	[Fact]
	public void ARestoredNearlyFinishedGameIsWonAndTheNextEntryDealsAnew()
	{
		// Only the four Kings are out, each alone in a column, so a Queen tops every foundation.
		Restore(Save(new int[0], new[] { new[] { 131 }, new[] { 132 }, new[] { 133 }, new[] { 134 } }));
		Drag(131, Card(121));
		Drag(132, Card(122));
		Harness.Do("dclick " + Harness.Id(Card(133)));
		Assert.False(CreateCardsFreecell.finished);
		Drag(134, Card(124));
		Harness.Do("wait 1");
		Assert.True(CreateCardsFreecell.finished);
		// The default "x" tells an emptied save apart from a missing key.
		Assert.Equal("", PlayerPrefs.GetString("SavedGame", "x"));
		Transform manager = Base(0).transform.parent;
		Assert.All(CreateCardsFreecell.CardsArray, c => Assert.Equal(manager, c.card.transform.parent));
		Harness.Do("scene Settings", "scene Game");
		Assert.False(CreateCardsFreecell.finished);
		Assert.All(CreateCardsFreecell.CardsArray, c => Assert.True(c.card.GetComponent<Rigidbody>().isKinematic));
		// Each column base's own Rigidbody is also returned by GetComponentsInChildren, hence the
		// − 1. The sum shows that all 52 cards are dealt into the columns again.
		Assert.Equal(52, Enumerable.Range(8, 8).Sum(b => Base(b).GetComponentsInChildren(typeof(Rigidbody)).Length - 1));
	}

	[Fact]
	public void LockedTheTwentiethMoveGoesToAbout()
	{
		Harness.Launch(1);
		int top = Top();
		for (int i = 0; i < 19; i++) Drag(top, Base(4 + i % 2));
		Harness.Do("wait 1");
		Assert.Equal("Game", Application.loadedLevelName);
		Drag(top, Base(5));
		Harness.Do("wait 1");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame", "x"));
	}

	[Fact]
	public void BackFromSettingsTheTableIsKeptInTheChosenCardSet()
	{
		Harness.Launch(1);
		int top = Top();
		Drag(top, Base(4));
		string before = Layout();
		Harness.Do("scene Settings", "gui 1", "scene Game");
		Assert.Equal(before, Layout());
		Assert.StartsWith("set2 face", Card(top).GetComponent<Renderer>().materials[0].name);
		Assert.Equal("set2 foundation", Base(0).GetComponent<Renderer>().materials[0].name);
	}

	[Fact]
	public void WithEveryFreeCellFullOnlySingleCardsMoveToColumns()
	{
		// Every free cell is full, so moves are limited to single cards.
		Restore(Save(new[] { 63, 73, 74, 64 }, new[] {
			new[] { 131, 122, 111, 101 }, new[] { 132, 121, 92, 81 }, new[] { 133, 124, 113, 61 }, new[] { 134, 123, 114, 62 },
			new[] { 112, 103, 71 }, new[] { 102, 104, 91, 72 }, new[] { 93, 94, 83 }, new[] { 82, 84 } }));
		// Cell 7 is taken, so 72 stays on the 9 of suit 1.
		Drag(72, Base(7));
		Assert.Equal(Card(91).transform, Parent(72));
		// The two-card run is refused and stays on the Queen of suit 1.
		Drag(92, Card(101));
		Assert.Equal(Card(121).transform, Parent(92));
		// A single 7 of suit 1 onto the 8 of suit 4 is accepted.
		Drag(71, Card(84));
		Assert.Equal(Card(84).transform, Parent(71));
	}

	[Fact]
	public void ACardSavedWhileLiftedIsRestoredOntoItsPile()
	{
		Restore(Save(new int[0], Middle, lifted: 101));
		// The card is restored on layer 9 and placed 0.05 above the Jack of suit 1 it lies on.
		Assert.Equal(9, Card(101).layer);
		Assert.Equal(Card(111).transform.position.y + 0.05f, Card(101).transform.position.y, 3);
		Drag(92, Card(101));
		Assert.Equal(Card(101).transform, Parent(92));
	}
}
