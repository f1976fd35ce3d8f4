/*
 * Drives Canfield through the Harness and checks the resulting table. Each test launches either
 * from a random seed or from a save string built by Save. It then sends drags, clicks, double
 * clicks, keys and waits through Harness.Do, and checks parents, flags and the static arrays of
 * CreateCardsCanfield. Cards are named by a code from rank and suit, so Card, Script and Save
 * agree on which record is which. Save puts foundations on bases 0–3, the tableau on 4–7, and the
 * tests click base 8 as the stock. CurrentSave and Covered read the live table back, for
 * comparison after a restart or a scene change.
 */
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Canfield played through the real scenes and frame loop (GUISettingss.selectionLevel 4).</summary>
public class CanfieldTests
{
	// A card by rank and suit: both the deal and a restore of Save keep CardsArray in this order.
	static int C(int n, int s) => (s - 1) * 13 + n - 1;
	/// <summary>
	/// Through C, the king of suit 2 is code (2-1)*13+13-1 = 25, so Card(13, 2) is CardsArray[25].
	/// </summary>
	static GameObject Card(int n, int s) => CreateCardsCanfield.CardsArray[C(n, s)].card;
	static ControlCardCanfield Script(int n, int s) => Card(n, s).GetComponent<ControlCardCanfield>();
	static GameObject Base(int j) => CreateCardsCanfield.BasesArray[j];
	static string Id(GameObject g) => Harness.Id(g);
	static string F(float f) => f.ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// A saved game in SaveGame's format: foundations by suit, tableau piles and the reserve bottom
	/// first, up to three shown waste cards; every other card goes to the stock in code order.
	/// </summary>
	static string Save(int first, int[][] found, int[][] piles, int[] reserve, int[] waste = null)
	{
		// One record per card code; any slot still null after foundations, piles, reserve and
		// waste becomes stock below.
		var rec = new string[52];
		waste = waste ?? new int[0];
		// Fields in order: rank, suit, a colour of 2-(suit%2) (suits 1 and 3 give 1, suits 2 and 4
		// give 2), top flag, an always-F flag, then base, play, helper and reserve flags, layer,
		// x, y, z, a face-up or face-down angle and the parent. The parent is B plus a base index,
		// C plus the code of the card below, or N.
		void Put(int c, bool last, bool bas, bool play, bool help, bool resv, int layer, float x, float y, float z, bool up, string parent) =>
			rec[c] = string.Join(",", c % 13 + 1, c / 13 + 1, 2 - (c / 13 + 1) % 2, last ? "T" : "F", "F", bas ? "T" : "F", play ? "T" : "F",
				help ? "T" : "F", resv ? "T" : "F", layer, F(x), F(y), F(z), up ? "270,180,0" : "90,0,0", parent);
		// Foundation s sits on base s at x 20.45+2.2s, each card 0.02 higher in y; only the last
		// listed card is marked last.
		for (int s = 0; s < found.Length; s++)
			for (int k = 0; k < found[s].Length; k++)
				Put(found[s][k], k == found[s].Length - 1, true, true, false, false, 9, 20.45f + 2.2f * s, 0.02f * (k + 1), 19, true, k == 0 ? "B" + s : "C" + found[s][k - 1]);
		// Tableau piles use bases 4–7 at the same x formula, with z falling by one per card, so a
		// pile of three sits at z 15, 14 and 13.
		for (int t = 0; t < piles.Length; t++)
			for (int k = 0; k < piles[t].Length; k++)
				Put(piles[t][k], k == piles[t].Length - 1, false, true, false, false, 9, 20.45f + 2.2f * t, 0.02f * (k + 1), 15 - k, true, k == 0 ? "B" + (4 + t) : "C" + piles[t][k - 1]);
		// The reserve is written bottom card first, parented to N, and flagged as both helper and
		// reserve.
		for (int k = 0; k < reserve.Length; k++)
			Put(reserve[k], k == reserve.Length - 1, false, true, true, true, 9, 13.85f, 0.02f * (k + 1), 15, true, k == 0 ? "N" : "C" + reserve[k - 1]);
		// Waste cards fan right by 1.1 in x on layer 11; only three slots are written below for
		// them.
		for (int k = 0; k < waste.Length; k++)
			Put(waste[k], k == waste.Length - 1, false, true, true, false, 11, 16.05f + 1.1f * k, 0.2f + 0.05f * k, 19, true, k == 0 ? "N" : "C" + waste[k - 1]);
		// Stock takes every unused code in ascending order, so the highest code gets the greatest
		// y; with only ranks 10–13 of suit 4 left, the king of suit 4 is the top card the tests
		// click.
		var stock = Enumerable.Range(0, 52).Where(c => rec[c] == null).ToList();
		for (int i = 0; i < stock.Count; i++)
			Put(stock[i], false, false, false, false, false, 11, 13.85f, 0.025f * (i + 1), 19, false, "N");
		// Waste codes fill three slots padded with -1, so a single waste card 48 gives 48|-1|-1.
		string slots = string.Join("|", Enumerable.Range(0, 3).Select(k => k < waste.Length ? waste[k] : -1));
		// Layout: 52 records, the first foundation rank, the three slots, each stock code followed
		// by |, then Canfield, the ending the quit test also checks on the real save.
		return string.Join("|", rec) + "|" + first + "|" + slots + "|" + string.Concat(stock.Select(c => c + "|")) + "Canfield";
	}

