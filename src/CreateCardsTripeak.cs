/*
 * Runs a solitaire card session from one object that persists across level loads. It deals deck
 * cards onto the pile rooted at base1 and undoes deals. It detects the end of a game, then throws
 * every card with physics. After 20 moves it charges a coin over the network. It also serializes
 * all 52 card objects and the deck order into one PlayerPrefs string. Static state (CardsArray,
 * DeckArray, HelperArray, MovesArray, base1) is shared with other classes, and the flags deal1,
 * checkgame and saveGame are only read and cleared here, so setting one requests a single action
 * on the next Update.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public partial class CreateCardsTripeak : MonoBehaviour
{
	public GameObject CardSample;
	public GameObject BaseSample;
	[NonSerialized()]
	public static List<CardClass> CardsArray;
	[NonSerialized()]
	public static Array DeckArray;
	[NonSerialized()]
	public static Array HelperArray;
	[NonSerialized()]
	public static bool checkgame;
	[NonSerialized()]
	public static int movescounter;
	public AudioClip intro;
	public AudioClip finish;
	public AudioClip koin;
	[NonSerialized()]
	public static float spacing = 2.2f;
	[NonSerialized()]
	public static bool savepositions;
	[NonSerialized()]
	public static bool deal1;
	[NonSerialized()]
	public static bool dealing;
	[NonSerialized()]
	public static int offy;
	[NonSerialized()]
	public static int dealnum;
	/// <summary>
	/// Undo history popped in Update; an entry converting to true stands for a deal.
	/// </summary>
	[NonSerialized()]
	public static Array MovesArray;
	[NonSerialized()]
	public static GameObject base1;
	public virtual void Awake()
	{
		// Keeps this object across level loads, which is why Update hides and reshows the cards by
		// comparing the current level with prevlevel.
		UnityEngine.Object.DontDestroyOnLoad(this);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isMobile = true;
		}
	}

	private string prevlevel;
	public bool loaded;
	public virtual void OnApplicationQuit()
	{
		// Skips saving while a card is held, an animation runs, or a new game is pending with an
		// empty save.
		if (!(ControlCardTripeak.grabbing) && !(GameController.animating) && !(GUISettingss.startNewGame && GUISettingss.savedGame == string.Empty))
		{
			SaveGame();
			PlayerPrefs.Save();
		}
	}
	
	[NonSerialized()]
	public static bool finished;
	/// <summary>
	/// Builds one string. For each card it writes 17 comma-terminated fields followed by "|":
	/// number, suite, color, five T/F flags, layer, position and rotation to two decimals, a parent
	/// tag, and left and right son tags. Next come the deck cards' CardsArray indexes, each
	/// followed by "|", and then "Tripeak". A finished game stores an empty string instead.
	/// </summary>
	public virtual void SaveGame()
	{
		ControlCardTripeak mycont = null;
		GUISettingss.savedGame = string.Empty;
		if (finished)
		{
			PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
			PlayerPrefs.Save();
			return;
		}
		for (int i = 0; i < 52; i++)
		{
			mycont = (ControlCardTripeak) CardsArray[i].card.GetComponent(typeof(ControlCardTripeak));
			GUISettingss.savedGame = GUISettingss.savedGame + mycont.mynumber + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + mycont.mysuite + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + mycont.mycolor + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(mycont.thelast) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(mycont.flipable) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(mycont.thebase) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(mycont.playing) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(mycont.helper) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + CardsArray[i].card.layer + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.position.x) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.position.y) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.position.z) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.eulerAngles.x) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.eulerAngles.y) + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[i].card.transform.eulerAngles.z) + ",";
			// "N" means the parent is neither base1 nor a card; a card parented to
			// CardsArray[7].card is written "C7".
			string thefather = "N";
			if (CardsArray[i].card.transform.parent == base1.transform)
			{
				thefather = "B" + 1;
			}
			for (int n = 0; n < 52; n++)
			{
				if (CardsArray[i].card.transform.parent == CardsArray[n].card.transform)
				{
					thefather = "C" + n;
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + thefather + ",";
			string sontag = "N";
			// A Unity object tests false when missing or destroyed, so such a son stays "N".
			if (mycont.leftson)
			{
				for (int n = 0; n < 52; n++)
				{
					if (mycont.leftson == CardsArray[n].card)
					{
						sontag = "L" + n;
					}
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + sontag + ",";
			sontag = "N";
			if (mycont.rightson)
			{
				for (int n = 0; n < 52; n++)
				{
					if (mycont.rightson == CardsArray[n].card)
					{
						sontag = "R" + n;
					}
				}
			}
			GUISettingss.savedGame = GUISettingss.savedGame + sontag + ",";
			GUISettingss.savedGame = GUISettingss.savedGame + "|";
		}
		// The break makes each deck card add one index; a deck holding cards 3 and 40 adds
		// "3|40|".
		for (int i = 0; i < DeckArray.length; i++)
		{
			for (int n = 0; n < 52; n++)
			{
				if (((CardClass) DeckArray[i]).card == CardsArray[n].card)
				{
					GUISettingss.savedGame = GUISettingss.savedGame + n + "|";
					break;
				}
			}
		}
		GUISettingss.savedGame = GUISettingss.savedGame + "Tripeak";
		// No PlayerPrefs.Save follows here, unlike the finished branch; OnApplicationQuit saves
		// after calling this.
		PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
	}
	
	/// <summary>
	/// Only exactly "T" gives true; "F", empty or any other text gives false.
	/// </summary>
	public virtual bool ParseBool(string str)
	{
		bool chk = false;
		if (str == "T")
		{
			chk = true;
		}
		return chk;
	}
	
	public virtual string BoolChar(bool bol)
	{
		if (!bol)
		{
			return "F";
		}
		return "T";
	}
	
	/// <summary>
	/// Example: 3.14159 becomes 314.159, rounds to 314, then 3.14.
	/// </summary>
	public virtual float RoundTwo(float num)
	{
		return Mathf.Round(num * 100) / 100;
	}
	
	public virtual void Update()
	{
		if (saveGame)
		{
			saveGame = false;
			SaveGame();
		}
		// Leaving the Game level hides the cards (skipping missing ones) and the base, since this
		// object survives the load.
		if (prevlevel != Application.loadedLevelName && Application.loadedLevelName != "Game")
		{
			for (int n = 0; n < 52; n++)
			{
				if (CardsArray[n].card)
				{
					CardsArray[n].card.active = false;
				}
			}
			base1.SetActive(false);
		}
		if (prevlevel != Application.loadedLevelName && Application.loadedLevelName == "Game")
		{
			for (int n = 0; n < 52; n++)
			{
				CardsArray[n].card.SetActive(true);
			}
			base1.SetActive(true);
			// Unity calls Start once per component, so this persistent object calls it again by
			// hand on each return to Game.
			Start();
		}
		prevlevel = Application.loadedLevelName;
		if (checkgame && !(finished))
		{
			// The count includes base1's own Transform. Example: base1 plus 30 transforms under it
			// gives 31, and with 22 cards in the deck the sum 53 ends the game.
			int cont = base1.GetComponentsInChildren(typeof(Transform)).Length;
			if (cont + DeckArray.length > 52)
			{
				finished = true;
				GetComponent<AudioSource>().clip = finish;
				GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.2f);
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
				GetComponent<AudioSource>().Play();
				GameOver.showGameOver = true;
				GUISettingss.startNewGame = true;
				// finished is already true, so this writes an empty save.
				SaveGame();
				for (int i = 0; i < 52; i++)
				{
					// Every card's children are detached in this first loop before the second loop
					// reparents all cards to this object, so each card flies loose under the
					// explosion force centered at (25, -8, 5).
					CardsArray[i].card.transform.DetachChildren();
					CardsArray[i].card.GetComponent<Rigidbody>().useGravity = true;
					CardsArray[i].card.GetComponent<Rigidbody>().isKinematic = false;						
					CardsArray[i].card.GetComponent<Rigidbody>().freezeRotation = false;						
					CardsArray[i].card.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;						
					CardsArray[i].card.GetComponent<Rigidbody>().AddExplosionForce(500, new Vector3(25, -8, 5), 50, 3);						
				}
				for (int i = 0; i < 52; i++)
				{
					CardsArray[i].card.transform.parent = transform;
				}
			}
			else
			{
				if(GUISettingss.autoplay) 
				{
					AutoPlay();
				}
			}
			checkgame = false;
			// Without unlock or coins, the save is cleared and About loads. With coins and no
			// charge yet, the coin check starts only when the counter equals exactly 20.
			if (movescounter > 19)
			{
				if (GUIAbout.unlocked || GUIAbout.koins > 0)
				{
					if (GUIAbout.coincharged == false && GUIAbout.koins > 0 && movescounter == 20)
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
		// True when either Command or Control key is held; only the z shortcut uses it.
		bool modifierHeld = false;
		if (!(modifierHeld))
		{
			modifierHeld = Input.GetKey(KeyCode.LeftCommand);
		}
		if (!(modifierHeld))
		{
			modifierHeld = Input.GetKey(KeyCode.RightCommand);
		}
		if (!(modifierHeld))
		{
			modifierHeld = Input.GetKey(KeyCode.LeftControl);
		}
		if (!(modifierHeld))
		{
			modifierHeld = Input.GetKey(KeyCode.RightControl);
		}
		if (!finished && !dealing && Application.loadedLevelName == "Game" && !(ControlCardTripeak.grabbing) && !(GameController.animating))
		{
			// && binds tighter than ||, so a double tap or "u" alone undoes, while "z" needs the
			// modifier.
			if (CameraControl.doubletap || Input.GetKeyDown("u") || Input.GetKeyDown("z") && modifierHeld)
			{
				if (MovesArray.length > 0)
				{
					object MoveBack = MovesArray.Pop();
					// A true entry returns the last dealt card from HelperArray to the top of
					// DeckArray; a false entry is only removed here.
					if (Convert.ToBoolean(MoveBack))
					{
						if (HelperArray.length > 0)
						{
							DeckArray.Push(HelperArray.Pop());
						}
					}
					GetComponent<AudioSource>().clip = undosound;
					// Pitch rises with the remaining history: 15 entries left gives pitch 1.15.
					float nextpitch = MovesArray.length * 0.01f;
					GetComponent<AudioSource>().pitch = 1f + nextpitch;
					GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					GetComponent<AudioSource>().Play();
				}
			}
		}
		if (deal1)
		{
			// dealing stays true until DealOne ends, which blocks undo while the card moves.
			dealing = true;
			StartCoroutine(DealOne());
			deal1 = false;
		}
	}
	
	/// <summary>
	/// Waits a frame, then picks as target the last Transform without children in base1's
	/// hierarchy, or base1 itself when nothing is under it.
	/// </summary>
	public virtual IEnumerator DealOne()
	{
		yield return null;
		if (DeckArray.length > 0)
		{
			movescounter++;
			Vector3 targetloc = base1.transform.position;
			Transform targetcard = base1.transform;
			UnityEngine.Component[] transformes;
			transformes = base1.GetComponentsInChildren(typeof(Transform));
			int i = 0;
			while (i < transformes.Length)
			{
				if (((Transform)transformes[i]).childCount == 0)
				{
					targetcard = (Transform)transformes[i];
					targetloc = ((Transform)transformes[i]).position;
				}
				i++;
			}
			var card = (CardClass) DeckArray.Pop();
			HelperArray.Push(card);
			Vector3 tempposition = card.card.transform.position;
			tempposition.y = 2;
			card.card.transform.position = tempposition;
			// The card is lifted, sent toward y 1.5 above the target, flipped and marked playing;
			// the final move waits until GameController.animating is false.
			card.card.SendMessage("MoveCard", new Vector3(targetloc.x, 1.5f, targetloc.z));
			card.card.SendMessage("FlipCard");
			card.card.SendMessage("MakePlaying", true);
			while (GameController.animating)
			{
				yield return null;
			}
			card.card.SendMessage("MoveCard", new Vector3(targetloc.x, targetloc.y + 0.2F, targetloc.z));
			// Parenting to the leaf makes this card the next leaf, so the next deal lands on it
			// and the end check in Update counts it.
			card.card.transform.parent = targetcard;
			card.card.SendMessage("MakeBase", true);
			card.card.GetComponent<Rigidbody>().freezeRotation = true;
		}
		// Autoplay and the one-second wait run even when the deck was empty.
		if (GUISettingss.autoplay) StartCoroutine(StartAutoPlay());
		yield return new WaitForSeconds(1f);
		dealing = false;
	}
	
	[NonSerialized()]
	public static bool saveGame;
	private int maxwidth;
	private int maxheight;
	public AudioClip undosound;
	public GUISkin skinrest;
	private bool isMobile;
	public virtual void OnGUI()
	{
		maxwidth = Screen.width;
		maxheight = Screen.height;
		// Example: with widthLimit 800 and a 400x300 screen, the GUI scales by 0.5 and lays out on
		// an 800x600 area, so the labels sit in its bottom corners; the height uses integer
		// division.
		if (Screen.width < GUISettingss.widthLimit || isMobile)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3((float) 1 * Screen.width / GUISettingss.widthLimit, (float) 1 * Screen.width / GUISettingss.widthLimit, 1));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
		}
		GUI.skin = skinrest;
		if (Application.loadedLevelName == "Game")
		{
			GUI.Label(new Rect(35, maxheight - 40, 100, 40), "Moves: " + movescounter);
			GUI.Label(new Rect(maxwidth - 100, maxheight - 40, 100, 40), "Deck: " + DeckArray.length);
		}
	}
	
	/// <summary>
	/// Zeros linear and angular velocity on base1 and all 52 cards.
	/// </summary>
	public static void StopCards()
	{
		base1.GetComponent<Rigidbody>().velocity = Vector3.zero;
		base1.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		for (int i = 0; i < 52; i++)
		{
			CardsArray[i].card.GetComponent<Rigidbody>().velocity = Vector3.zero;
			CardsArray[i].card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Finds the first card numbered 13 that is thelast and playing and has exactly 13 Rigidbodies
	/// in its hierarchy (itself and 12 below). It sends TryAutoPlay in the Game level and reruns
	/// next frame through DelayedAutoPlay, so one card is handled per frame until none matches.
	/// </summary>
	public virtual void AutoPlay()
	{
		for (int i = 0; i < 52; i++)
		{
			var contcard = (ControlCardTripeak) CardsArray[i].card.GetComponent(typeof(ControlCardTripeak));
			if (CardsArray[i].number == 13 && contcard.thelast && contcard.playing && CardsArray[i].card.GetComponentsInChildren(typeof(Rigidbody)).Length == 13)
			{
				if (Application.loadedLevelName == "Game") CardsArray[i].card.SendMessage("TryAutoPlay");
				StartCoroutine(DelayedAutoPlay());
				break;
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
	/// Clears and writes the save before waiting for animations to finish, then loads About.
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
	/// Posts the stored key. A reply like "x&lt;br&gt;AB12&lt;br&gt;3" loses "&lt;br" and splits on
	/// '&gt;' into x, AB12 and 3, giving the identifier AB12 and 3 coins. A failed request gives
	/// "Error" and zero coins, and a null identifier is retried once after two seconds.
	/// </summary>
	public virtual IEnumerator checkPPPRegister()
	{
		int tempkoins = 0;
		string theresult = string.Empty;
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", PlayerPrefs.GetString("KeyCode", string.Empty));
		WWW macaddress_post = new WWW(GUIAbout.thepaddress, myform);
		yield return macaddress_post;
		if (!string.IsNullOrEmpty(macaddress_post.error))
		{
			theresult = "Error";
		}
		else
		{
			theresult = macaddress_post.text;
			if (theresult != null && theresult != string.Empty)
			{
				theresult = theresult.Replace("<br", string.Empty);
				string[] lines = theresult.Split(">"[0]);
				theresult = lines[1];
				tempkoins = int.Parse(lines[2]);
			}
		}
		if (theresult == null)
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
				if (theresult != null && theresult != string.Empty)
				{
					theresult = theresult.Replace("<br", string.Empty);
					string[] lines = theresult.Split(">"[0]);
					theresult = lines[1];
					tempkoins = int.Parse(lines[2]);
				}
			}
		}
		if (theresult == "Error")
		{
			GUIAbout.koins = 0;
		}
		string[] themacaddress = null;
		// On mobile the list holds one null entry, so only deviceUniqueIdentifier can match.
		if (PlayIntroSound.mobile)
		{
			themacaddress = new string[1];
		}
		else
		{
			themacaddress = MacFinder.GetMacAddress();
		}
		// With a match and coins left, a second request is sent; only if it succeeds is one coin
		// taken and coincharged set, which keeps Update from starting this check again.
		if (Containss(themacaddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
		{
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
					GetComponent<AudioSource>().clip = koin;
					GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Scans the whole array without stopping early; the result is true if any entry equals
	/// palabra, and null entries never match a non-null word.
	/// </summary>
	public virtual bool Containss(string[] arreglo, string palabra)
	{
		bool result = false;
		for (int i = 0; i < Extensions.get_length(arreglo); i++)
		{
			if (arreglo[i] == palabra)
			{
				result = true;
			}
		}
		return result;
	}
	
	public virtual void Main()
	{
	}
	
	
}
