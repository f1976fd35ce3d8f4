/*
 * Keeps one persistent set of 52 card objects and 5 bases for a solitaire layout. It deals them
 * into 12 fanned piles and gathers them back for a redeal. It saves the layout into a PlayerPrefs
 * string, undoes moves from shared stacks, and auto-plays cards onto four bases. It detects a win
 * from child counts and gates play on a server check. Other scripts drive it through public static
 * flags such as saveGame, redeal and checkgame, which Update reads once per frame and resets.
 * Because Awake calls DontDestroyOnLoad, the cards parented to this object outlive scene changes,
 * and Update hides or shows them as the active level changes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public partial class CreateCardsCruel : MonoBehaviour {

	public GameObject CardSample;
	public GameObject BaseSample;
	[NonSerialized]
	public static List<CardClass> CardsArray;
	[NonSerialized]
	public static UnityScript.Lang.Array DeckArray;
	[NonSerialized]
	public static UnityScript.Lang.Array HelperArray;
	[NonSerialized]
	public static List<GameObject> BasesArray;
	[NonSerialized]
	public static bool checkgame;
	[NonSerialized]
	public static int movescounter;
	[NonSerialized]
	public static float spacing = 2.2f;
	[NonSerialized]
	public static float offy = 0.7f;
	public AudioClip intro;
	public AudioClip finish;
	public AudioClip koin;
	[NonSerialized]
	public static bool savepositions;
	[NonSerialized]
	public static bool redeal;
	[NonSerialized]
	public static bool dealing;
	[NonSerialized]
	public static int dealnum;
	[NonSerialized]
	public static UnityScript.Lang.Array MovesArray;
	[NonSerialized]
	public static UnityScript.Lang.Array HelpingArray;
	[NonSerialized]
	public static UnityScript.Lang.Array QuantArray;
	[NonSerialized]
	public static GameObject base1;
	[NonSerialized]
	public static GameObject base2;
	[NonSerialized]
	public static GameObject base3;
	[NonSerialized]
	public static GameObject base4;
	/// <summary>
	/// Level name seen on the previous Update. A change against it triggers the hide/show logic
	/// only once per switch.
	/// </summary>
	private string prevlevel;
	public bool loaded;
	[NonSerialized]
	public static bool finished;
	[NonSerialized]
	public static bool saveGame;
	public AudioClip undosound;
	
	public virtual void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
	
	public virtual void OnApplicationQuit()
	{
		// Skips saving while a deal, drag or animation is in progress, because positions and
		// parents would be mid-change. It also skips when a new game was requested with nothing
		// saved.
		if (!dealing && !ControlCardCruel.grabbing && !GameController.animating && !(GUISettingss.startNewGame && GUISettingss.savedGame == string.Empty))
		{
			SaveGame();
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Builds one record per card, each ended by "|". A record holds 15 comma-separated fields and
	/// then a parent tag: "B&lt;j&gt;" for base j, "C&lt;j&gt;" for CardsArray[j], or "N" for
	/// anything else. After the records come the HelperArray indices, each followed by "|", and
	/// then a closing "Cruel". When the game is finished, it stores an empty string instead.
	/// </summary>
	public virtual void SaveGame()
	{
		
		ControlCardCruel thecard;
		GUISettingss.savedGame = string.Empty;
		if (finished)
		{
			PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
			// The unfinished path below only sets the key. Writing to disk relies on a later
			// PlayerPrefs.Save, as OnApplicationQuit does.
			PlayerPrefs.Save();
		}
		else
		{
			int i;
			for ( i = 0; i < 52; i++)
			{
				thecard = (ControlCardCruel) CardsArray[i].card.GetComponent(typeof(ControlCardCruel));
				
				GUISettingss.savedGame = GUISettingss.savedGame + thecard.mynumber + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + thecard.mysuite + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + thecard.mycolor + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(thecard.thelast) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(thecard.flipable) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(thecard.thebase) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(thecard.playing) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(thecard.helper) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + CardsArray[i].card.layer + ",";
				// Positions and Euler angles are rounded to two decimals to keep the string short.
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.position.x) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.position.y) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.position.z) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.eulerAngles.x) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.eulerAngles.y) + ",";
				GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.eulerAngles.z) + ",";
				string tempstring = "N";
				int j = 0;
				// If a card's parent matched more than one candidate, the later index would win,
				// because the loop does not break.
				for (j = 0; j < 5; j++)
				{
					if (CardsArray[i].card.transform.parent == BasesArray[j].transform)
					{
						tempstring = "B" + j;
					}
				}
				if (tempstring == "N")
				{
					// Searched only when the parent is not a base, so a card sitting on another
					// card gets its index in CardsArray.
					for (j = 0; j < 52; j++)
					{
						if (CardsArray[i].card.transform.parent == CardsArray[j].card.transform)
						{
							tempstring = "C" + j;
						}
					}
				}
				GUISettingss.savedGame = GUISettingss.savedGame + tempstring;
				GUISettingss.savedGame = GUISettingss.savedGame + "|";
			}
			for (i = 0; i < HelperArray.length; i++)
			{
				int j;
				for (j = 0; j < 52; j++)
				{
					// Turns a HelperArray entry back into its CardsArray index by comparing object
					// references. An entry with no match writes nothing.
					if (((CardClass) HelperArray[i]).card == CardsArray[j].card)
					{
						GUISettingss.savedGame = GUISettingss.savedGame + j + "|";
						break;
					}
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + "Cruel";
			PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
		}
	}
	
	/// <summary>
	/// Reverses BoolChar: only the exact string "T" parses as true, and anything else, including an
	/// empty string, is false.
	/// </summary>
	public virtual bool ParseBool(string str)
	{
		return str == "T";
	}
	
	public virtual string BoolChar(bool bol)
	{
		if (bol)
		{
			return "T";
		}
		else
		{
			return "F";
		}
	}
	
	/// <summary>
	/// Rounds to two decimals. For example, 3.14159 becomes 314.159, rounds to 314, and divides
	/// back to 3.14.
	/// </summary>
	public virtual float RoundTwo(float num)
	{
		return Mathf.Round(num * 100) / 100f;
	}
	/// <summary>
	/// Lays out 3 rows × 4 columns of piles, each with up to 4 cards, so at most 48 cards leave the
	/// deck. Physics is made kinematic for the whole deal so stacked cards do not fall, then
	/// restored, and dealing is cleared at the end.
	/// </summary>
	public virtual IEnumerator DealCards()
	{
		GameController.animating = true;
		gameObject.GetComponent<AudioSource>().clip = intro;
		gameObject.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f,1.2f);
		gameObject.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		gameObject.GetComponent<AudioSource>().Play();
		// Lets the intro sound start before any card moves.
		yield return new WaitForSeconds(1);
		int i;
		for ( i = 0; i < 52; i++)
		{
			CardsArray[i].card.GetComponent<Rigidbody>().isKinematic = true;
		}
		Transform tempparent = null;
		int k;
		k = 0;
		while (k < 3)
		{
			i = 0;
			while (i < 4)
			{
				CardClass tempmain;
				// The pile root is read without removing it. The j loop below removes this same
				// card first, so tempmain is the pile's bottom card.
				if (DeckArray.length > 0)
				{
					object tempObject1 = DeckArray[0];
					if (!(tempObject1 is CardClass))
					{
						tempObject1 = RuntimeServices.Coerce(tempObject1, typeof(CardClass));
					}
					tempmain = (CardClass) tempObject1;
				}
				else
				{
					tempmain = null;
				}
				float posx;
				int j;
				for (j = 0; j < 4; j++)
				{
					// This value is overwritten after the loop without being read. Only the
					// assignment after the loop sets the pile's x position.
					posx = 19.8f - 3 * spacing + spacing * i * 2 + j * 0.4f;
					if (DeckArray.length > 0)
					{
						object tempObject2 = DeckArray[0];
						if (!(tempObject2 is CardClass))
						{
							tempObject2 = RuntimeServices.Coerce(tempObject2, typeof(CardClass));
						}
						CardClass tempcard = (CardClass) tempObject2;
						tempcard.number = ((CardClass) DeckArray[0]).number;
						DeckArray.RemoveAt(0);
						Vector3 tempVec;
						tempVec = tempcard.card.transform.position;
						// Each card in a fan sits 0.05 lower and 0.4 further left than the one
						// before. For j = 3 this gives y = 1.35 and x shifted by -1.2.
						tempVec.y = 1.5f - 0.05f * j;
						tempcard.card.transform.position = tempVec;

						Vector3 tempVec2;
						tempVec2 = tempcard.card.transform.position;
						tempVec2.x = tempcard.card.transform.position.x - j * 0.4f;
						tempcard.card.transform.position = tempVec2;
						tempcard.card.SendMessage("MakePlaying", true);
						if (j > 0)
						{
							// Chains each card under the previous one, so moving the root below
							// carries the whole fan with it.
							tempcard.card.transform.parent = tempparent;
						}
						HelperArray.Push(tempcard);
						if (j == 3)
						{
							tempcard.card.SendMessage("MakeLast", true);
						}
						tempcard.card.layer = 9;
						tempparent = tempcard.card.transform;
					}
				}
				// Column x position. For example, i = 1 gives 19.8 - 6.6 + 4.4 = 17.6. The row z
				// position is 15.8, 12.3 or 8.8 for k = 0, 1 or 2.
				posx = 19.8f - 3 * spacing + spacing * i * 2;
				if (tempmain != null)
				{
					tempmain.card.SendMessage("MoveCard", new Vector3(posx, 1.5f, 16.5f - offy - 3.5f * k));
					tempmain.card.SendMessage("FlipCard");
					// Waits for GameController.animating to clear before lowering the pile to y =
					// 0.2, so the two moves do not overlap.
					while (GameController.animating)
					{
						yield return null;

					}
					tempmain.card.SendMessage("MoveCard", new Vector3(posx, 0.2f, 16.5f - offy - 3.5f * k));
				}
				++i;
			}
			++k;
		}
		for (i = 0; i < 52; i++)
		{
			CardsArray[i].card.GetComponent<Rigidbody>().isKinematic = false;
		}
		dealing = false;
	}
	
	public virtual void Update()
	{
		if (saveGame)
		{
			saveGame = false;
			SaveGame();
		}
		// On leaving the Game level, the persistent cards and bases are hidden. The null checks
		// cover objects that may already be destroyed.
		if (prevlevel != Application.loadedLevelName && Application.loadedLevelName != "Game")
		{
			int i;
			for ( i = 0; i < 52; i++)
			{
				if (CardsArray[i].card)
				{
					CardsArray[i].card.SetActive(false);
				}
			}

			for ( i = 0; i < 5; i++)
			{
				if (BasesArray[i])
				{
					BasesArray[i].SetActive(false);
				}
			}
		}
		// On entering the Game level, everything is shown again and Start is rerun to set up the
		// table.
		if (prevlevel != Application.loadedLevelName && Application.loadedLevelName == "Game")
		{
			int i;
			for ( i = 0; i < 52; i++)
			{
				
				CardsArray[i].card.SetActive(true);
			}

			for ( i = 0; i < 5; i++)
			{
				
				BasesArray[i].SetActive(true);
			}
			Start();
		}
		prevlevel = Application.loadedLevelName;
		int basecount1;
		int basecount2;
		int basecount3;
		int basecount4;
		if (checkgame && !finished)
		{
			
			basecount1 = base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
			basecount2 = base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
			basecount3 = base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
			basecount4 = base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
			// Each count includes the base's own Rigidbody. A count above 13 therefore means the
			// base holds at least 13 cards, and all four must reach that for a win.
			if (basecount1 > 13 && basecount2 > 13 && basecount3 > 13 && basecount4 > 13)
			{
				finished = true;
				gameObject.GetComponent<AudioSource>().clip = finish;

				gameObject.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f,1.2f);

				gameObject.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;

				gameObject.GetComponent<AudioSource>().Play();
				GameOver.showGameOver = true;
				GUISettingss.startNewGame = true;
				// Runs while finished is true, so the saved game is replaced with an empty string.
				SaveGame();
				int i;
				for ( i = 0; i < 52; i++)
				{
					
					CardsArray[i].card.transform.DetachChildren();
					
					CardsArray[i].card.GetComponent<Rigidbody>().useGravity = true;
					
					CardsArray[i].card.GetComponent<Rigidbody>().isKinematic = false;
					
					CardsArray[i].card.GetComponent<Rigidbody>().freezeRotation = false;
					
					CardsArray[i].card.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					
					// Releases every card from parents and constraints, then pushes them apart
					// from (25, -8, 25) with force 500, radius 50 and upward modifier 3.
					CardsArray[i].card.GetComponent<Rigidbody>().AddExplosionForce(500, new Vector3(25, -8, 25), 50, 3);
				}
				
				for ( i = 0; i < 52; i++)
				{
					
					// Reparents all cards under this object, which survives scene loads, so they
					// are not lost with any scene object they sat on.
					CardsArray[i].card.transform.parent = transform;
				}
			}
			else
			{
				if (GUISettingss.autoplay)
				{
					AutoPlay();
				}
			}
			checkgame = false;
			// Only checked on frames when checkgame was set. The server check starts exactly at
			// move 20 and only once per charge; without unlock or coins, the player is sent to
			// About.
			if (movescounter > 19)
			{
				
				if (GUIAbout.unlocked || GUIAbout.koins > 0)
				{
					if (!GUIAbout.coincharged && (GUIAbout.koins > 0) && (movescounter == 20))
					{
						StartCoroutine(checkPPPRegister());
					}
				}
				else
				{
					StartCoroutine(GoToAbout());
				}
			}
		}
		bool modifierHeld;
		// Either Command key or either Control key counts, so both Cmd+Z and Ctrl+Z undo.
		modifierHeld = Input.GetKey(KeyCode.LeftCommand);
		if (!modifierHeld)
		{
			modifierHeld = Input.GetKey(KeyCode.RightCommand);
		}
		if (!modifierHeld)
		{
			modifierHeld = Input.GetKey(KeyCode.LeftControl);
		}
		if (!modifierHeld)
		{
			modifierHeld = Input.GetKey(KeyCode.RightControl);
		}
		if (!finished && !dealing && Application.loadedLevelName == "Game" && !ControlCardCruel.grabbing && !GameController.animating)
		{
			// Undo can be triggered by a double tap, the U key, or the modifier plus Z. It is only
			// allowed when nothing is dealing, being dragged or animating.
			if (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && modifierHeld))
			{
				if (MovesArray.length > 0)
				{
					MovesArray.Pop();
					// A move and a redeal each pushed their own copy of the deal order; the undo takes it back.
					{
						// QuantArray holds the size of each saved snapshot. Exactly that many
						// entries are popped from HelpingArray to rebuild HelperArray.
						int tempnum = RuntimeServices.UnboxInt32(QuantArray.Pop());
						HelperArray.Clear();
						int i;
						for ( i = 0; i < tempnum; i++)
						{
							HelperArray.Push(HelpingArray.Pop());
						}
					}
					gameObject.GetComponent<AudioSource>().clip = undosound;
					// The pitch rises with the moves left. With 30 moves left it is 1.3, and with
					// none it is 1.0.
					gameObject.GetComponent<AudioSource>().pitch = 1 + MovesArray.length * 0.01f;
					gameObject.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					gameObject.GetComponent<AudioSource>().Play();
				}
			}
		}
		if (redeal)
		{
			// Sets dealing before the coroutine starts, so undo and the quit-save are blocked for
			// the whole redeal.
			dealing = true;
			StartCoroutine(ReDeal());
			redeal = false;
		}
		if (Input.GetKeyUp("x"))
		{
			Debug.Log(HelperArray.length);
		}
	}
	
	
	public virtual IEnumerator ReDeal()
	{
		// Waits one frame before reading HelperArray and the parents.
		yield return null;
		int i;
		for (i = 0; i < HelperArray.length; i++)
		{
			// Selects pile roots: dealt cards whose parent exists and is not another card clone.
			// Each root and its chain of children is pushed back onto the deck, bottom card first.
			if ((((CardClass) HelperArray[i]).card.transform.parent) && (((CardClass) HelperArray[i]).card.transform.parent.name != "Card Cruel(Clone)"))
			{
				Transform temptrans;
				temptrans = ((CardClass) HelperArray[i]).card.transform;
				
				{
					object tempObject3 = HelperArray[i];
					if (!(tempObject3 is CardClass))
					{
						tempObject3 = RuntimeServices.Coerce(tempObject3, typeof(CardClass));
					}
					CardClass tempcard = (CardClass) tempObject3;
					DeckArray.Push(tempcard);
				}
				// Walks down the chain one level at a time. Each pass picks a transform whose
				// direct parent is temptrans, then continues from it until a card has no children.
				while (temptrans.childCount > 0)
				{
					Component[] transformers;
					transformers = temptrans.GetComponentsInChildren(typeof(Transform));
					Transform othertrans = null;
					{
						int index = 0;
						while (index < transformers.Length)
						{
							Transform candidate;
							candidate = (Transform) transformers[index++];
							if (candidate.parent == temptrans)
							{
								othertrans = candidate;
							}
						}
					}
					temptrans = othertrans;
					// A new CardClass is built for each card below the root. Its number, suite and
					// color are copied from ControlCardCruel only when that component is present.
					CardClass tempcard2 = new CardClass();
					tempcard2.trans = temptrans;
					tempcard2.card = temptrans.gameObject;
					ControlCardCruel cccruel;
					cccruel = (ControlCardCruel) temptrans.gameObject.GetComponent("ControlCardCruel");
					if (cccruel)
					{
						tempcard2.number = cccruel.mynumber;
						tempcard2.suite = cccruel.mysuite;
						tempcard2.color = cccruel.mycolor;
					}
					DeckArray.Push(tempcard2);
				}
			}
		}

		HelperArray.Clear();
		for (i = 0; i < DeckArray.length; i++)
		{
			
			{
				object tempObject1 = DeckArray[i];
				if (!(tempObject1 is CardClass))
				{
					tempObject1 = RuntimeServices.Coerce(tempObject1, typeof(CardClass));
				}
				CardClass tempvar = (CardClass) tempObject1;
				
				{
					object tempObject2 = DeckArray[i];
					if (!(tempObject2 is CardClass))
					{
						tempObject2 = RuntimeServices.Coerce(tempObject2, typeof(CardClass));
					}
					CardClass tempvar2 = (CardClass) tempObject2;
					// Stacks the deck at x = 13.85 and z = 19.3, with height decreasing by index.
					// With 48 cards, index 0 sits at 1.175 and the last card at 0, so DealCards
					// takes the top card first.
					tempvar2.card.transform.position = new Vector3(20.45f - 3 * spacing, (DeckArray.length - 1 - i) * 0.025f, 20 - offy);
				}
				tempvar.card.transform.parent = transform;
				// Detaching here undoes the parent chains from the previous deal before DealCards
				// builds new ones.
				tempvar.card.transform.DetachChildren();
				tempvar.card.transform.Rotate(0, 180, 0);
			}
		}
		StartCoroutine(DealCards());
		if (GUISettingss.autoplay)
		{
			// Waits 2 seconds before auto-play, which gives DealCards time to start.
			StartCoroutine(StartAutoPlay());
		}
	}
	
	/// <summary>
	/// Zeroes both linear and angular velocity on all 5 bases and all 52 cards.
	/// </summary>
	public static void StopCards()
	{
		int i;
		for ( i = 0; i < 5; i++)
		{
			
			BasesArray[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			BasesArray[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		for ( i = 0; i < 52; i++)
		{
			
			CardsArray[i].card.GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			CardsArray[i].card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Looks for a card with no children and marked thelast whose number equals its suite's base
	/// count. An empty base counts 1 for its own Rigidbody, so a card numbered 1 qualifies.
	/// </summary>
	public virtual void AutoPlay()
	{
		int basecount1;
		int basecount2;
		int basecount3;
		int basecount4;
		basecount1 = base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
		basecount2 = base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
		basecount3 = base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
		basecount4 = base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
		int i;
		for (i = 0; i < 52; i++)
		{
			ControlCardCruel thecard;
			thecard = (ControlCardCruel) CardsArray[i].card.GetComponent(typeof(ControlCardCruel));
			if ((CardsArray[i].number == basecount1) && (CardsArray[i].suite == 1) && thecard.thelast)
			{
				if (CardsArray[i].card.transform.childCount == 0)
				{
					if (Application.loadedLevelName == "Game")
					{
						CardsArray[i].card.SendMessage("TryAutoPlay");
					}
					// Rescans one frame later, which chains plays until no card qualifies. Only
					// one card is handled per scan because of the break.
					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
			if ((CardsArray[i].number == basecount2) && (CardsArray[i].suite == 2) && thecard.thelast)
			{
				if (CardsArray[i].card.transform.childCount == 0)
				{
					if (Application.loadedLevelName == "Game")
					{
						CardsArray[i].card.SendMessage("TryAutoPlay");
					}
					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
			if ((CardsArray[i].number == basecount3) && (CardsArray[i].suite == 3) && thecard.thelast)
			{
				if (CardsArray[i].card.transform.childCount == 0)
				{
					if (Application.loadedLevelName == "Game")
					{
						CardsArray[i].card.SendMessage("TryAutoPlay");
					}

					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
			if ((CardsArray[i].number == basecount4) && (CardsArray[i].suite == 4) && thecard.thelast)
			{
				if (CardsArray[i].card.transform.childCount == 0)
				{
					if (Application.loadedLevelName == "Game")
					{
						CardsArray[i].card.SendMessage("TryAutoPlay");
					}

					StartCoroutine(DelayedAutoPlay());
					break;
				}
			}
		}
	}
	
	public virtual IEnumerator DelayedAutoPlay()
	{
		yield return null;
		AutoPlay();
	}
	 
	public virtual IEnumerator StartAutoPlay()
	{
		yield return new WaitForSeconds(2);
		AutoPlay();
	}
	
	/// <summary>
	/// Clears the saved game and flags a new game before loading the About scene. The load waits
	/// until no animation is running.
	/// </summary>
	public virtual IEnumerator GoToAbout()
	{
		GUISettingss.startNewGame = true;
		GUISettingss.savedGame = string.Empty;
		PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
		PlayerPrefs.Save();
		while (GameController.animating)
		{
			yield return null;
		}
		Application.LoadLevel("About");
	}
	
	/// <summary>
	/// Posts the stored KeyCode to GUIAbout.thepaddress. It removes "&lt;br" from the reply and
	/// splits it on "&gt;". For example, "x&lt;br&gt;ABC&lt;br&gt;5" becomes the parts x, ABC and
	/// 5, so the identifier is ABC and the count is 5. A null reply text triggers one retry after 2
	/// seconds.
	/// </summary>
	public virtual IEnumerator checkPPPRegister()
	{
		int tempkoins = 0;
		string theresult = string.Empty;
		WWWForm myform;
		myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", PlayerPrefs.GetString("KeyCode", string.Empty));
		WWW macaddress_post;
		macaddress_post = new WWW(GUIAbout.thepaddress, myform);
		yield return macaddress_post;
		if (!string.IsNullOrEmpty(macaddress_post.error))
		{
			theresult = "Error";
		}
		else
		{
			theresult = macaddress_post.text;
			if ((!object.ReferenceEquals(theresult, null)) && (theresult != string.Empty))
			{
				theresult = theresult.Replace("<br", string.Empty);
				string[] lines;
				lines = theresult.Split(">"[0]);
				// Assumes the split yields at least three parts. A shorter reply would throw on
				// these index reads.
				theresult = lines[1];
				tempkoins = UnityScript.Lang.UnityBuiltins.parseInt(lines[2]);
			}
		}
		if (object.ReferenceEquals(theresult, null))
		{
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress, myform);
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error))
			{
				theresult = "Error";
			}
			else
			{
				theresult = macaddress_post.text;
				if ((!object.ReferenceEquals(theresult, null)) && (theresult != string.Empty))
				{
					theresult = theresult.Replace("<br", string.Empty);
					string[] lines;
					lines = theresult.Split(">"[0]);
					theresult = lines[1];
					tempkoins = UnityScript.Lang.UnityBuiltins.parseInt(lines[2]);
				}
			}
		}
		// A failed request zeroes the coins, but the identifier comparison below still runs
		// against the text "Error".
		if (theresult == "Error")
		{
			GUIAbout.koins = 0;
		}
		string[] themacaddress;
		if (PlayIntroSound.mobile)
		{
			// On mobile, the array holds one null entry, so only SystemInfo.deviceUniqueIdentifier
			// can match.
			themacaddress = new string[1];
		}
		else
		{
			themacaddress = MacFinder.GetMacAddress();
		}
		if (Containss(themacaddress, theresult.ToUpper()) || (theresult == SystemInfo.deviceUniqueIdentifier))
		{
			// A match with a count below 1 zeroes the coins. Otherwise, a second post to
			// GUIAbout.theppaddress must succeed before one coin is deducted, which turns 5 into
			// 4, and the charge is marked done for this game.
			if (tempkoins < 1)
			{
				GUIAbout.koins = 0;
			}
			else
			{
				myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", PlayIntroSound.thecode);
				macaddress_post = new WWW(GUIAbout.theppaddress, myform);
				yield return macaddress_post;
				if (string.IsNullOrEmpty(macaddress_post.error))
				{
					
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					gameObject.GetComponent<AudioSource>().clip = koin;
					gameObject.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					gameObject.GetComponent<AudioSource>().Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Linear scan without an early exit. It returns true if any element equals the word, and false
	/// for an empty array.
	/// </summary>
	public virtual bool Containss(string[] arreglo, string palabra)
	{
		bool flagx;
		flagx = false;
		int i;
		for ( i = 0; i < arreglo.Length; i++)
		{
			if (arreglo[i] == palabra)
			{
				flagx = true;
			}
		}
		return flagx;
	}
}