	/// <summary>
	/// Codes of ranks from..to in one suit; Run(1, 1, 13) is 0 through 12, a full foundation.
	/// </summary>
	static int[] Run(int s, int from, int to) => Enumerable.Range(from, to - from + 1).Select(n => C(n, s)).ToArray();
	static int[] Cards(params (int n, int s)[] cards) => cards.Select(c => C(c.n, c.s)).ToArray();
	/// <summary>
	/// CardsArray positions of the cards in HelperArray, joined with commas, so two tables can be
	/// compared card for card.
	/// </summary>
	static string Covered() => string.Join(",", Enumerable.Range(0, CreateCardsCanfield.HelperArray.length)
		.Select(i => CreateCardsCanfield.CardsArray.IndexOf((CardClass)CreateCardsCanfield.HelperArray[i])));
	/// <summary>
	/// Makes the live game write its save and reads it back from GUISettingss.savedGame, in the
	/// same format as Save.
	/// </summary>
	static string CurrentSave()
	{
		GameObject.Find("Canfield(Clone)").GetComponent<CreateCardsCanfield>().SaveGame();
		return GUISettingss.savedGame;
	}

	[Fact]
	public void NewDealLaysOutReserveTableauFoundationAndStock()
	{
		Harness.Launch(4, seed: 7);
		// Exactly one card sits directly on its own suit's foundation base (suite 1 on base 0),
		// and its rank must equal firstnumber.
		var founder = CreateCardsCanfield.CardsArray.Single(c => c.card.transform.parent && c.card.transform.parent.gameObject == Base(c.suite - 1));
		Assert.Equal(CreateCardsCanfield.firstnumber, founder.number);
		Assert.Equal(CreateCardsCanfield.firstnumber - 1, Base(0).GetComponent<ControlCardCanfield>().mynumber);
		// 52 cards less 13 reserve, 4 tableau and 1 foundation card leave 34 in the stock.
		Assert.Equal(34, CreateCardsCanfield.DeckArray.length);
		var reserve = Harness.Scripts<ControlCardCanfield>().Where(c => c.reserve).ToList();
		Assert.Equal(13, reserve.Count);
		Assert.Single(reserve, c => c.thelast && c.transform.childCount == 0);
		Assert.Equal(12, reserve.Count(c => c.transform.parent.GetComponent<ControlCardCanfield>() != null));
		for (int t = 4; t < 8; t++) Assert.Equal(1, Base(t).transform.childCount);
		Assert.Contains("down at (13.85", Harness.Screen());
	}

	[Fact]
	public void RunMovesOntoOtherColourOneHigherWrappingKingOnAce()
	{
		// First rank 5; base 4 holds the ace of suit 1, base 5 the king of suit 2 under the queen
		// of suit 1.
		Harness.Launch(4, Save(5, new int[0][], new[] { Cards((1, 1)), Cards((13, 2), (12, 1)) }, new int[0]));
		// Colour 2 onto colour 1, king onto ace: king and queen move together, leaving base 5
		// empty.
		Harness.Do($"drag {Id(Card(13, 2))} {Id(Card(1, 1))}");
		Assert.Equal(Card(1, 1).transform, Card(13, 2).transform.parent);
		Assert.Equal(Card(13, 2).transform, Card(12, 1).transform.parent);
		Assert.Equal(0, Base(5).transform.childCount);
	}

