/*
 * Runs one card of a solitaire layout. While a card is held, every other card's Update checks
 * whether it could take that card and tints itself if so. OnMouseDown picks up a card that is last
 * and in play, OnMouseDrag moves it, and OnMouseUp sends it to the chosen target or back where it
 * started. Before a move is recorded, all 52 cards push their state through SavePosition, and
 * UndoMove later pops it back on every card at once. GameController.animating is true while
 * MoveCard or FlipCard runs, and it blocks input and targeting until they finish.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ControlCardCanfield : MonoBehaviour
{
	/// <summary>
	/// Shared by all cards; true from the press that picks up a card until its release, and Update
	/// blocks undo while it is set.
	/// </summary>
	[NonSerialized]
	public static bool grabbing;

	/// <summary>
	/// Number of the held card, or 0 when no card is held; every Update reads a nonzero value as a
	/// drag in progress.
	/// </summary>
	[NonSerialized]
	public static int thenumber;

	[NonSerialized]
	public static int thesuite;

	[NonSerialized]
	public static int thecolor;

	[NonSerialized]
	public static Transform thecard;

	/// <summary>
	/// Set true by whichever card's Update last matched the held card, and cleared only in
	/// OnMouseDown and OnMouseUp; theplace names that card.
	/// </summary>
	[NonSerialized]
	public static bool placeable;

	[NonSerialized]
	public static Transform theplace;

	/// <summary>
	/// Subtracted from the target's z in OnMouseUp: 1 for a tableau card target, 0 for a base
	/// target.
	/// </summary>
	[NonSerialized]
	public static int placeoffset;

	/// <summary>
	/// Tells OnMouseUp to make the dropped card a base itself.
	/// </summary>
	[NonSerialized]
	public static bool mainbaseplace;

	/// <summary>
	/// Distance limit for base targets: 2 normally, raised to 200 by a double click so a matching
	/// base anywhere qualifies.
	/// </summary>
	[NonSerialized]
	public static float placerange;

	[NonSerialized]
	public static Transform lastclicked;

	/// <summary>
	/// True for about 3 seconds after a drop (DelayedCheck) and enables the settling steps at the
	/// end of Update.
	/// </summary>
	[NonSerialized]
	public static bool checklenght;

	/// <summary>
	/// The reserve card that is currently last; an empty colour 3 base pulls it in during Update.
	/// </summary>
	[NonSerialized]
	public static GameObject lastreserve;

	public AudioClip flip;

	public AudioClip fly;

	/// <summary>
	/// Indexed by GUISettingss.selectionSet in OnCollisionEnter, so it needs an entry for each
	/// selectable set.
	/// </summary>
	public AudioClip[] drops;

	public Color gris;

	private Vector3 screenSpace;

	private Vector3 offset;

	/// <summary>
	/// Position and rotation at pickup, used when a drop finds no target.
	/// </summary>
	private Vector3 originalyposition;

	private Quaternion originalrotation;

	/// <summary>
	/// Per-card hold flag, while grabbing is the shared one.
	/// </summary>
	private bool grabbed;

	public int mynumber;

	public int mysuite;

	public int mycolor;

	/// <summary>
	/// The top card of its pile; only such cards can be grabbed or become tableau targets.
	/// </summary>
	public bool thelast;

	/// <summary>
	/// A click on a flipable last card turns it over instead of grabbing it.
	/// </summary>
	public bool flipable;

	public bool thebase;

	public bool playing;

	public bool helper;

	public bool reserve;

	public Transform cardsRoot;

	private bool checksons;

	private bool checkparents;

	/// <summary>
	/// A press within 0.5 s of the previous release counts as a double click.
	/// </summary>
	private float doubleclickTime = 0.5f;

	/// <summary>
	/// Starts far in the past so the first press is never taken as a double click.
	/// </summary>
	private float clickTime = -999f;

	private bool doubleclicked;

	/// <summary>
	/// Parallel undo stacks, one entry per saved move; SavePosition pushes to all of them together
	/// and UndoMove pops them together, so their lengths must stay equal.
	/// </summary>
	private Array positions;

	private Array rotations;

	private Array parents;

	private Array flipables;

	private Array thelasts;

	private Array thebases;

	private Array helpers;

	private Array reserves;

	private Array players;

	private Array layers;

	/// <summary>
	/// Guards SavePosition against being entered again while it is pushing.
	/// </summary>
	private bool donotsave;

	/// <summary>
	/// Set during UndoMove so Update does not mark the card last before its saved flags are
	/// restored.
	/// </summary>
	private bool bypasslast;

	/// <summary>
	/// Set when a move or flip ends so the next collision plays one drop sound; the settling steps
	/// in Update wait while it is set.
	/// </summary>
	private bool droping;

	/// <summary>
	/// Bump map saved before a highlight removes it, so it can be put back afterwards.
	/// </summary>
	private Texture2D temptext;

	/// <summary>
	/// True while TryAutoPlay runs so OnMouseUp does not record a stock click.
	/// </summary>
	private bool autoplaying;

	/// <summary>
	/// Resets the shared statics as well, so each card's Start writes the same starting values.
	/// </summary>
	public virtual void Start()
	{
		autoplaying = false;
		grabbing = false;
		thenumber = 0;
		thesuite = 0;
		thecolor = 0;
		placeoffset = 1;
		checksons = true;
		checkparents = false;
		mainbaseplace = false;
		placerange = 2f;
		positions = new Array();
		rotations = new Array();
		parents = new Array();
		flipables = new Array();
		thelasts = new Array();
		thebases = new Array();
		helpers = new Array();
		reserves = new Array();
		players = new Array();
		layers = new Array();
		donotsave = false;
		bypasslast = false;
		droping = false;
		checklenght = false;
		// Caches the bump map now, so the restore in Update has a texture even if the card is
		// never highlighted.
		if (GetComponent<Renderer>().material.GetTexture("_BumpMap"))
		{
			temptext = (Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
		}
	}

	public virtual void Update()
	{
		float distance = 0f;
		bool singleCard = false;
		// One-based set index; only sets 3 and 5 strip and restore the bump map around
		// highlighting.
		int setNumber = GUISettingss.selectionSet + 1;
		if (!GameController.animating)
		{
			if (thenumber != 0)
			{
				// Distance from the held card to this one, used by both target tests below.
				distance = (thecard.position - transform.position).magnitude;
				singleCard = true;
				// A held card with children drags a run; only a single card may go onto a
				// foundation, so singleCard gates the foundation test.
				if (thecard.childCount > 0)
				{
					singleCard = false;
				}
			}
			// Tableau target test for a top card that is neither a base nor a helper.
			if (thelast && !thebase && !helper)
			{
				// Takes the held card when its colour differs, it is within 2 units, this card has
				// no children, and it is one lower, with 13 allowed onto 1. Example: this card is
				// a 7 and a 6 of the other colour is held 1.5 units away, so it lights.
				if (thenumber != 0 && thecolor != mycolor && !(distance >= 2f) && transform.childCount == 0 && (thenumber == mynumber - 1 || (thenumber == 13 && mynumber == 1)))
				{
					if (setNumber == 3 || setNumber == 5)
					{
						if (GetComponent<Renderer>().material.GetTexture("_BumpMap"))
						{
							temptext = (Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
						}
						GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
					}
					// Both materials get the highlight tint; the else branch sets them back to
					// white on every frame that does not match.
					GetComponent<Renderer>().materials[0].color = gris;
					GetComponent<Renderer>().materials[1].color = gris;
					placeable = true;
					theplace = transform;
					placeoffset = 1;
					mainbaseplace = false;
				}
				else
				{
					GetComponent<Renderer>().materials[0].color = Color.white;
					GetComponent<Renderer>().materials[1].color = Color.white;
					// The bump map and set tint come back only in the "Game" scene.
					if ((setNumber == 3 || setNumber == 5) && Application.loadedLevelName == "Game")
					{
						GetComponent<Renderer>().material.SetTexture("_BumpMap", temptext);
						if (setNumber == 3)
						{
							GetComponent<Renderer>().material.color = new Color(0.672f, 0.672f, 0.672f, 1f);
						}
						if (setNumber == 5)
						{
							GetComponent<Renderer>().material.color = new Color(0.709f, 0.709f, 0.709f, 1f);
						}
					}
				}
			}
			// Base target test for base cards.
			if (thebase)
			{
				// Takes a single held card of the same suit within placerange that is one higher,
				// with 1 after 13; a colour 3 base that is last and within 2 takes any held card,
				// runs included. Example: a base showing a 5 of suit 2 lights for a lone held 6 of
				// suit 2.
				if (thenumber != 0 && ((thesuite == mysuite && !(distance >= placerange) && singleCard && (thenumber == mynumber + 1 || (thenumber == 1 && mynumber == 13))) || (mycolor == 3 && thelast && !(distance >= 2f))))
				{
					if (setNumber == 5)
					{
						if (GetComponent<Renderer>().material.GetTexture("_BumpMap"))
						{
							temptext = (Texture2D)GetComponent<Renderer>().material.GetTexture("_BumpMap");
						}
						GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
					}
					GetComponent<Renderer>().materials[0].color = gris;
					GetComponent<Renderer>().materials[1].color = gris;
					placeable = true;
					theplace = transform;
					placeoffset = 0;
					// A drop onto a colour 3 base does not make the card a base.
					if (mycolor != 3)
					{
						mainbaseplace = true;
					}
					else
					{
						mainbaseplace = false;
					}
				}
				else
				{
					GetComponent<Renderer>().materials[0].color = Color.white;
					GetComponent<Renderer>().materials[1].color = Color.white;
					// Only set 5 restores the texture here, so the setNumber == 3 tint inside this block
					// is never reached.
					if (setNumber == 5 && Application.loadedLevelName == "Game")
					{
						GetComponent<Renderer>().material.SetTexture("_BumpMap", temptext);
						if (setNumber == 3)
						{
							GetComponent<Renderer>().material.color = new Color(0.672f, 0.672f, 0.672f, 1f);
						}
						if (setNumber == 5)
						{
							GetComponent<Renderer>().material.color = new Color(0.709f, 0.709f, 0.709f, 1f);
						}
					}
				}
			}
			// A playing card with no children becomes last; nothing in this block clears the flag.
			if (playing && !bypasslast && transform.childCount == 0)
			{
				thelast = true;
			}
			// A colour 3 base is last only when it is empty; its first child is pushed to local z
			// 0.02 if it has sunk below 0.
			if (thebase && mycolor == 3)
			{
				if (transform.childCount == 0)
				{
					thelast = true;
				}
				else
				{
					thelast = false;
					Transform child = transform.GetChild(0);
					if (!(child.localPosition.z >= 0f))
					{
						child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 0.02f);
					}
				}
			}
			// If this top card sits on a card of the other colour that is one higher, the parent
			// is marked last too; each card's Update repeats this for its own parent, so every
			// card of a valid run can be grabbed.
			if (thelast && playing && !thebase && !helper && !reserve && transform.parent && transform.parent.name == "Card Canfield(Clone)")
			{
				ControlCardCanfield parentCard = (ControlCardCanfield)transform.parent.GetComponent(typeof(ControlCardCanfield));
				if (parentCard.mycolor != mycolor && (parentCard.mynumber == mynumber + 1 || (parentCard.mynumber == 1 && mynumber == 13)))
				{
					parentCard.thelast = true;
				}
			}
			// Follows the reserve card that is last and forgets it once it is no longer a reserve.
			if (reserve && thelast)
			{
				lastreserve = gameObject;
			}
			if (lastreserve == gameObject && !reserve)
			{
				lastreserve = null;
			}
			// U, Ctrl or Cmd with Z, or a double tap starts UndoMove on every card in the same
			// frame, so all 52 step back together; this is skipped while dealing, holding a card
			// or after the game ends.
			if (!CreateCardsCanfield.finished && Application.loadedLevelName == "Game" && !grabbing && !CreateCardsCanfield.dealing && (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && (Input.GetKey("left cmd") || Input.GetKey("right cmd") || Input.GetKey("left ctrl") || Input.GetKey("right ctrl")))))
			{
				StartCoroutine(UndoMove());
			}
		}
		// Tidies a colour 3 pile for about 3 seconds after a drop (see DelayedCheck). lowestZ
		// collects the lowest world z and highestY the highest local y; start values are 15 and -5.
		if (checklenght && thenumber == 0 && !GameController.animating && !droping && thebase && mycolor == 3)
		{
			// Includes the base's own transform; only transforms whose parent is a card are
			// measured or moved.
			Component[] componentsInChildren = GetComponentsInChildren(typeof(Transform));
			float lowestZ = 15f;
			float highestY = -5f;
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (((Transform)componentsInChildren[i]).parent && ((Transform)componentsInChildren[i]).parent.name == "Card Canfield(Clone)" && !(((Transform)componentsInChildren[i]).position.z >= lowestZ))
				{
					lowestZ = ((Transform)componentsInChildren[i]).position.z;
				}
				if (((Transform)componentsInChildren[i]).parent && ((Transform)componentsInChildren[i]).parent.name == "Card Canfield(Clone)" && !(((Transform)componentsInChildren[i]).localPosition.y <= highestY))
				{
					highestY = ((Transform)componentsInChildren[i]).localPosition.y;
				}
			}
			// More than 14 transforms in the pile makes every rigidbody in it kinematic.
			if (componentsInChildren.Length > 14)
			{
				Component[] rigidbodies = GetComponentsInChildren(typeof(Rigidbody));
				for (int j = 0; j < rigidbodies.Length; j++)
				{
					((Rigidbody)rigidbodies[j]).isKinematic = true;
				}
			}
			// If the pile sits too low (lowest z below 9), its cards are levelled to highestY and
			// moved 0.01 up in z each frame. Above 9.5 they are moved 0.01 down in z instead, and
			// between 9 and 9.5 nothing moves. Example: a lowest z of 8.7 takes about 30 frames to
			// reach 9.
			if (!(lowestZ >= 9f))
			{
				for (int k = 0; k < componentsInChildren.Length; k++)
				{
					if (((Transform)componentsInChildren[k]).parent && ((Transform)componentsInChildren[k]).parent.name == "Card Canfield(Clone)")
					{
						((Transform)componentsInChildren[k]).localPosition = new Vector3(((Transform)componentsInChildren[k]).localPosition.x, highestY, ((Transform)componentsInChildren[k]).localPosition.z);
						((Transform)componentsInChildren[k]).position = new Vector3(((Transform)componentsInChildren[k]).position.x, ((Transform)componentsInChildren[k]).position.y, ((Transform)componentsInChildren[k]).position.z + 0.01f);
					}
				}
			}
			if (!(lowestZ <= 9.5f))
			{
				for (int l = 0; l < componentsInChildren.Length; l++)
				{
					if (!((Transform)componentsInChildren[l]).parent || !(((Transform)componentsInChildren[l]).parent.name == "Card Canfield(Clone)"))
					{
						continue;
					}
					((Transform)componentsInChildren[l]).localPosition = new Vector3(((Transform)componentsInChildren[l]).localPosition.x, highestY, ((Transform)componentsInChildren[l]).localPosition.z);
					((Transform)componentsInChildren[l]).position = new Vector3(((Transform)componentsInChildren[l]).position.x, ((Transform)componentsInChildren[l]).position.y, ((Transform)componentsInChildren[l]).position.z - 0.01f);
					// Keeps levelled cards no lower than local y -0.833.
					if (!(((Transform)componentsInChildren[l]).localPosition.y >= -0.833f))
					{
						((Transform)componentsInChildren[l]).localPosition = new Vector3(((Transform)componentsInChildren[l]).localPosition.x, -0.833f, ((Transform)componentsInChildren[l]).localPosition.z);
					}
				}
			}
		}
		// A playing card less than 0.0015 above its parent card is set 0.02 above it and stopped.
		if (checklenght && playing && thenumber == 0 && !GameController.animating && !droping && !CreateCardsCanfield.finished && transform.parent && transform.parent.name == "Card Canfield(Clone)" && !(transform.position.y - transform.parent.position.y >= 0.0015f))
		{
			transform.position = new Vector3(transform.position.x, transform.parent.position.y + 0.02f, transform.position.z);
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		// An empty colour 3 base pulls in lastreserve: the card is sent 0.5 above the base, has
		// its flags set by message and is released, then becomes a child of the base.
		if (checklenght && thebase && mycolor == 3 && transform.childCount == 0 && lastreserve)
		{
			lastreserve.SendMessage("MoveCard", new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z));
			lastreserve.SendMessage("MakeCheck", true);
			lastreserve.SendMessage("MakeHelper", false);
			lastreserve.SendMessage("MakeReserve", false);
			lastreserve.SendMessage("ReleaseReserve");
			lastreserve.transform.parent = transform;
		}
	}

	/// <summary>
	/// Restores in two stages: position and rotation first, then, one frame later, the parent,
	/// flags and layer.
	/// </summary>
	public virtual IEnumerator UndoMove()
	{
		if (positions.length > 0 && rotations.length > 0)
		{
			checklenght = false;
			bypasslast = true;
			transform.parent = null;
			// Children are detached here and put back under their parents by their own UndoMove.
			transform.DetachChildren();
			transform.position = (Vector3)positions.Pop();
			transform.rotation = (Quaternion)rotations.Pop();
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		yield return null;
		// Pops the remaining stacks in the same order SavePosition pushed them.
		if (parents.length > 0 && flipables.length > 0)
		{
			transform.parent = (Transform)parents.Pop();
			flipable = RuntimeServices.UnboxBoolean(flipables.Pop());
			thelast = RuntimeServices.UnboxBoolean(thelasts.Pop());
			thebase = RuntimeServices.UnboxBoolean(thebases.Pop());
			helper = RuntimeServices.UnboxBoolean(helpers.Pop());
			reserve = RuntimeServices.UnboxBoolean(reserves.Pop());
			playing = RuntimeServices.UnboxBoolean(players.Pop());
			base.gameObject.layer = RuntimeServices.UnboxInt32(layers.Pop());
			bypasslast = false;
		}
	}

	/// <summary>
	/// Throws away the top saved entry on every stack; OnMouseUp calls it on all 52 cards when a
	/// drag goes nowhere, cancelling the save made at the press.
	/// </summary>
	public virtual void PopAllPiles()
	{
		positions.Pop();
		rotations.Pop();
		parents.Pop();
		flipables.Pop();
		thelasts.Pop();
		thebases.Pop();
		helpers.Pop();
		reserves.Pop();
		players.Pop();
		layers.Pop();
	}

	public virtual void OnMouseDown()
	{
		if (!GameController.animating)
		{
			// Any press on a last, playing card records the whole board first, even when the card
			// will be flipped rather than grabbed.
			if (thelast && playing && !grabbed)
			{
				for (int i = 0; i < 52; i++)
				{
					CreateCardsCanfield.CardsArray[i].card.SendMessage("SavePosition");
				}
				CreateCardsCanfield.saveGame = true;
				// false marks this entry as a drag, as opposed to a stock click.
				CreateCardsCanfield.MovesArray.Push(false);
				CreateCardsCanfield.Card1Array.Push(CreateCardsCanfield.card1);
				CreateCardsCanfield.Card2Array.Push(CreateCardsCanfield.card2);
				CreateCardsCanfield.Card3Array.Push(CreateCardsCanfield.card3);
				lastclicked = transform;
			}
			if (thelast && !flipable && playing && !grabbed)
			{
				placeable = false;
				originalyposition = transform.position;
				originalrotation = transform.rotation;
				// Turns off gravity on the card and all its children so the whole run lifts with
				// it.
				Component[] rigbodies = GetComponentsInChildren(typeof(Rigidbody));
				for (int j = 0; j < rigbodies.Length; j++)
				{
					((Rigidbody)rigbodies[j]).useGravity = false;
					((Rigidbody)rigbodies[j]).velocity = Vector3.zero;
					((Rigidbody)rigbodies[j]).angularVelocity = Vector3.zero;
				}
				transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
				// Layer 9 becomes 10 while the card is held; OnMouseUp sets it back to 9 only when
				// the card is placed.
				if (base.gameObject.layer == 9)
				{
					base.gameObject.layer = 10;
				}
				screenSpace = Camera.main.WorldToScreenPoint(transform.position);
				// The depth grows with the pointer's screen height, scaled by cot of
				// CameraControl.y in degrees (Mathf.Deg2Rad is π/180), so the pointer's offset from
				// the card stays constant while the view is tilted. The same formula is used in
				// OnMouseDrag.
				offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z + (Input.mousePosition.y - screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad)));
				// Publishes the held card's values to the other cards' Update.
				thenumber = mynumber;
				thesuite = mysuite;
				thecolor = mycolor;
				thecard = transform;
				grabbed = (grabbing = true);
			}
		}
		// A press within 0.5 s of the previous release, following a press that was not a double
		// click, counts as one and widens placerange. Example: release at 10.0 s and press at 10.3
		// s.
		if (!(Time.time >= clickTime + doubleclickTime) && !doubleclicked)
		{
			doubleclicked = true;
			placerange = 200f;
		}
		else
		{
			doubleclicked = false;
		}
	}

	/// <summary>
	/// Recomputes depth from the pointer height each frame with the same formula as the press; only
	/// x and z follow the pointer, and y stays at 1.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		if (grabbed && !GameController.animating)
		{
			float z = screenSpace.z + (Input.mousePosition.y - screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
			Vector3 mousePosition = Input.mousePosition;
			Vector3 vector = new Vector3(mousePosition.x, mousePosition.y, z);
			vector = Camera.main.ScreenToWorldPoint(vector);
			vector += offset;
			transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
			transform.position = new Vector3(vector.x, transform.position.y, vector.z);
		}
	}

	/// <summary>
	/// Drops a held card, or handles a plain click as a flip or a stock click.
	/// </summary>
	public virtual IEnumerator OnMouseUp()
	{
		clickTime = Time.time;
		if (doubleclicked)
		{
			doubleclicked = false;
		}
		if (!GameController.animating)
		{
			int i;
			if (grabbed)
			{
				if (placeable)
				{
					transform.parent = theplace;
					base.gameObject.layer = 9;
					// Example: a tableau target at z 5 gives a destination z of 4.
					Vector3 destpos = theplace.position;
					destpos.z -= placeoffset;
					StartCoroutine(MoveCard(destpos));
					if (mainbaseplace)
					{
						thebase = true;
						mainbaseplace = false;
					}
					else
					{
						thebase = false;
					}
					checkparents = true;
					helper = false;
					reserve = false;
				}
				else
				{
					// A card more than 2.5 units from its start slides back; a nearer one snaps.
					if (!((originalyposition - transform.position).magnitude <= 2.5f))
					{
						StartCoroutine(MoveCard(originalyposition));
					}
					else
					{
						transform.position = originalyposition;
					}
					for (i = 0; i < 52; i++)
					{
						CreateCardsCanfield.CardsArray[i].card.SendMessage("PopAllPiles");
					}
					CreateCardsCanfield.MovesArray.Pop();
					CreateCardsCanfield.Card1Array.Pop();
					CreateCardsCanfield.Card2Array.Pop();
					CreateCardsCanfield.Card3Array.Pop();
				}
				transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
				placerange = 2f;
				placeable = false;
				transform.rotation = originalrotation;
				// StartCoroutine runs MoveCard up to its first yield, so animating is already true
				// here and gravity returns only after the move ends.
				while (GameController.animating)
				{
					yield return null;
				}
				Component[] rigbodies = GetComponentsInChildren(typeof(Rigidbody));
				for (int j = 0; j < rigbodies.Length; j++)
				{
					((Rigidbody)rigbodies[j]).useGravity = true;
					((Rigidbody)rigbodies[j]).velocity = Vector3.zero;
					((Rigidbody)rigbodies[j]).angularVelocity = Vector3.zero;
				}
				droping = true;
				grabbed = false;
				grabbing = false;
				StartCoroutine(DelayedCheck());
			}
			else
			{
				// A click on a flipable last card turns it face over and makes it no longer
				// flipable.
				if (flipable && thelast)
				{
					transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
					StartCoroutine(FlipCard());
					flipable = false;
				}
				// A click on a card not in play, outside autoplay, that is not a base or is a
				// colour 4 base starts a deal and records it with true as a stock click.
				if (!playing && !autoplaying && ((thebase && mycolor == 4) || !thebase))
				{
					CreateCardsCanfield.deal3 = true;
					for (i = 0; i < 52; i++)
					{
						CreateCardsCanfield.CardsArray[i].card.SendMessage("SavePosition");
					}
					CreateCardsCanfield.saveGame = true;
					CreateCardsCanfield.MovesArray.Push(true);
					CreateCardsCanfield.Card1Array.Push(CreateCardsCanfield.card1);
					CreateCardsCanfield.Card2Array.Push(CreateCardsCanfield.card2);
					CreateCardsCanfield.Card3Array.Push(CreateCardsCanfield.card3);
					lastclicked = transform;
				}
			}
			// Every release outside an animation clears the held values, even on a card that was
			// not held.
			thenumber = (thesuite = (thecolor = 0));
		}
	}

	/// <summary>
	/// Flips 180 degrees about the up axis over CameraControl.timeAnim seconds, with physics frozen
	/// and a flip sound at a random pitch between 0.75 and 1.5.
	/// </summary>
	public virtual IEnumerator FlipCard()
	{
		float initTime = Time.time;
		Quaternion initrotation = transform.rotation;
		GameController.animating = true;
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<AudioSource>().clip = flip;
		GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		GetComponent<AudioSource>().Play();
		float timeAnim = CameraControl.timeAnim;
		while (Time.time < initTime + timeAnim)
		{
			yield return null;
			float elapsed = Time.time - initTime;
			transform.rotation = initrotation;
			// The card turns from initrotation by the elapsed fraction each frame, and the Rotate
			// after the loop lands it at exactly 180°.
			transform.Rotate(Vector3.up, -180f * elapsed / timeAnim);
		}
		transform.rotation = initrotation;
		transform.Rotate(Vector3.up, -180f);
		droping = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	/// <summary>
	/// Moves in a straight line to destino over CameraControl.timeAnim seconds, then sets it
	/// exactly there; the fly sound plays only for moves longer than 4 units.
	/// </summary>
	public virtual IEnumerator MoveCard(Vector3 destino)
	{
		float initTime = Time.time;
		Vector3 origen = transform.position;
		GameController.animating = true;
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<AudioSource>().clip = fly;
		GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		if (!((transform.position - destino).magnitude <= 4f))
		{
			GetComponent<AudioSource>().Play();
		}
		float timeAnim = CameraControl.timeAnim;
		while (Time.time < initTime + timeAnim)
		{
			yield return null;
			float elapsed = Time.time - initTime;
			transform.position = Vector3.Lerp(origen, destino, elapsed / timeAnim);
		}
		transform.position = destino;
		droping = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	/// <summary>
	/// Counts the move, asks for a game check after 1 second, and ends the settling window 2
	/// seconds later.
	/// </summary>
	public virtual IEnumerator DelayedCheck()
	{
		checklenght = true;
		CreateCardsCanfield.movescounter++;
		yield return new WaitForSeconds(1f);
		CreateCardsCanfield.checkgame = true;
		yield return new WaitForSeconds(2f);
		checklenght = false;
	}

	/// <summary>
	/// Plays at most one drop sound per move, because droping is cleared here.
	/// </summary>
	public virtual void OnCollisionEnter()
	{
		if (droping)
		{
			GetComponent<AudioSource>().clip = drops[GUISettingss.selectionSet];
			GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			droping = false;
		}
	}

	/// <summary>
	/// The Apply and Make methods are message targets; each unboxes its argument into a single
	/// field.
	/// </summary>
	public virtual void ApplyNumber(object tnumber)
	{
		mynumber = RuntimeServices.UnboxInt32(tnumber);
	}

	public virtual void ApplySuite(object tsuite)
	{
		mysuite = RuntimeServices.UnboxInt32(tsuite);
	}

	public virtual void ApplyColor(object tcolor)
	{
		mycolor = RuntimeServices.UnboxInt32(tcolor);
	}

	public virtual void MakeLast(object tlast)
	{
		thelast = RuntimeServices.UnboxBoolean(tlast);
	}

	public virtual void MakeFlipable(object tflip)
	{
		flipable = RuntimeServices.UnboxBoolean(tflip);
	}

	public virtual void MakeBase(object tbase)
	{
		thebase = RuntimeServices.UnboxBoolean(tbase);
	}

	public virtual void MakePlaying(object tplay)
	{
		playing = RuntimeServices.UnboxBoolean(tplay);
	}

	public virtual void MakeHelper(object thelp)
	{
		helper = RuntimeServices.UnboxBoolean(thelp);
	}

	public virtual void MakeReserve(object tresv)
	{
		reserve = RuntimeServices.UnboxBoolean(tresv);
	}

	public virtual void MakeCheck(object tcheck)
	{
		checkparents = RuntimeServices.UnboxBoolean(tcheck);
	}

	/// <summary>
	/// Pushes one entry to each undo stack, in the order UndoMove pops them.
	/// </summary>
	public virtual void SavePosition()
	{
		if (!donotsave)
		{
			donotsave = true;
			positions.Push(transform.position);
			rotations.Push(transform.rotation);
			parents.Push(transform.parent);
			flipables.Push(flipable);
			thelasts.Push(thelast);
			thebases.Push(thebase);
			helpers.Push(helper);
			reserves.Push(reserve);
			players.Push(playing);
			layers.Push(base.gameObject.layer);
			donotsave = false;
		}
	}

	/// <summary>
	/// Waits for any running animation, then lets the card fall under gravity.
	/// </summary>
	public virtual IEnumerator ReleaseReserve()
	{
		while (GameController.animating)
		{
			yield return null;
		}
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		droping = true;
	}

	/// <summary>
	/// Presses a card as a double click so base targets at any distance light up, then, after a
	/// frame, releases it.
	/// </summary>
	public virtual IEnumerator TryAutoPlay()
	{
		if (thenumber == 0)
		{
			autoplaying = true;
			// OnMouseDown's own double-click check runs here, so the next two lines force the
			// double-click state whatever it decided.
			OnMouseDown();
			doubleclicked = true;
			placerange = 200f;
			yield return null;
			// The press can empty a pile, which then draws the reserve top; OnMouseUp waits for that move.
			while (GameController.animating) yield return null;
			// The click branch of OnMouseUp never yields, so it finishes inside this call while
			// autoplaying is still true.
			StartCoroutine(OnMouseUp());
			autoplaying = false;
		}
	}

	public virtual void Main()
	{
	}
}
