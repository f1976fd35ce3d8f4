/*
 * Runs drag-and-drop for one Freecell card. Each instance is both a draggable card and, every
 * frame, a possible drop target. On mouse down the held card publishes its rank, suit, color and
 * transform through static fields. Every other instance's Update compares itself against those
 * values, tints itself, and claims the static placeable, theplace and placeoffset slots. On
 * release the card reparents under theplace and animates there through MoveCard, or goes back to
 * where it was grabbed. Before each grab all 52 cards push a snapshot onto per-card stacks;
 * UndoMove pops one, and PopAllPiles discards one after a failed drop.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 219, 618

[System.Serializable]
public class ControlCardFreecell : MonoBehaviour
{
	public AudioClip flip;
	private UnityEngine.Vector3 screenSpace;
	private UnityEngine.Vector3 offset;
	/// <summary>
	/// Pose at the moment of grabbing, used to send the card back when the drop finds no target.
	/// </summary>
	private UnityEngine.Vector3 originalyposition;
	private UnityEngine.Quaternion originalrotation;
	private bool grabbed;
	public static bool grabbing;
	public AudioClip fly;
	public AudioClip[] drops;
	public int mynumber;
	public int mysuite;
	/// <summary>
	/// Cards with value 1 or 2 can be grabbed; bases use 0, 3 and 4, and each of those gets a
	/// different target rule in Update.
	/// </summary>
	public int mycolor;
	public bool thelast;
	public bool thebase;
	public bool helper;
	public Color gris;
	public Transform cardsRoot;
	/// <summary>
	/// Zero means nothing is held; otherwise it is the held card's rank, and targets compare their
	/// own mynumber against it.
	/// </summary>
	public static int thenumber;
	public static int thesuite;
	public static int thecolor;
	public static Transform thecard;
	public static bool placeable;
	public static Transform theplace;
	/// <summary>
	/// Distance subtracted from the destination z on drop: 1 when stacking on a card, 0 when
	/// dropping onto a base.
	/// </summary>
	public static int placeoffset;
	private bool checksons;
	private bool checkparents;
	public static bool mainbaseplace;
	public static bool secondarybaseplace;
	private float doubleclickTime;
	private float clickTime;
	private bool doubleclicked;
	/// <summary>
	/// Maximum distance for the same-suit base rule: 2 normally, 200 after a double-click or
	/// auto-play, so a matching base anywhere on the table qualifies.
	/// </summary>
	public static float placerange;
	/// <summary>
	/// These eight stacks are parallel: SavePosition pushes one entry to each, and UndoMove and
	/// PopAllPiles pop them together, so their lengths must stay equal.
	/// </summary>
	private UnityScript.Lang.Array positions;
	private UnityScript.Lang.Array rotations;
	private UnityScript.Lang.Array parents;
	private UnityScript.Lang.Array thelasts;
	private UnityScript.Lang.Array thebases;
	private UnityScript.Lang.Array helpers;
	private UnityScript.Lang.Array layers;
	private UnityScript.Lang.Array kinematics;
	private bool donotsave;
	public static Transform lastclicked;
	/// <summary>
	/// Set by UndoMove between its two frames so Update does not mark the detached card as last.
	/// </summary>
	private bool bypasslast;
	/// <summary>
	/// True from a drop until the first collision with a body outside the card's own hierarchy,
	/// which plays the landing sound.
	/// </summary>
	private bool droping;
	public static bool checklenght;
	/// <summary>
	/// Count of rigidbodies under the held card, itself included, so a single card counts as 1.
	/// </summary>
	public static int dragcount;
	/// <summary>
	/// Saved bump map, restored when the highlight is removed under selection sets 3 and 5.
	/// </summary>
	private Texture2D temptext;

	public ControlCardFreecell()
	{
		this.doubleclickTime = 0.5f;
		// Starts far in the past so the very first click can never count as a double-click.
		this.clickTime = -999;
	}

	static ControlCardFreecell()
	{
	}

	/// <summary>
	/// Each instance resets the shared statics here, so their values after loading come from
	/// whichever card starts last; all eight start with the same values.
	/// </summary>
	public virtual void  Start()
	{
		ControlCardFreecell.grabbing = false;
		ControlCardFreecell.thenumber = 0;
		ControlCardFreecell.thesuite = 0;
		ControlCardFreecell.thecolor = 0;
		ControlCardFreecell.placeoffset = 1;
		this.checksons = true;
		this.checkparents = false;
		ControlCardFreecell.mainbaseplace = false;
		ControlCardFreecell.secondarybaseplace = false;
		ControlCardFreecell.placerange = 2.0f;
		this.positions = new UnityScript.Lang.Array();
		this.rotations = new UnityScript.Lang.Array();
		this.parents = new UnityScript.Lang.Array();
		this.thelasts = new UnityScript.Lang.Array();
		this.thebases = new UnityScript.Lang.Array();
		this.helpers = new UnityScript.Lang.Array();
		this.layers = new UnityScript.Lang.Array();
		this.kinematics = new UnityScript.Lang.Array();
		this.donotsave = false;
		this.bypasslast = false;
		this.droping = false;
		ControlCardFreecell.checklenght = false;
		ControlCardFreecell.dragcount = 0;
		// Caches the bump map before any highlight removes it.
		if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
		{
			this.temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
		}
	}

	public virtual void  Update()
	{
		float movedist = 0f;
		bool someonehere = false;
		// Values 3 and 5 get special tint handling: the bump map is removed while highlighted and
		// a grey base color is restored afterwards.
		int noalpha = GUISettingss.selectionSet + 1;
		ControlCardFreecell parentscript;
		if (!GameController.animating)
		{
			// movedist is this card's distance to the held card; someonehere stays true only while
			// the held card carries no children, meaning a single card is being dragged.
			if (ControlCardFreecell.thenumber != 0)
			{
				movedist = (ControlCardFreecell.thecard.position - this.transform.position).magnitude;
				someonehere = true;
				if (ControlCardFreecell.thecard.childCount > 0)
				{
					someonehere = false;
				}
				ControlCardFreecell.dragcount = ControlCardFreecell.thecard.GetComponentsInChildren(typeof(Rigidbody)).Length;
			}
			// Tableau card as a target. The held rank must be exactly one lower, of a different
			// color, within 2 units, and this card must have no children. The stack may exceed
			// emptybases by at most one: with emptybases 2, up to 3 cards may move.
			if (this.thelast && !(this.thebase || this.helper))
			{
				if (ControlCardFreecell.thenumber != 0 && ControlCardFreecell.thenumber == this.mynumber - 1 && ControlCardFreecell.thecolor != this.mycolor && !(movedist >= 2.0f) && this.transform.childCount == 0 && ControlCardFreecell.dragcount <= (CreateCardsFreecell.emptybases + 1))
				{
					if (noalpha == 3 || noalpha == 5)
					{
						if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
						{
							this.temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
						}
						this.GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
					}
					// The highlight tints both materials, and the card claims the shared drop
					// slot. If several cards qualify in one frame, the last one to run Update
					// wins.
					this.GetComponent<Renderer>().materials[0].color = this.gris;
					this.GetComponent<Renderer>().materials[1].color = this.gris;
					ControlCardFreecell.placeable = true;
					ControlCardFreecell.theplace = this.transform;
					ControlCardFreecell.placeoffset = 1;
					ControlCardFreecell.mainbaseplace = false;
					ControlCardFreecell.secondarybaseplace = false;
				}
				else
				{
					// Outside the target condition the card returns to white; under sets 3 and 5
					// in the Game scene it gets its grey tint and bump map back.
					this.GetComponent<Renderer>().materials[0].color = Color.white;
					this.GetComponent<Renderer>().materials[1].color = Color.white;
					if (noalpha == 3 || noalpha == 5)
					{
						if (UnityEngine.Application.loadedLevelName == "Game")
						{
							if (noalpha == 3)
							{
								this.GetComponent<Renderer>().material.color = new Color(0.672f, 0.672f, 0.672f, 1.0f);
							}
							if (noalpha == 5)
							{
								this.GetComponent<Renderer>().material.color = new Color(0.709f, 0.709f, 0.709f, 1.0f);
							}
							this.GetComponent<Renderer>().material.SetTexture("_BumpMap", this.temptext);
						}
					}
				}
			}
			if (this.thebase)
			{
				// Base as a target, in three cases. First, same suit and rank one higher than this
				// base, within placerange, with a single card held; a card dropped there becomes
				// thebase itself, so a 5 stacks on a 4. Second, an empty mycolor 4 slot within 2
				// units, with a single card held. Third, an empty mycolor 3 column within 2 units,
				// with dragcount no greater than emptybases.
				if (ControlCardFreecell.thenumber != 0 && (ControlCardFreecell.thesuite == this.mysuite && ControlCardFreecell.thenumber == this.mynumber + 1 && !(movedist >= ControlCardFreecell.placerange) && someonehere != false || (this.mycolor == 4 && this.transform.childCount == 0 && someonehere != false && movedist < 2.0f || this.mycolor == 3 && this.transform.childCount == 0 && !(movedist >= 2.0f) && ControlCardFreecell.dragcount <= CreateCardsFreecell.emptybases)))
				{
					if (noalpha == 3 || noalpha == 5)
					{
						if (this.GetComponent<Renderer>().material.GetTexture("_BumpMap"))
						{
							this.temptext = (Texture2D)this.GetComponent<Renderer>().material.GetTexture("_BumpMap");
						}
						this.GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
					}
					this.GetComponent<Renderer>().materials[0].color = this.gris;
					this.GetComponent<Renderer>().materials[1].color = this.gris;
					ControlCardFreecell.placeable = true;
					ControlCardFreecell.theplace = this.transform;
					// Offset 0 puts the dropped card directly over the base instead of one step
					// down the column.
					ControlCardFreecell.placeoffset = 0;
					// mainbaseplace makes the dropped card a base; secondarybaseplace makes it a
					// helper.
					if (this.mycolor < 3)
					{
						ControlCardFreecell.mainbaseplace = true;
					}
					else
					{
						ControlCardFreecell.mainbaseplace = false;
					}
					if (this.mycolor == 4)
					{
						ControlCardFreecell.secondarybaseplace = true;
					}
					else
					{
						ControlCardFreecell.secondarybaseplace = false;
					}
				}
				else
				{
					this.GetComponent<Renderer>().materials[0].color = Color.white;
					this.GetComponent<Renderer>().materials[1].color = Color.white;
					if (noalpha == 3 || noalpha == 5)
					{
						if (UnityEngine.Application.loadedLevelName == "Game")
						{
							this.GetComponent<Renderer>().material.SetTexture("_BumpMap", this.temptext);
							if (noalpha == 3)
							{
								this.GetComponent<Renderer>().material.color = new Color(0.672f, 0.672f, 0.672f, 1.0f);
							}
							if (noalpha == 5)
							{
								this.GetComponent<Renderer>().material.color = new Color(0.709f, 0.709f, 0.709f, 1.0f);
							}
						}
					}
				}
			}
			// A childless card becomes last, except while an undo is halfway through.
			if (!this.bypasslast && this.transform.childCount == 0)
			{
				this.thelast = true;
			}
			// An empty-column base counts as last only while it is empty; the tidying block below
			// freezes rigidbodies that are not last.
			if (this.thebase && this.mycolor == 3)
			{
				if (this.transform.childCount == 0)
				{
					this.thelast = true;
				}
				else
				{
					this.thelast = false;
				}
			}
			// Extends the draggable run upward. If the parent card is one rank higher and of the
			// other color, it becomes last too, so grabbing it carries this child along. Example:
			// a 7 on an 8 of the other color marks the 8.
			if (this.thelast && !(this.thebase || this.helper))
			{
				if (this.transform.parent && this.transform.parent.name == "Card Freecell(Clone)")
				{
					parentscript = (ControlCardFreecell)this.transform.parent.GetComponent(typeof(ControlCardFreecell));
					if (parentscript.mycolor != this.mycolor && parentscript.mynumber == this.mynumber + 1)
					{
						parentscript.thelast = true;
					}
				}
			}
			if (!CreateCardsFreecell.finished && UnityEngine.Application.loadedLevelName == "Game" && !ControlCardFreecell.grabbing)
			{
				// Undo needs no card held, the game unfinished and the Game scene. Every instance
				// starts its own UndoMove, so all cards step back one snapshot in the same frame.
				if (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && (Input.GetKey("left cmd") || Input.GetKey("right cmd") || Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))))
				{
					this.StartCoroutine(this.UndoMove());
				}
			}
		}
		// Column tidying for empty-column bases. It finds the nearest z (nearestz, starting at 15)
		// and the highest local y (highesty, starting at -5) among the stacked cards, then shifts
		// every card 0.01 in z per frame and levels them to highesty.
		if (ControlCardFreecell.checklenght && ControlCardFreecell.thenumber == 0 && !GameController.animating && !this.droping && this.thebase && this.mycolor == 3)
		{
			Component[] columncards = this.GetComponentsInChildren(typeof(UnityEngine.Transform));
			float nearestz = 15.0f;
			float highesty = -5.0f;
			foreach (var ccard in columncards)
			{
				var cardtransform = (UnityEngine.Transform)ccard;
				var cardparent = cardtransform.parent;
				if (cardparent != null && cardparent.name == "Card Freecell(Clone)")
				{
					if (cardtransform.position.z < nearestz)
					{
						nearestz = cardtransform.position.z;
					}
				}
				if (cardparent != null && cardparent.name == "Card Freecell(Clone)")
				{
					if (cardtransform.localPosition.y > highesty)
					{
						highesty = cardtransform.localPosition.y;
					}
				}
			}
			// Columns nearer than z 9 creep back 0.01 per frame, and those beyond 9.5 creep
			// forward. Between 9 and 9.5 nothing moves, which lets the column settle.
			if (nearestz < 9)
			{
				foreach (var ccard in columncards)
				{
					var cardtransform = (UnityEngine.Transform)ccard;
					var cardparent = cardtransform.parent;
					if (cardparent != null && cardparent.name == "Card Freecell(Clone)")
					{
						UnityEngine.Vector3 localpos = cardtransform.localPosition;
						localpos.y = highesty;
						cardtransform.localPosition = localpos;
						UnityEngine.Vector3 worldpos = cardtransform.position;
						worldpos.z = cardtransform.position.z + 0.01f;
						cardtransform.position = worldpos;
					}
				}
			}
			if (nearestz > 9.5f)
			{
				foreach (var ccard in columncards)
				{
					var cardtransform = (UnityEngine.Transform)ccard;
					var cardparent = cardtransform.parent;
					if (cardparent != null && cardparent.name == "Card Freecell(Clone)")
					{
						UnityEngine.Vector3 localpos = cardtransform.localPosition;
						localpos.y = highesty;
						cardtransform.localPosition = localpos;
						UnityEngine.Vector3 worldpos = cardtransform.position;
						worldpos.z = cardtransform.position.z - 0.01f;
						cardtransform.position = worldpos;
						// Keeps pulled-forward cards from sinking below local y -0.833.
						if (cardtransform.localPosition.y < -0.833f)
						{
							UnityEngine.Vector3 clampedpos = cardtransform.localPosition;
							clampedpos.y = -0.833f;
							cardtransform.localPosition = clampedpos;
						}
					}
				}
			}
			// Once the column holds cards, every rigidbody that is not last is made kinematic,
			// leaving only the top card free to physics.
			if (columncards.Length > 1)
			{
				Component[] lowercards = this.GetComponentsInChildren(typeof(Rigidbody));
				foreach (Rigidbody ccard in lowercards)
				{
					ControlCardFreecell thescript = (ControlCardFreecell) ccard.gameObject.GetComponent("ControlCardFreecell");
					if (thescript.thelast == false)
					{
						ccard.isKinematic = true;
					}
				}
			}
		}
		// A base with mycolor 0 freezes every rigidbody under it, the top card included.
		if (ControlCardFreecell.checklenght && this.transform.childCount > 0 && ControlCardFreecell.thenumber == 0 && !GameController.animating && !this.droping && this.thebase && this.mycolor == 0)
		{
			Component[] lowercards = this.GetComponentsInChildren(typeof(Rigidbody));
			foreach (Rigidbody ccard in lowercards)
			{
				ccard.isKinematic = true;
			}
		}
	}

	/// <summary>
	/// Runs in two frames. In the first the card detaches from parent and children, takes back its
	/// saved pose and kinematic state, and zeroes motion only when the body is non-kinematic. All
	/// cards run this first half in the same frame, so no card is reparented before every card has
	/// detached. The second frame restores the parent, flags and layer.
	/// </summary>
	public virtual IEnumerator UndoMove()
	{
		if (this.positions.length > 0 && this.rotations.length > 0)
		{
			this.transform.parent = null;
			this.transform.DetachChildren();
			this.transform.position = (UnityEngine.Vector3)(this.positions.Pop());
			this.transform.rotation = (UnityEngine.Quaternion)(this.rotations.Pop());
			if (!this.GetComponent<Rigidbody>().isKinematic)
			{
				this.GetComponent<Rigidbody>().velocity = UnityEngine.Vector3.zero;
				this.GetComponent<Rigidbody>().angularVelocity = UnityEngine.Vector3.zero;
			}
			this.GetComponent<Rigidbody>().isKinematic = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.kinematics.Pop());
			this.bypasslast = true;
		}
		yield return null;
		if (this.parents.length > 0)
		{
			object savedparent;
			if (!((savedparent = this.parents.Pop()) is UnityEngine.Transform))
			{
				savedparent = Boo.Lang.Runtime.RuntimeServices.Coerce(savedparent, typeof(UnityEngine.Transform));
			}
			this.transform.parent = (UnityEngine.Transform)savedparent;
			this.thelast = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.thelasts.Pop());
			this.thebase = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.thebases.Pop());
			this.helper = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(this.helpers.Pop());
			this.gameObject.layer = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(this.layers.Pop());
			this.bypasslast = false;
		}
	}

	/// <summary>
	/// Discards the snapshot taken at grab time when a drop fails, so that failed drop does not
	/// become an undo step. All eight stacks are popped so they stay in step.
	/// </summary>
	public virtual void  PopAllPiles()
	{
		this.positions.Pop();
		this.rotations.Pop();
		this.kinematics.Pop();
		this.parents.Pop();
		this.thelasts.Pop();
		this.thebases.Pop();
		this.helpers.Pop();
		this.layers.Pop();
	}

	public virtual void  OnMouseDown()
	{
		if (!GameController.animating)
		{
			if (this.mycolor < 3)
			{
				if (this.mycolor > 0)
				{
					// Only the last card of a run, and only one not already held, can be picked
					// up.
					if (this.thelast && !this.grabbed)
					{
						// Snapshots all 52 cards before the move, so an undo returns the table to
						// its state before the grab.
						int i = 0;
						while (i < 52)
						{
							CreateCardsFreecell.CardsArray[i].card.SendMessage("SavePosition");
							i++;
						}
						CreateCardsFreecell.saveGame = true;
						ControlCardFreecell.lastclicked = this.transform;
					}
					if (this.thelast && !this.grabbed)
					{
						ControlCardFreecell.placeable = false;
						this.originalyposition = this.transform.position;
						this.originalrotation = this.transform.rotation;
						UnityEngine.Vector3 liftedpos = this.transform.position;
						// Lifts the card to y 1 while it is carried.
						liftedpos.y = 1.0f;
						this.transform.position = liftedpos;
						// Carried cards move from layer 9 to 10; a successful drop sets layer 9
						// again.
						if (this.gameObject.layer == 9)
						{
							this.gameObject.layer = 10;
						}
						this.screenSpace = Camera.main.WorldToScreenPoint(this.transform.position);
						// Adjusts the screen depth by the vertical mouse offset times 0.03 times
						// the cotangent of the camera pitch CameraControl.y. At 45 degrees each
						// pixel upward adds 0.03 depth; at 90 degrees the depth stays fixed. The
						// offset keeps the point where the card was grabbed under the cursor.
						float wantedzpos = this.screenSpace.z + (UnityEngine.Input.mousePosition.y - this.screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
						this.offset = this.transform.position - Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, wantedzpos));
						ControlCardFreecell.thenumber = this.mynumber;
						ControlCardFreecell.thesuite = this.mysuite;
						ControlCardFreecell.thecolor = this.mycolor;
						ControlCardFreecell.thecard = this.transform;
						this.grabbed = true;
						ControlCardFreecell.grabbing = true;
					}
				}
			}
		}
		// A double-click is a second mouse-down within 0.5 s of the last release. Example:
		// released at 10.0, pressed at 10.3, and 10.3 < 10.5. The flag then toggles, so a third
		// quick click is not treated as another double.
		if (!(UnityEngine.Time.time >= this.clickTime + this.doubleclickTime) && !this.doubleclicked)
		{
			this.doubleclicked = true;
			ControlCardFreecell.placerange = 200f;
		}
		else
		{
			this.doubleclicked = false;
		}
	}

	/// <summary>
	/// Keeps the card at height 1 and moves it to the projected cursor x and z plus the grab
	/// offset.
	/// </summary>
	public virtual void  OnMouseDrag()
	{
		if (this.grabbed)
		{
			if (!GameController.animating)
			{
				float wantedzpos = this.screenSpace.z + (UnityEngine.Input.mousePosition.y - this.screenSpace.y) * 0.03f * Mathf.Cos(CameraControl.y * Mathf.Deg2Rad) / Mathf.Sin(CameraControl.y * Mathf.Deg2Rad);
				UnityEngine.Vector3 curScreenSpace = new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, wantedzpos);
				UnityEngine.Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + this.offset;
				UnityEngine.Vector3 dragpos = this.transform.position;
				dragpos.y = 1.0f;
				this.transform.position = dragpos;
				dragpos = this.transform.position;
				dragpos.x = curPosition.x;
				this.transform.position = dragpos;
				dragpos = this.transform.position;
				dragpos.z = curPosition.z;
				this.transform.position = dragpos;
			}
		}
	}

	public virtual IEnumerator OnMouseUp()
	{
		// The double-click window is measured from each release.
		this.clickTime = UnityEngine.Time.time;
		if (this.doubleclicked)
		{
			this.doubleclicked = false;
		}
		if (!GameController.animating)
		{
			if (this.mycolor < 3)
			{
				if (this.mycolor > 0)
				{
					if (this.grabbed)
					{
						if (ControlCardFreecell.placeable)
						{
							this.transform.parent = ControlCardFreecell.theplace;
							this.gameObject.layer = 9;
							// The destination sits just above the place: 0.005 up on a main base,
							// 0.05 up otherwise, and placeoffset lower in z. Example: a place at
							// (2, 0.1, 5) with offset 1 gives (2, 0.15, 4).
							UnityEngine.Vector3 destpos = ControlCardFreecell.theplace.position;
							if (ControlCardFreecell.mainbaseplace)
							{
								destpos.y += 0.005f;
							}
							else
							{
								destpos.y += 0.05f;
							}
							destpos.z -= ControlCardFreecell.placeoffset;
							this.StartCoroutine(this.MoveCard(destpos));
							// A card dropped on a main base becomes a base itself, so the next
							// rank of that suit can target it.
							if (ControlCardFreecell.mainbaseplace)
							{
								this.thebase = true;
								ControlCardFreecell.mainbaseplace = false;
							}
							else
							{
								this.thebase = false;
							}
							if (ControlCardFreecell.secondarybaseplace)
							{
								this.helper = true;
							}
							else
							{
								this.helper = false;
							}
							this.checkparents = true;
						}
						else
						{
							// Beyond 2.5 units the card animates home. Closer than that it snaps
							// back to its saved pose at height 1 and falls under physics.
							if ((this.originalyposition - this.transform.position).magnitude > 2.5f)
							{
								this.StartCoroutine(this.MoveCard(this.originalyposition));
							}
							else
							{
								this.transform.position = this.originalyposition;
								this.transform.rotation = this.originalrotation;
								UnityEngine.Vector3 liftedpos = this.transform.position;
								liftedpos.y = 1.0f;
								this.transform.position = liftedpos;
								this.GetComponent<Rigidbody>().isKinematic = false;
								this.GetComponent<Rigidbody>().useGravity = true;
								this.GetComponent<Rigidbody>().velocity = UnityEngine.Vector3.zero;
								this.GetComponent<Rigidbody>().angularVelocity = UnityEngine.Vector3.zero;
								this.GetComponent<Rigidbody>().WakeUp();
							}
							// The decrement cancels the increment DelayedCheck makes below, so a
							// failed drop leaves elasticCounter unchanged while movescounter still
							// rises.
							int i = 0;
							while (i < 52)
							{
								CreateCardsFreecell.CardsArray[i].card.SendMessage("PopAllPiles");
								i++;
							}
							CreateCardsFreecell.elasticCounter--;
						}
						ControlCardFreecell.placerange = 2f;
						ControlCardFreecell.placeable = false;
						// grabbing stays true until MoveCard ends, which keeps undo from starting
						// during the animation.
						while (GameController.animating)
						{
							yield return null;
						}
						this.droping = true;
						this.grabbed = false;
						ControlCardFreecell.grabbing = false;
						this.StartCoroutine(this.DelayedCheck());
					}
					ControlCardFreecell.thenumber = 0;
					ControlCardFreecell.thesuite = 0;
					ControlCardFreecell.thecolor = 0;
				}
			}
		}
	}

	/// <summary>
	/// Lerps the card from its position to destino over CameraControl.timeAnim seconds.
	/// GameController.animating stays true throughout, blocking input on every card. The flight
	/// sound plays only for moves longer than 4 units. The final assignment lands the card exactly,
	/// since the last lerp fraction can fall short of 1. Physics is then re-enabled and droping is
	/// set, so the landing can be heard.
	/// </summary>
	public virtual IEnumerator MoveCard(UnityEngine.Vector3 destino)
	{
		float initTime = UnityEngine.Time.time;
		UnityEngine.Vector3 origen = this.transform.position;
		GameController.animating = true;
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<AudioSource>().clip = this.fly;
		this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		if (!((this.transform.position - destino).magnitude <= 4))
		{
			this.GetComponent<AudioSource>().Play();
		}
		float timeAnim = CameraControl.timeAnim;
		while (UnityEngine.Time.time < initTime + timeAnim)
		{
			yield return null;
			float timeLapse = UnityEngine.Time.time - initTime;
			this.transform.position = UnityEngine.Vector3.Lerp(origen, destino, timeLapse / timeAnim);
		}
		this.transform.position = destino;
		this.droping = true;
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.GetComponent<Rigidbody>().velocity = UnityEngine.Vector3.zero;
		this.GetComponent<Rigidbody>().angularVelocity = UnityEngine.Vector3.zero;
		this.GetComponent<Rigidbody>().WakeUp();
		GameController.animating = false;
	}

	/// <summary>
	/// Timeline: at 0 s tidying turns on and the counters rise, at 1 s checkgame is raised, and at
	/// 3 s tidying turns off.
	/// </summary>
	public virtual IEnumerator DelayedCheck()
	{
		ControlCardFreecell.checklenght = true;
		CreateCardsFreecell.movescounter++;
		CreateCardsFreecell.elasticCounter++;
		yield return new WaitForSeconds(1.0f);
		CreateCardsFreecell.checkgame = true;
		yield return new WaitForSeconds(2.0f);
		ControlCardFreecell.checklenght = false;
	}

	public virtual void  OnCollisionEnter( Collision collisionInfo )
	{
		{
			if (this.droping)
			{
				// Hits from rigidbodies in the card's own hierarchy, such as cards it carries, do
				// not count as landing.
				Component[] ourownrigids = this.GetComponentsInChildren(typeof(Rigidbody));
				foreach (Rigidbody temprigid in ourownrigids)
				{
					if (temprigid == collisionInfo.rigidbody)
					{
						return;
					}
				}
				// The drop clip is picked by selectionSet, so drops needs an entry for each
				// selection set. The sound plays once, then the card is frozen as kinematic.
				this.GetComponent<AudioSource>().clip = this.drops[GUISettingss.selectionSet];
				this.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.75f, 1.5f);
				this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
				this.GetComponent<AudioSource>().Play();
				this.droping = false;
				this.GetComponent<Rigidbody>().isKinematic = true;
			}
		}
	}

	/// <summary>
	/// Each of these setters unboxes a single object argument into one field, matching a
	/// one-argument SendMessage call.
	/// </summary>
	public virtual void  ApplyNumber( object tnumber )
	{
		this.mynumber = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(tnumber);
	}

	public virtual void  ApplySuite( object tsuite )
	{
		this.mysuite = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(tsuite);
	}

	public virtual void  ApplyColor( object tcolor )
	{
		this.mycolor = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(tcolor);
	}

	public virtual void  MakeLast( object tlast )
	{
		this.thelast = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(tlast);
	}

	public virtual void  MakeBase( object tbase )
	{
		this.thebase = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(tbase);
	}

	public virtual void  MakeHelper( object thelp )
	{
		this.helper = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(thelp);
	}

	/// <summary>
	/// While donotsave is true, SavePosition pushes nothing for this card.
	/// </summary>
	public virtual void  MakeDnsave( object dnsave )
	{
		this.donotsave = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(dnsave);
	}

	/// <summary>
	/// Pushes one entry onto each of the eight stacks in the same order UndoMove reads them. The
	/// flag also blocks a nested call while the push is in progress.
	/// </summary>
	public virtual void  SavePosition()
	{
		if (!this.donotsave)
		{
			this.donotsave = true;
			this.positions.Push(this.transform.position);
			this.rotations.Push(this.transform.rotation);
			this.parents.Push(this.transform.parent);
			this.thelasts.Push(this.thelast);
			this.thebases.Push(this.thebase);
			this.helpers.Push(this.helper);
			this.layers.Push(this.gameObject.layer);
			this.kinematics.Push(this.GetComponent<Rigidbody>().isKinematic);
			this.donotsave = false;
		}
	}

	/// <summary>
	/// Simulates a double-click. It grabs the card, forces placerange to 200 so any matching base
	/// qualifies, then waits one frame so other cards' Update can claim the drop slot before it
	/// releases. It does nothing while another card is held.
	/// </summary>
	public virtual IEnumerator TryAutoPlay()
	{
		if (ControlCardFreecell.thenumber == 0)
		{
			this.OnMouseDown();
			this.doubleclicked = true;
			ControlCardFreecell.placerange = 200f;
			yield return null;
			this.StartCoroutine(this.OnMouseUp());
		}
	}

	public virtual void  Main()
	{
	}
}