	[Fact]
	public void ReserveTopGoesToTableauAndFoundationAndRefillsAnEmptyPile()
	{
		// Reserve from the bottom: king of suit 3, six of suit 1, eight of suit 1 on top; the suit
		// 1 and suit 2 foundations already hold their 5.
		Harness.Launch(4, Save(5, new[] { Cards((5, 1)), Cards((5, 2)) }, new[] { Cards((9, 2)), Cards((6, 2)), Cards((10, 3)), Cards((10, 4)) }, Cards((13, 3), (6, 1), (8, 1))));
		Harness.Do($"drag {Id(Card(8, 1))} {Id(Card(9, 2))}", $"drag {Id(Card(6, 1))} {Id(Card(5, 1))}");
		Assert.Equal(Card(9, 2).transform, Card(8, 1).transform.parent);
		Assert.Equal(Card(5, 1).transform, Card(6, 1).transform.parent);
		Assert.False(Script(8, 1).reserve);
		// Moving the only card off base 5 empties that pile, so the reserve's new top, the king of
		// suit 3, should refill it.
		Harness.Do($"drag {Id(Card(6, 2))} {Id(Card(5, 2))}");
		Assert.Equal(Card(5, 2).transform, Card(6, 2).transform.parent);
		Assert.Equal(Base(5).transform, Card(13, 3).transform.parent);
		Assert.False(Script(13, 3).reserve);
	}

	[Fact]
	public void StockDealsThreeThenRecyclesInTheSameOrder()
	{
		var found = new[] { Run(1, 1, 13), Run(2, 1, 13), Run(3, 1, 13), Run(4, 1, 9) };
		Harness.Launch(4, Save(1, found, new int[0][], new int[0]));
		Harness.Do($"click {Id(Card(13, 4))}");
		Assert.Equal(new[] { 13, 12, 11 }, new[] { CreateCardsCanfield.card1, CreateCardsCanfield.card2, CreateCardsCanfield.card3 }.Select(c => c.number));
		Assert.True(Script(11, 4).thelast);
		Harness.Do($"click {Id(Card(10, 4))}");
		Assert.Equal(10, CreateCardsCanfield.card1.number);
		Assert.Equal(0, CreateCardsCanfield.DeckArray.length);
		// With the stock empty, clicking base 8 gathers the waste back in the order 10, 11, 12, 13
		// and empties the waste slots.
		Harness.Do($"click {Id(Base(8))}");
		Assert.Null(CreateCardsCanfield.card1);
		Assert.Equal(new[] { 10, 11, 12, 13 }, Enumerable.Range(0, 4).Select(i => ((CardClass)CreateCardsCanfield.DeckArray[i]).number));
		Assert.Contains("13 of 4 down at (13.85", Harness.Screen());
	}

	[Fact]
	public void AfterADealOfThreeTheCoveredCardsStay()
	{
		var found = new[] { Run(1, 1, 12), Run(2, 1, 13), Run(3, 1, 13), Run(4, 1, 9) };
		Harness.Launch(4, Save(1, found, new[] { Cards((13, 1)) }, new int[0]));
		// The deal leaves the 11 of suit 4 over the 12; dragging the covered 12 onto the king of
		// suit 1 must change nothing.
		Harness.Do($"click {Id(Card(13, 4))}", $"drag {Id(Card(12, 4))} {Id(Card(13, 1))}");
		Assert.Equal(Card(13, 4).transform, Card(12, 4).transform.parent);
		Assert.Equal(0, Card(13, 1).transform.childCount);
	}

	[Fact]
	public void SingleCardDealsOneCard()
	{
		Harness.Launch(4, seed: 2, prefs: () => PlayerPrefs.SetInt("SingleCard", 1));
		var top = (CardClass)CreateCardsCanfield.DeckArray[33];
		Harness.Do($"click {Id(top.card)}");
		Assert.Same(top, CreateCardsCanfield.card1);
		Assert.Null(CreateCardsCanfield.card2);
		Assert.Equal(33, CreateCardsCanfield.DeckArray.length);
		Assert.True(top.card.GetComponent<ControlCardCanfield>().thelast);
	}

