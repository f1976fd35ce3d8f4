/*
 * Lets the player drag one card of a 52-card layout with the mouse onto a pile top or a
 * foundation, flip face-down pile tops, ask for a redeal and undo moves. Static fields shared by
 * every card instance describe the held card (rank, suit, colour, transform). Each card's Update
 * compares those with its own values and, if it can take the card, publishes itself as theplace;
 * the held card's OnMouseUp reads that. Before a move, every card snapshots its state onto nine
 * parallel stacks through SavePosition. A failed drop pops that snapshot from all cards, and undo
 * pops and restores it over two frames. MoveCard and FlipCard set GameController.animating, which
 * suspends grabbing, dragging, releases and placement tests until they finish.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ControlCardCruel : MonoBehaviour
{
	/// <summary>
	/// Sound played by FlipCard; fly is played by MoveCard on long moves, and drops is indexed by
	/// GUISettingss.selectionSet when a card lands.
	/// </summary>
	public AudioClip flip;

	public AudioClip fly;

	public AudioClip[] drops;

	/// <summary>
	/// Tint put on both materials of a card that can currently take the held card.
	/// </summary>
	public Color gris;

	private Vector3 screenSpace;

	/// <summary>
	/// World-space gap between the card and the pointer's projected point, so the card keeps the
	/// spot where it was grabbed while dragging.
	/// </summary>
	private Vector3 offset;

	/// <summary>
	/// Position and rotation at the moment of grabbing, used to send the card back when it is
	/// dropped with no place to go.
	/// </summary>
	private Vector3 originalyposition;

	private Quaternion originalrotation;

	private bool grabbed;

	/// <summary>
	/// Shared by all cards: true while any card is held, which also blocks undo.
	/// </summary>
	[NonSerialized]
	public static bool grabbing;

	public int mynumber;

	public int mysuite;

	public int mycolor;

	public bool thelast;

	public bool flipable;

	public bool thebase;

	public bool playing;

	public bool helper;

	public Transform cardsRoot;

	/// <summary>
	/// Rank of the held card; 0 means no card is held and turns every placement test off.
	/// </summary>
	[NonSerialized]
	public static int thenumber;

	[NonSerialized]
	public static bool thebasegrabed;

	[NonSerialized]
	public static int thesuite;

	[NonSerialized]
	public static int thecolor;

	[NonSerialized]
	public static Transform thecard;

	/// <summary>
	/// placeable, theplace, placeoffset and mainbaseplace are written by a card that can take the
	/// held card in its Update and read by the held card's OnMouseUp.
	/// </summary>
	[NonSerialized]
	public static bool placeable;

	[NonSerialized]
	public static Transform theplace;

	[NonSerialized]
	public static float placeoffset;

	private bool checksons;

	private bool checkparents;

	[NonSerialized]
	public static bool mainbaseplace;

	private float doubleclickTime;

	private float clickTime;

	private bool doubleclicked;

	[NonSerialized]
	public static float placerange;

	/// <summary>
	/// Nine parallel undo stacks, one entry each per snapshot; SavePosition pushes to all of them
	/// and PopAllPiles and UndoMove pop from all of them, so their lengths stay equal.
	/// </summary>
	private Array positions;

	private Array rotations;

	private Array parents;

	private Array flipables;

	private Array thelasts;

	private Array thebases;

	private Array helpers;

	private Array players;

	private Array layers;

	/// <summary>
	/// Guard so a SavePosition call arriving while a snapshot is being pushed cannot push a second,
	/// partial one.
	/// </summary>
	private bool donotsave;

	[NonSerialized]
	public static Transform lastclicked;

	/// <summary>
	/// Set between the two frames of UndoMove so Update does not recompute thelast from a
	/// half-restored hierarchy.
	/// </summary>
	private bool bypasslast;

	/// <summary>
	/// Set after a card is placed, moved or flipped, so that only its next collision plays a drop
	/// sound.
	/// </summary>
	private bool droping;

	[NonSerialized]
	public static bool checklenght;

	private Texture2D temptext;

	[NonSerialized]
	public static bool undoing;

	/// <summary>
	/// clickTime starts far in the past, so the first press can never count as a double-click.
	/// </summary>
	public ControlCardCruel () {
		doubleclickTime = 0.5f;
		clickTime = -999f;
	}

	static ControlCardCruel () {}

	public virtual void Start ()
	{
		// Every card's Start resets the shared statics, so a new scene begins with no card held
		// and the normal range of 2.
		undoing = false;
		grabbing = false;
		thenumber = 0;
		thebasegrabed = false;
		thesuite = 0;
		thecolor = 0;
		placeoffset = 0.4f;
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
		players = new Array();
		layers = new Array();
		donotsave = false;
		bypasslast = false;
		droping = false;
		checklenght = false;
		// Keeps the material's original bump map, so Update can put it back after removing it
		// while the card is tinted.
		if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
			temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
	}

	/// <summary>
	/// While a card is held, every card and base tests whether it can take it; the last one in update
	/// order that passes becomes the place and is tinted. A pile top takes the card one rank lower of
	/// its suit within 2 units; a foundation (its base or its top card) takes the next rank of its
	/// suit, carrying nothing, within placerange (200 after a double click).
	/// </summary>
	public virtual void Update ()
	{
		float movedist = 0f;
		bool single = false;
		// Example: selectionSet 2 gives noalpha 3, one of the two sets whose bump map is swapped
		// out.
		int noalpha = GUISettingss.selectionSet + 1;
		if (!GameController.animating)
		{
			if (ControlCardCruel.thenumber != 0)
			{
				// Distance from the held card to this card, tested against 2 for a pile top and
				// against placerange for a foundation.
				movedist = (ControlCardCruel.thecard.position - this.transform.position).magnitude;
				// A foundation only takes a card that carries no other cards on it.
				single = ControlCardCruel.thecard.childCount == 0;
			}
			// A card taken from a foundation (thebasegrabed) does not go back to a pile.
			bool onpile = ControlCardCruel.thenumber != 0 && this.thelast && !this.thebase && this.transform.childCount == 0 && !ControlCardCruel.thebasegrabed && ControlCardCruel.thesuite == this.mysuite && ControlCardCruel.thenumber == this.mynumber - 1 && !(movedist >= 2f);
			bool onfoundation = ControlCardCruel.thenumber != 0 && this.thebase && single && ControlCardCruel.thesuite == this.mysuite && ControlCardCruel.thenumber == this.mynumber + 1 && !(movedist >= ControlCardCruel.placerange);
			if (onpile || onfoundation)
			{
				// Sets 3 and 5 take the bump map off while tinted, so the tint shows.
				if (noalpha == 3 || noalpha == 5)
				{
					if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
					{
						this.temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
					}
					this.GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
				}
				// Both material slots are tinted; the else branch sets them back to white every
				// frame in which this card cannot take the held card.
				this.GetComponent<Renderer>().materials[0].color = this.gris;
				this.GetComponent<Renderer>().materials[1].color = this.gris;
				ControlCardCruel.placeable = true;
				ControlCardCruel.theplace = this.transform;
				// OnMouseUp adds placeoffset to x: a pile card lands beside the one it covers, a
				// foundation card on it, and mainbaseplace makes it a foundation card.
				ControlCardCruel.placeoffset = onpile ? 0.4f : 0f;
				ControlCardCruel.mainbaseplace = onfoundation;
			}
			else
			{
				this.GetComponent<Renderer>().materials[0].color = Color.white;
				this.GetComponent<Renderer>().materials[1].color = Color.white;
				// Outside the scene named "Game" the bump map and grey base colour are left
				// unchanged.
				if ((noalpha == 3 || noalpha == 5) && Application.loadedLevelName == "Game")
				{
					this.GetComponent<Renderer>().material.SetTexture("_BumpMap", this.temptext);
					// The grey level depends on the set: 0.672 for set 3 and 0.709 for set 5.
					this.GetComponent<Renderer>().material.color = (noalpha == 3) ? new Color(0.672f, 0.672f, 0.672f, 1f) : new Color(0.709f, 0.709f, 0.709f, 1f);
				}
			}
			// A playing card is the last of its pile exactly while nothing covers it (a redeal leaves
			// old pile tops inside the new piles). bypasslast holds this off between the two frames of
			// an undo.
			if (this.playing && !this.bypasslast)
			{
				this.thelast = this.transform.childCount == 0;
			}
			// The same keys and conditions as CreateCardsCruel's undo, in the same frame, so the cards
			// and the deal bookkeeping go back together.
			if (!CreateCardsCruel.finished && Application.loadedLevelName == "Game" && !ControlCardCruel.grabbing && !CreateCardsCruel.dealing)
			{
				if (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && (Input.GetKey("left cmd") || Input.GetKey("right cmd") || Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))))
				{
					// Every card runs its own UndoMove, so the same key press restores the whole
					// layout at once.
					this.StartCoroutine(this.UndoMove());
				}
			}
		}
	}

	public virtual IEnumerator UndoMove ()
	{
		undoing = true;
		// Frame one restores position and rotation with the card unparented and its children
		// detached, so moving it cannot drag the cards stacked on it.
		if (this.positions.length > 0 && this.rotations.length > 0)
		{
			this.transform.parent = null;
			this.transform.DetachChildren();
			this.transform.position = (Vector3)this.positions.Pop();
			this.transform.rotation = (Quaternion)this.rotations.Pop();
			// Zeroing both velocities stops the physics from carrying the restored card away from
			// its snapshot position.
			this.GetComponent<Rigidbody>().velocity = Vector3.zero;
			this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			this.bypasslast = true;
		}
		// Waiting one frame lets every card finish frame one first; assigning Transform.parent
		// afterwards keeps each card's restored world position.
		yield return null;
		if (this.parents.length > 0 && this.flipables.length > 0)
		{
			// The remaining stacks are popped without their own length checks; they stay in step
			// because SavePosition always pushes all nine together.
			this.transform.parent = (Transform)this.parents.Pop();
			this.flipable = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.flipables.Pop());
			this.thelast = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.thelasts.Pop());
			this.thebase = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.thebases.Pop());
			this.helper = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.helpers.Pop());
			this.playing = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.players.Pop());
			this.gameObject.layer = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(this.layers.Pop());
			this.bypasslast = false;
		}
		undoing = false;
	}

	/// <summary>
	/// Discards the newest snapshot without applying it; OnMouseUp sends this to all 52 cards when
	/// a drag ends with no place to go.
	/// </summary>
	public virtual void PopAllPiles ()
	{
		this.positions.Pop();
		this.rotations.Pop();
		this.parents.Pop();
		this.flipables.Pop();
		this.thelasts.Pop();
		this.thebases.Pop();
		this.helpers.Pop();
		this.players.Pop();
		this.layers.Pop();
	}

	public virtual void OnMouseDown ()
	{
		if (undoing)
			return;
		if (!GameController.animating)
		{
			// Any press on a playing pile top records an undo point, including face-down ones that
			// will only be flipped; only a failed drag removes it again.
			if (this.thelast && this.playing && !this.grabbed)
			{
				int cardIndex = 0;
				while (cardIndex < 52)
				{
					// SendMessage calls SavePosition on each of the 52 cards, so the whole layout
					// is stored for this move.
					CreateCardsCruel.CardsArray[cardIndex].card.SendMessage("SavePosition");
					cardIndex++;
				}
				CreateCardsCruel.saveGame = true;
				// false marks an ordinary move; a redeal pushes true instead.
				CreateCardsCruel.MovesArray.Push(false);
				// QuantArray stores how many helper entries are copied next, so that a failed drop
				// or undo knows how many to pop from HelpingArray.
				CreateCardsCruel.QuantArray.Push(CreateCardsCruel.HelperArray.length);
				int length = CreateCardsCruel.HelperArray.length;
				int helperIndex = 0;
				while (helperIndex < length)
				{
					// Copied from last to first, so that popping HelpingArray returns them in
					// their original order.
					CreateCardsCruel.HelpingArray.Push(CreateCardsCruel.HelperArray[length - 1 - helperIndex]);
					helperIndex++;
				}
				ControlCardCruel.lastclicked = this.transform;
			}
			if (this.thelast && !this.flipable && this.playing && !this.grabbed)
			{
				ControlCardCruel.placeable = false;
				this.originalyposition = this.transform.position;
				this.originalrotation = this.transform.rotation;
				Component[] componentsInChildren = this.GetComponentsInChildren(typeof(Rigidbody));
				int bodyIndex = 0;
				for (; bodyIndex < componentsInChildren.Length; bodyIndex++)
				{
					((Rigidbody)componentsInChildren[bodyIndex]).useGravity = false;
					((Rigidbody)componentsInChildren[bodyIndex]).velocity = Vector3.zero;
					((Rigidbody)componentsInChildren[bodyIndex]).angularVelocity = Vector3.zero;
				}
				Vector3 position = this.transform.position;
				// Lifts the card to height 1 above the layout and keeps it there for the whole
				// drag.
				position.y = 1f;
				this.transform.position = position;
				if (this.gameObject.layer == 9)
				{
					// Layer 10 while held; OnMouseUp puts a placed card back on layer 9.
					this.gameObject.layer = 10;
				}
				this.screenSpace = Camera.main.WorldToScreenPoint(this.transform.position);
				// The depth is corrected by the pointer's vertical distance from the card times
				// 0.03 times the cotangent of CameraControl.y in degrees. Example: at 45 degrees,
				// 100 pixels above the card adds 3 units.
				float z = this.screenSpace.z + (Input.mousePosition.y - this.screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
				this.offset = this.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));
				ControlCardCruel.thenumber = this.mynumber;
				// These statics let every other card's Update judge this card as the one being
				// held.
				ControlCardCruel.thebasegrabed = this.thebase;
				ControlCardCruel.thesuite = this.mysuite;
				ControlCardCruel.thecolor = this.mycolor;
				ControlCardCruel.thecard = this.transform;
				this.grabbed = true;
				ControlCardCruel.grabbing = true;
			}
		}
		// A second press within 0.5 seconds of the last release counts as a double-click and
		// widens placerange from 2 to 200, so the card's foundation can accept it from anywhere.
		if (!(UnityEngine.Time.time >= this.clickTime + this.doubleclickTime) && !this.doubleclicked)
		{
			this.doubleclicked = true;
			ControlCardCruel.placerange = 200f;
		}
		else
		{
			this.doubleclicked = false;
		}
	}

	public virtual void OnMouseDrag ()
	{
		if (undoing)
			return;
		if (this.grabbed && !GameController.animating)
		{
			// Same depth correction as in OnMouseDown; only x and z follow the pointer, and y
			// stays pinned at 1.
			float z = this.screenSpace.z + (Input.mousePosition.y - this.screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
			Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, z);
			Vector3 target = Camera.main.ScreenToWorldPoint(position) + this.offset;
			Vector3 position2 = this.transform.position;
			position2.y = 1f;
			this.transform.position = position2;
			position2 = this.transform.position;
			position2.x = target.x;
			this.transform.position = position2;
			position2 = this.transform.position;
			position2.z = target.z;
			this.transform.position = position2;
		}
	}

	public virtual IEnumerator OnMouseUp ()
	{
		if (undoing)
		{
			yield break;
		}
		// Release time starts the 0.5-second double-click window tested in OnMouseDown.
		this.clickTime = UnityEngine.Time.time;
		// The double-click flag is cleared on release, so a further quick click counts as a
		// double-click again, as in the other variants.
		if (this.doubleclicked)
			this.doubleclicked = false; 
		if (!GameController.animating)
		{
			if (this.grabbed)
			{
				if (ControlCardCruel.placeable)
				{
					// Parenting to theplace makes the card move with the card or base it lands on.
					this.transform.parent = ControlCardCruel.theplace;
					this.gameObject.layer = 9;
					Vector3 destpos = ControlCardCruel.theplace.position;
					// Example: placeoffset 0.4 puts a pile card 0.4 units along x from the card it
					// covers; 0 puts a foundation card directly on top.
					destpos.x = destpos.x + ControlCardCruel.placeoffset;
					StartCoroutine(MoveCard(destpos));
					if (ControlCardCruel.mainbaseplace)
					{
						this.thebase = true;
						ControlCardCruel.mainbaseplace = false;
					}
					else
					{
						this.thebase = false;
					}
					this.checkparents = true;
					this.helper = false;
				}
				else
				{
					// Farther than 2.5 units the card flies back with MoveCard; closer, it snaps
					// back at once.
					if (!((this.originalyposition - this.transform.position).magnitude <= 2.5f)) 
						StartCoroutine(MoveCard(this.originalyposition));
					else
						this.transform.position = this.originalyposition;
					
					// Pop all piles
					int cardIndex = 0;
					// The failed drop is not a move, so the snapshot taken in OnMouseDown is
					// removed from every card and from the shared move and helper stacks.
					while (cardIndex < 52)
					{
						CreateCardsCruel.CardsArray[cardIndex].card.SendMessage("PopAllPiles");
						cardIndex = 1 + cardIndex;
					}
					CreateCardsCruel.MovesArray.Pop();
					// Pops exactly the number of helper entries that OnMouseDown recorded for this
					// snapshot.
					int helperCount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(CreateCardsCruel.QuantArray.Pop());
					int helperIndex = 0;
					while (helperIndex < helperCount)
					{
						CreateCardsCruel.HelpingArray.Pop();
						helperIndex++;
					}
					
				}
			
				Vector3 position = this.transform.position;
				position.y = 1f;
				this.transform.position = position;
				// Resets the double-click range and the place flag, so the next drag starts from
				// the normal 2-unit range.
				ControlCardCruel.placerange = 2f;
				ControlCardCruel.placeable = false;
				this.transform.rotation = this.originalrotation;
				// Gravity is only turned back on after MoveCard has finished, so the card falls at
				// its destination and not along the way.
				while (GameController.animating) { yield return null; }
				Component[] componentsInChildren = this.GetComponentsInChildren(typeof(Rigidbody));
				int bodyIndex = 0;
				for (; bodyIndex < componentsInChildren.Length; bodyIndex++)
				{
					((Rigidbody)componentsInChildren[bodyIndex]).useGravity = true;
					((Rigidbody)componentsInChildren[bodyIndex]).velocity = Vector3.zero;
					((Rigidbody)componentsInChildren[bodyIndex]).angularVelocity = Vector3.zero;
				}
				
				this.droping = true;
				// DelayedCheck counts the move and, one second later, sets the game-state check
				// flag.
				this.grabbed = false;
				ControlCardCruel.grabbing = false;
				StartCoroutine(DelayedCheck());
				
			}
			else
			{
				// A click on a face-down pile top flips it instead of grabbing it.
				if (this.flipable && this.thelast)
				{
					Vector3 position2 = this.transform.position;
					position2.y = 1f;
					this.transform.position = position2;
					StartCoroutine(FlipCard());
					this.flipable = false;
				}
				// A click on a non-playing card requests a redeal; a base card does so only when
				// mycolor is 4.
				if (!this.playing && (this.thebase && this.mycolor == 4 || !this.thebase))
				{
					CreateCardsCruel.redeal = true;
					int cardIndex = 0;
					while (cardIndex < 52)
					{
						CreateCardsCruel.CardsArray[cardIndex].card.SendMessage("SavePosition");
						cardIndex++;
					}
					CreateCardsCruel.saveGame = true;
					CreateCardsCruel.MovesArray.Push(true);
					CreateCardsCruel.QuantArray.Push(CreateCardsCruel.HelperArray.length);
					int length = CreateCardsCruel.HelperArray.length;
					int helperIndex = 0;
					while (helperIndex < length)
					{
						CreateCardsCruel.HelpingArray.Push(CreateCardsCruel.HelperArray[length - 1 - helperIndex]);
						helperIndex++;
					}
					ControlCardCruel.lastclicked = this.transform;
				}
			}
			// Clearing the held card's rank to 0 switches off every card's placement test in
			// Update.
			ControlCardCruel.thenumber = 0;
			ControlCardCruel.thebasegrabed = false;
			ControlCardCruel.thesuite = 0;
			ControlCardCruel.thecolor = 0;
		}
	}

	public virtual IEnumerator FlipCard ()
	{
		float startTime = UnityEngine.Time.time;
		Quaternion rotation = this.transform.rotation;
		GameController.animating = true;
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<AudioSource>().clip = this.flip;
		this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		this.GetComponent<AudioSource>().Play();
		// Rotation is recomputed from the starting rotation each frame. Example: with duration
		// 0.5, at 0.25 seconds the card is turned -90 degrees about its local up axis.
		float duration = CameraControl.timeAnim;
		while (UnityEngine.Time.time < startTime + duration)
		{
			yield return null;
			float elapsed = UnityEngine.Time.time - startTime;
			this.transform.rotation = rotation;
			this.transform.Rotate(Vector3.up, -180f * elapsed / duration);
		}
		// The final rotation is set to exactly -180 degrees, because the last frame usually ends
		// before the full duration is reached.
		this.transform.rotation = rotation;
		this.transform.Rotate(Vector3.up, -180f);
		this.droping = true;
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	public virtual IEnumerator MoveCard (Vector3 destino)
	{
		float startTime = UnityEngine.Time.time;
		Vector3 position = this.transform.position;
		GameController.animating = true;
		// The card is kinematic while animated, so physics cannot push it off the lerp path.
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<AudioSource>().clip = this.fly;
		this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		// The fly sound is played only for moves longer than 4 units; short snaps are silent.
		if (!((this.transform.position - destino).magnitude <= 4f))
		{
			this.GetComponent<AudioSource>().Play();
		}
		float duration = CameraControl.timeAnim;
		while (UnityEngine.Time.time < startTime + duration)
		{
			yield return null;
			float elapsed = UnityEngine.Time.time - startTime;
			// Linear interpolation by elapsed time. Example: halfway through the duration, the
			// card is midway between start and destination.
			this.transform.position = Vector3.Lerp(position, destino, elapsed / duration);
		}
		this.transform.position = destino;
		this.droping = true;
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.GetComponent<Rigidbody>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		this.GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	public virtual IEnumerator DelayedCheck ()
	{
		// checklenght stays true for three seconds after a drop; checkgame is raised after the
		// first second.
		ControlCardCruel.checklenght = true;
		CreateCardsCruel.movescounter++;
		yield return new WaitForSeconds(1);
		CreateCardsCruel.checkgame = true;
		yield return new WaitForSeconds(2);
		ControlCardCruel.checklenght = false;
	}

	public virtual void OnCollisionEnter ()
	{
		if (this.droping)
		{
			// Plays the drop sound of the current set once; droping is cleared, so later contacts
			// stay silent.
			this.GetComponent<AudioSource>().clip = this.drops[GUISettingss.selectionSet];
			this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
			this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			this.GetComponent<AudioSource>().Play();
			this.droping = false;
		}
	}

	/// <summary>
	/// Each Apply and Make method receives a boxed value, as sent by SendMessage, and unboxes it
	/// into one field.
	/// </summary>
	public virtual void ApplyNumber (object tnumber)
	{
		this.mynumber = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(tnumber);
	}

	public virtual void ApplySuite (object tsuite)
	{
		this.mysuite = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(tsuite);
	}

	public virtual void ApplyColor (object tcolor)
	{
		this.mycolor = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(tcolor);
	}

	public virtual void MakeLast (object tlast)
	{
		this.thelast = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(tlast);
	}

	public virtual void MakeFlipable (object tflip)
	{
		this.flipable = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(tflip);
	}

	public virtual void MakeBase (object tbase)
	{
		this.thebase = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(tbase);
	}

	public virtual void MakePlaying (object tplay)
	{
		this.playing = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(tplay);
	}

	public virtual void MakeHelper (object thelp)
	{
		this.helper = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(thelp);
	}

	public virtual void SavePosition ()
	{
		// Captures the full card state, including parent and layer, so that UndoMove can rebuild
		// the hierarchy as well as the positions.
		if (!this.donotsave)
		{
			this.donotsave = true;
			this.positions.Push(this.transform.position);
			this.rotations.Push(this.transform.rotation);
			this.parents.Push(this.transform.parent);
			this.flipables.Push(this.flipable);
			this.thelasts.Push(this.thelast);
			this.thebases.Push(this.thebase);
			this.helpers.Push(this.helper);
			this.players.Push(this.playing);
			this.layers.Push(this.gameObject.layer);
			this.donotsave = false;
		}
	}

	/// <summary>
	/// Only runs when no card is held, with thenumber 0, and no deal is running; it simulates a
	/// double-click so the card goes to its foundation within range 200.
	/// </summary>
	public virtual IEnumerator TryAutoPlay ()
	{
		// A redeal asks for Auto Play before its deal ends; a card taken up between two of the
		// deal's moves would be released while the next one runs, which OnMouseUp ignores, and
		// stay held.
		if (ControlCardCruel.thenumber == 0 && !CreateCardsCruel.dealing)
		{
			// Runs the real press handler, so that the undo snapshot and grab happen as for a
			// mouse press.
			this.OnMouseDown();
			this.doubleclicked = true;
			ControlCardCruel.placerange = 200f;
			// One frame lets every card's Update, with range 200, mark the foundation that can
			// take this card before the release reads placeable.
			yield return null;
			StartCoroutine(this.OnMouseUp());
		}
	}

	public virtual void Main ()
	{
	}
}