	[Fact]
	public void FoundationBuildsBySuitFromFirstRankWrappingToAce()
	{
		// First rank 12; foundation 1 holds the queen and king of suit 2, and foundation 0 is
		// empty.
		Harness.Launch(4, Save(12, new[] { new int[0], Cards((12, 2), (13, 2)) }, new[] { Cards((11, 1)), Cards((12, 1)), Cards((1, 3)), Cards((1, 2)) }, new int[0]));
		// The ace of suit 3 is the wrong suit for that foundation and stays on base 6; the ace of
		// suit 2 follows the king.
		Harness.Do($"drag {Id(Card(1, 3))} {Id(Card(13, 2))}", $"drag {Id(Card(1, 2))} {Id(Card(13, 2))}");
		Assert.Equal(Base(6).transform, Card(1, 3).transform.parent);
		Assert.Equal(Card(13, 2).transform, Card(1, 2).transform.parent);
		Assert.True(Script(1, 2).thebase);
		// An empty foundation takes only the first rank: the jack is refused and the queen
		// accepted.
		Harness.Do($"drag {Id(Card(11, 1))} {Id(Base(0))}", $"drag {Id(Card(12, 1))} {Id(Base(0))}");
		Assert.Equal(Base(4).transform, Card(11, 1).transform.parent);
		Assert.Equal(Base(0).transform, Card(12, 1).transform.parent);
	}

	[Fact]
	public void DoubleClickSendsACardToItsFoundation()
	{
		Harness.Launch(4, Save(1, new[] { Cards((1, 1)) }, new[] { Cards((2, 1)), Cards((9, 3)) }, new int[0]));
		// The two joins its ace; the nine of suit 3 has no foundation to go to and stays on base
		// 5.
		Harness.Do($"dclick {Id(Card(2, 1))}", $"dclick {Id(Card(9, 3))}");
		Assert.Equal(Card(1, 1).transform, Card(2, 1).transform.parent);
		Assert.Equal(Base(5).transform, Card(9, 3).transform.parent);
	}

	[Fact]
	public void UndoPutsTheMoveBack()
	{
		Harness.Launch(4, Save(5, new int[0][], new[] { Cards((9, 2)), Cards((9, 3)), Cards((9, 4)), Cards((9, 1)) }, Cards((13, 3), (8, 1))));
		Vector3 from = Card(8, 1).transform.position;
		// key u must put the eight back on the reserve king at its old position and empty the move
		// list.
		Harness.Do($"drag {Id(Card(8, 1))} {Id(Card(9, 2))}", "key u");
		Assert.Equal(Card(13, 3).transform, Card(8, 1).transform.parent);
		Assert.Equal(from, Card(8, 1).transform.position);
		Assert.True(Script(8, 1).reserve);
		Assert.Equal(0, CreateCardsCanfield.MovesArray.length);
		// Ctrl+Z with Control let go before Z moves the card back too.
		Harness.Do($"drag {Id(Card(8, 1))} {Id(Card(9, 2))}", "key z+left_ctrl");
		Assert.Equal(Card(13, 3).transform, Card(8, 1).transform.parent);
	}

	[Fact]
	public void AutoPlayWrapsPastTheKing()
	{
		// Base 4 holds the two under the ace, so the ace must go first, wrapping onto the king,
		// and then the two.
		string save = Save(12, new[] { Cards((12, 1), (13, 1)) }, new[] { Cards((2, 1), (1, 1)) }, new int[0]);
		Harness.Launch(4, save, prefs: () => PlayerPrefs.SetInt("AutoPlay", 1));
		Harness.Do($"click {Id(Card(13, 4))}", "wait 5");
		Assert.Equal(Card(13, 1).transform, Card(1, 1).transform.parent);
		Assert.Equal(Card(1, 1).transform, Card(2, 1).transform.parent);
	}

	[Fact]
	public void AnAutoPlayThatEmptiesAPileLeavesNoCardHeld()
	{
		Harness.Launch(4, seed: 20, prefs: () => PlayerPrefs.SetInt("AutoPlay", 1));
		Harness.Do($"click {Id(((CardClass)CreateCardsCanfield.DeckArray[33]).card)}", "wait 6");
		Assert.False(ControlCardCanfield.grabbing);
		Assert.True(Script(4, 4).thebase);
	}

	[Fact]
	public void QuitAndRestartFindsTheSameTable()
	{
		Harness.Launch(4, seed: 11);
		Harness.Do($"click {Id(((CardClass)CreateCardsCanfield.DeckArray[33]).card)}");
		// Each deal of three shortens the stock by three, so the next top is at index 30, then 27.
		Harness.Do($"click {Id(((CardClass)CreateCardsCanfield.DeckArray[30]).card)}", "wait 1");
		Harness.Do($"click {Id(((CardClass)CreateCardsCanfield.DeckArray[27]).card)}", "wait 1");
		string waste = Covered();
		Harness.Do("quit");
		string saved = PlayerPrefs.GetString("SavedGame", "");
		Assert.EndsWith("|Canfield", saved);
		Harness.Relaunch(99);
		// The same records, flags, parents, slots and stock; positions and angles to within rounding.
		string[] a = saved.Split('|', ','), b = CurrentSave().Split('|', ',');
		Assert.Equal(a.Length, b.Length);
		for (int i = 0; i < a.Length; i++)
			if (float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(b[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				Assert.InRange(y, x - 0.05f, x + 0.05f);
			else
				Assert.Equal(a[i], b[i]);
		Assert.Equal(11, CreateCardsCanfield.card3.card.layer);
		// 34 less three deals of three leaves 25.
		Assert.Equal(25, CreateCardsCanfield.DeckArray.length);
		// The covered waste comes back in its order, so the recycled stock deals as it would have.
		Assert.Equal(waste, Covered());
	}

	[Fact]
	public void ARestoredNearlyWonGameIsWonAndTheNextEntryDeals()
	{
		var found = new[] { Run(1, 1, 13), Run(2, 1, 13), Run(3, 1, 13), Run(4, 1, 12) };
		Harness.Launch(4, Save(1, found, new[] { Cards((13, 4)) }, new int[0]));
		Harness.Do($"dclick {Id(Card(13, 4))}", "wait 1");
		Assert.True(CreateCardsCanfield.finished);
		// A won game clears SavedGame to an empty string; the x default would show a missing key
		// instead.
		Assert.Equal("", PlayerPrefs.GetString("SavedGame", "x"));
		Harness.Do("scene Settings", "scene Game");
		Assert.False(CreateCardsCanfield.finished);
		Assert.Equal(34, CreateCardsCanfield.DeckArray.length);
		Assert.True(CreateCardsCanfield.CardsArray.All(c => c.card.GetComponent<Rigidbody>().isKinematic));
	}

	[Fact]
	public void TheTwentiethMoveOfALockedGameGoesToAbout()
	{
		Harness.Launch(4, Save(5, new int[0][], new[] { Cards((13, 1), (12, 2)), Cards((13, 3)) }, new int[0]));
		// The queen of suit 2 starts on the king of suit 1, so even turns move it to the king of
		// suit 3 and odd turns move it back; the level is checked before each drag, so the switch
		// to About must come only after the twentieth.
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal("Game", Engine.LevelName);
			Harness.Do($"drag {Id(Card(12, 2))} {Id(Card(13, i % 2 == 0 ? 3 : 1))}");
		}
		Harness.Do("wait 1");
		Assert.Equal("About", Engine.LevelName);
		Assert.Equal("", PlayerPrefs.GetString("SavedGame", "x"));
	}

	[Fact]
	public void ReturningToTheGameKeepsTheTableInTheChosenSet()
	{
		Harness.Launch(4, seed: 4);
		string before = CurrentSave();
		Harness.Do("scene Settings");
		// The gui command clicks a control by its drawing number, here the one labelled Cards &
		// Table.
		Harness.Do("gui " + Engine.Controls.First(c => c.Text == "Cards & Table").Index, "scene Game");
		Assert.Equal(before, CurrentSave());
		Assert.Equal("set2 face 0", Card(1, 1).GetComponent<Renderer>().sharedMaterials[0].name);
		Assert.Equal("set2 stock", Base(8).GetComponent<Renderer>().sharedMaterials[0].name);
	}

	[Fact]
	public void IllegalDropsGoBack()
	{
		Harness.Launch(4, Save(1, new[] { Cards((1, 1)) }, new[] { Cards((9, 1)), Cards((8, 3)), Cards((2, 2)) }, new int[0]));
		Vector3 from = Card(8, 3).transform.position;
		// Both drops are refused: suits 1 and 3 share colour 1, and the two of suit 2 does not
		// belong on the suit 1 foundation.
		Harness.Do($"drag {Id(Card(8, 3))} {Id(Card(9, 1))}", $"drag {Id(Card(2, 2))} {Id(Card(1, 1))}");
		Assert.Equal(Base(5).transform, Card(8, 3).transform.parent);
		Assert.Equal((from.x, from.z), (Card(8, 3).transform.position.x, Card(8, 3).transform.position.z));
		Assert.Equal(Base(6).transform, Card(2, 2).transform.parent);
		Assert.Equal(0, CreateCardsCanfield.MovesArray.length);
	}
}
