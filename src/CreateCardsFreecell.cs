/*
 * Keeps one persistent component that owns the shared Freecell card and base lists, writes the 52
 * cards into a PlayerPrefs string, and checks each frame for a win, a scene change and undo input.
 * Update drives the flow. It saves when saveGame is set, and it hides or reactivates every card
 * and base when the level changes away from or back to "Game", calling Start again on return. When
 * checkgame is set it tests the four foundation piles for completion or runs AutoPlay. AutoPlay
 * asks one qualifying card to move and rescans a frame later through DelayedAutoPlay. Past twenty
 * moves, the same pass starts either a coin check against a web service or a forced switch to the
 * About scene.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public partial class CreateCardsFreecell : MonoBehaviour
{
    public GameObject CardSample= null;
    public GameObject BaseSample= null;
    [NonSerialized]
    public static List<CardClass> CardsArray;
    [NonSerialized]
    public static List<GameObject> BasesArray;
    [NonSerialized]
    public static bool checkgame= false;
    [NonSerialized]
    public static float spacing= 2.2f;
    [NonSerialized]
    public static int offy= 1;
    [NonSerialized]
    public static int movescounter= 0;
    [NonSerialized]
    public static int elasticCounter= 0;
    public AudioClip intro= null;
    public AudioClip finish= null;
    public AudioClip koin= null;
    [NonSerialized]
    public static bool savepositions= false;
    [NonSerialized]
    public static bool deal3= false;
    [NonSerialized]
    public static int dealnum= 0;
    /// <summary>
    /// Foundation piles are read by counting Rigidbodies in their children. GetComponentsInChildren
    /// includes the object itself, so with a Rigidbody on the base an empty pile counts 1 and a
    /// full suite counts 14.
    /// </summary>
    [NonSerialized]
    public static GameObject base1;
    [NonSerialized]
    public static GameObject base2;
    [NonSerialized]
    public static GameObject base3;
    [NonSerialized]
    public static GameObject base4;
    /// <summary>
    /// Last frame's scene name; it starts null, so the first Update always sees a level change.
    /// </summary>
    private string prevlevel= null;
    public bool loaded= false;
    /// <summary>
    /// Set on a win; it stops further win checks and undo, and makes SaveGame store an empty
    /// string.
    /// </summary>
    [NonSerialized]
    public static bool finished= false;
    [NonSerialized]
    public static int emptybases= 0;
    /// <summary>
    /// Request flag consumed and cleared by the next Update.
    /// </summary>
    [NonSerialized]
    public static bool saveGame= false;
    public AudioClip undosound= null;

    public virtual void Awake ()
    {
        // Keeps this object and its audio alive across scene loads, which the hide and show logic
        // in Update depends on.
        DontDestroyOnLoad(this);
    }

    public virtual void OnApplicationQuit ()
    {
        // Skips saving while a card is dragged or animating, because positions would be mid-move,
        // and when a new game is pending with nothing saved.
        if ((!ControlCardFreecell.grabbing) && !GameController.animating && !(GUISettingss.startNewGame && GUISettingss.savedGame == string.Empty))
        {
            SaveGame();
            PlayerPrefs.Save();
        }
    }

    public virtual void SaveGame ()
    {
        ControlCardFreecell freecell= null;
        // The save string is rebuilt from nothing on every call.
        GUISettingss.savedGame= string.Empty;
        // A finished game stores an empty string, which clears the saved game.
        if (finished)
        {
            PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
            PlayerPrefs.Save();
        }
        else
        {
            // Each card record holds 13 comma-separated values and then a parent code: number,
            // suite, color, three T/F flags, layer, position x, y, z and Euler angles x, y, z
            // rounded to two decimals. Records end with "|", and the whole string ends with
            // "Freecell".
            for (int k= 0; k < 52; k++)
            {
                freecell = (ControlCardFreecell) CardsArray[k].card.GetComponent(typeof(ControlCardFreecell));
                GUISettingss.savedGame = GUISettingss.savedGame + freecell.mynumber + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + freecell.mysuite + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + freecell.mycolor + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(freecell.thelast) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(freecell.thebase) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + BoolChar(freecell.helper) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + CardsArray[k].card.layer + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[k].card.transform.position.x) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[k].card.transform.position.y) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[k].card.transform.position.z) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[k].card.transform.eulerAngles.x) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[k].card.transform.eulerAngles.y) + ",";
                GUISettingss.savedGame = GUISettingss.savedGame + RoundTwo(CardsArray[k].card.transform.eulerAngles.z) + ",";
                string parent= "N";
                // Bases are checked first. A card under BasesArray[5] gets "B5", a card on card 12
                // gets "C12", and a card under neither keeps "N".
                for (int l= 0; l < 16; l++)
                {
                    if (CardsArray[k].card.transform.parent == BasesArray[l].transform)
                    {
                        parent = "B" + l;
                    }
                }
                if (parent == "N")
                {
                    for (int m= 0; m < 52; m++)
                    {
                        if (CardsArray[k].card.transform.parent == CardsArray[m].card.transform)
                        {
                            parent = "C" + m;
                        }
                    }
                }
                GUISettingss.savedGame = GUISettingss.savedGame + parent;
                GUISettingss.savedGame = GUISettingss.savedGame + "|";
            }
            GUISettingss.savedGame = GUISettingss.savedGame + "Freecell";
            // Not flushed here; OnApplicationQuit calls PlayerPrefs.Save after this.
            PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
        }
    }

    public virtual bool ParseBool (string str)
    {
        // Any text other than "T", including empty, reads as false, which mirrors BoolChar.
        return str == "T";
    }

    public virtual string BoolChar (bool bol)
    {
        return bol ? "T" : "F";
    }

    public virtual float RoundTwo (float num)
    {
        // Works by scaling to hundredths, for example 3.14159 becomes 314.159, rounds to 314 and
        // then gives 3.14.
        return Mathf.Round(num * 100) / 100;
    }

    public virtual void Update ()
    {
        if (saveGame)
        {
            saveGame= false;
            SaveGame();
        }
        // On leaving "Game" all cards and bases are deactivated; entries Unity reports as
        // destroyed or missing are skipped.
        if ((prevlevel != Application.loadedLevelName) && (Application.loadedLevelName != "Game"))
        {
            for (int i= 0; i < 52; i++)
            {
                if (CardsArray[i].card) CardsArray[i].card.SetActive(false);
            }
            for (int j= 0; j < 16; j++)
            {
                if (BasesArray[j]) BasesArray[j].SetActive(false);
            }
        }
        // On returning to "Game" everything is reactivated before Start reinitialises the table.
        if ((prevlevel != Application.loadedLevelName) && (Application.loadedLevelName == "Game"))
        {
            for (int k= 0; k < 52; k++)
            {
                CardsArray[k].card.SetActive(true);
            }
            for (int l= 0; l < 16; l++)
            {
                BasesArray[l].SetActive(true);
            }
            Start();
        }
        prevlevel = Application.loadedLevelName;
        // Recounted every frame; a slot whose only Rigidbody is its own counts as empty.
        emptybases= 0;
        for (int m= 4; m < 16; m++)
        {
            if (BasesArray[m].GetComponentsInChildren(typeof(Rigidbody)).Length == 1) emptybases++;
        }
        if (checkgame && !finished)
        {
            int base1count= base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
            int base2count= base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
            int base3count= base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
            int base4count= base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
            // Every pile must pass 13, meaning the base plus thirteen cards each.
            if (((base1count > 13) && (base2count > 13)) && ((base3count > 13) && (base4count > 13)))
            {
                finished= true;
                GetComponent<AudioSource>().clip = finish;
                GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.2f);
                GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
                GetComponent<AudioSource>().Play();
                GameOver.showGameOver= true;
                GUISettingss.startNewGame= true;
                // finished is already true, so this call clears the stored game.
                SaveGame();
                for (int n= 0; n < 52; n++)
                {
                    // Detaching children breaks stacked chains so that each card falls on its own.
                    // Physics is then unlocked and an explosion force of 500 is applied from (25,
                    // -8, 25) with radius 50 and upward modifier 3.
                    CardsArray[n].card.transform.DetachChildren();
                    CardsArray[n].card.GetComponent<Rigidbody>().useGravity= true;
                    CardsArray[n].card.GetComponent<Rigidbody>().isKinematic= false;
                    CardsArray[n].card.GetComponent<Rigidbody>().freezeRotation= false;
                    CardsArray[n].card.GetComponent<Rigidbody>().constraints= RigidbodyConstraints.None;
                    CardsArray[n].card.GetComponent<Rigidbody>().AddExplosionForce(500, new Vector3(25.00f, -8.00f, 25.00f), 50, 3.00f);
                }
                // Runs only after every card has been detached and pushed, so all cards end up
                // under this persistent object.
                for (int n= 0; n < 52; n++)
                {
                    CardsArray[n].card.transform.parent = this.transform;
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
            if (movescounter > 19)
            {
                // With koins or the unlock, a single coin charge is attempted at exactly move 20
                // unless one already succeeded; otherwise the save is wiped and the About scene is
                // loaded.
                if (GUIAbout.unlocked || GUIAbout.koins > 0)
                {
                    if (!GUIAbout.coincharged && GUIAbout.koins > 0 && (movescounter == 20)) StartCoroutine(checkPPPRegister());
                }
                else
                {
                    StartCoroutine(GoToAbout());
                }
            }
        }
        // Either Control or Command key counts as the modifier for Z.
        bool ctrl= Input.GetKey(KeyCode.LeftControl);
        if (!ctrl)
        {
            ctrl = Input.GetKey(KeyCode.RightControl);
        }
        if (!ctrl)
        {
            ctrl = Input.GetKey(KeyCode.LeftCommand);
        }
        if (!ctrl)
        {
            ctrl = Input.GetKey(KeyCode.RightCommand);
        }
        // Undo is triggered by a double tap, U, or Ctrl/Cmd+Z, but only outside a finished game,
        // in the "Game" scene and with no drag or animation running. This method only plays the
        // sound and spends the counter.
        if (!finished && (Application.loadedLevelName == "Game") && (!ControlCardFreecell.grabbing && !GameController.animating) && (CameraControl.doubletap || Input.GetKeyDown("u") || (Input.GetKeyDown("z") && (ctrl != false))))
        {
            if (elasticCounter > 0)
            {
                GetComponent<AudioSource>().clip = undosound;
                GetComponent<AudioSource>().pitch = 1 + elasticCounter * 0.01f;
                GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
                GetComponent<AudioSource>().Play();
                elasticCounter--;
            }
        }
    }

    /// <summary>
    /// Zeroes linear and angular velocity on all 16 bases and all 52 cards; being static, it needs
    /// no instance.
    /// </summary>
    public static void StopCards ()
    {
        for (int k= 0; k < 16; k++)
        {
            BasesArray[k].GetComponent<Rigidbody>().velocity = Vector3.zero;
            BasesArray[k].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }
        for (int l= 0; l < 52; l++)
        {
            CardsArray[l].card.GetComponent<Rigidbody>().velocity = Vector3.zero;
            CardsArray[l].card.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// A card qualifies when its number equals its suit's pile count, it is flagged thelast and it
    /// has no children. An empty pile counts 1, so an ace (1) goes first; with the ace placed the
    /// count is 2, so the two follows. Only the first match per pass is sent, and then the scan is
    /// rescheduled.
    /// </summary>
    public virtual void AutoPlay ()
    {
        int base1count= base1.GetComponentsInChildren(typeof(Rigidbody)).Length;
        int base2count= base2.GetComponentsInChildren(typeof(Rigidbody)).Length;
        int base3count= base3.GetComponentsInChildren(typeof(Rigidbody)).Length;
        int base4count= base4.GetComponentsInChildren(typeof(Rigidbody)).Length;
        for (int k= 0; k < 52; k++)
        {
            ControlCardFreecell freecell= (ControlCardFreecell) CardsArray[k].card.GetComponent(typeof(ControlCardFreecell));
            if (((CardsArray[k].number == base1count) && (CardsArray[k].suite == 1)) && (freecell.thelast && (CardsArray[k].card.transform.childCount == 0)))
            {
                if (Application.loadedLevelName == "Game")
                {
                    CardsArray[k].card.SendMessage("TryAutoPlay");
                }
                StartCoroutine(DelayedAutoPlay());
                break;
            }
            if (((CardsArray[k].number == base2count) && (CardsArray[k].suite == 2)) && (freecell.thelast && (CardsArray[k].card.transform.childCount == 0)))
            {
                if (Application.loadedLevelName == "Game")
                {
                    CardsArray[k].card.SendMessage("TryAutoPlay");
                }
                StartCoroutine(DelayedAutoPlay());
                break;
            }
            if (((CardsArray[k].number == base3count) && (CardsArray[k].suite == 3)) && (freecell.thelast && (CardsArray[k].card.transform.childCount == 0)))
            {
                if (Application.loadedLevelName == "Game")
                {
                    CardsArray[k].card.SendMessage("TryAutoPlay");
                }
                StartCoroutine(DelayedAutoPlay());
                break;
            }
            if (((CardsArray[k].number == base4count) && (CardsArray[k].suite == 4)) && (freecell.thelast && (CardsArray[k].card.transform.childCount == 0)))
            {
                if (Application.loadedLevelName == "Game")
                {
                    CardsArray[k].card.SendMessage("TryAutoPlay");
                }
                StartCoroutine(DelayedAutoPlay());
                break;
            }
        }
    }

    /// <summary>
    /// Waits one frame before rescanning, so pile counts can change after the previous TryAutoPlay
    /// message.
    /// </summary>
    public virtual IEnumerator DelayedAutoPlay ()
    {
        yield return null;
        AutoPlay ();
    }

    /// <summary>
    /// Same rescan, but after a two-second wait.
    /// </summary>
    public virtual IEnumerator StartAutoPlay ()
    {
        yield return new WaitForSeconds(2);
        AutoPlay ();
    }

    /// <summary>
    /// The save is cleared and a new game is flagged before the scene changes, and the load waits
    /// until no animation is running.
    /// </summary>
    public virtual IEnumerator GoToAbout ()
    {
        GUISettingss.startNewGame= true;
        GUISettingss.savedGame= string.Empty;
        PlayerPrefs.SetString("SavedGame", GUISettingss.savedGame);
        PlayerPrefs.Save();
        while (GameController.animating) yield return null;
        Application.LoadLevel("About");
    }

    /// <summary>
    /// The server reply has "&lt;br" removed and is split at '&gt;'. For "A&lt;br&gt;B&lt;br&gt;7"
    /// this leaves "A&gt;B&gt;7", giving theresult "B" and tempkoins 7. Fewer than three pieces, or
    /// a request error, becomes "Error".
    /// </summary>
    public virtual IEnumerator checkPPPRegister ()
    {
        int tempkoins= 0;
        string theresult= string.Empty;
        WWWForm myform= new WWWForm();
        myform.AddField("id", "null");
        myform.AddField("Key", PlayerPrefs.GetString("KeyCode", string.Empty));
        WWW macaddress_post= new WWW(GUIAbout.thepaddress, myform);
        yield return macaddress_post;
        string[] lines= null;
        if (!string.IsNullOrEmpty(macaddress_post.error))
        {
            theresult = "Error";
        }
        else
        {
            theresult= macaddress_post.text;
            if ((theresult != null) && (theresult != string.Empty))
            {
                theresult= theresult.Replace("<br", string.Empty);
                lines= theresult.Split(">"[0]);
                if (lines.Length > 2)
                {
                    theresult= lines[1];
                    tempkoins= UnityBuiltins.parseInt(lines[2]);
                }
                else
                {
                    theresult = "Error";
                }
            }
        }
        // A second attempt is made after two seconds, only when the first reply text was null.
        if (theresult == null)
        {
            yield return new WaitForSeconds(2);
            macaddress_post= new WWW(GUIAbout.thepaddress, myform);
            yield return macaddress_post;
            if (!string.IsNullOrEmpty(macaddress_post.error))
            {
                theresult = "Error";
            }
            else
            {
                theresult= macaddress_post.text;
                if ((theresult != null) && (theresult != string.Empty))
                {
                    theresult= theresult.Replace("<br", string.Empty);
                    lines= theresult.Split(">"[0]);
                    if (lines.Length > 2)
                    {
                        theresult= lines[1];
                        tempkoins= UnityBuiltins.parseInt(lines[2]);
                    }
                    else
                    {
                        theresult = "Error";
                    }
                }
            }
        }
        // A failed lookup zeroes the coin balance.
        if (theresult == "Error")
        {
            GUIAbout.koins= 0;
        }
        string[] themacaddress= null;
        // On mobile the array holds one null entry, so only the device identifier comparison can
        // match.
        if (PlayIntroSound.mobile)
        {
            themacaddress= new string[1];
        }
        else
        {
            themacaddress= MacFinder.GetMacAddress();
        }
        // A matching id with at least one coin sends a second request. If it succeeds, the balance
        // becomes tempkoins minus 1, for example 7 becomes 6, and coincharged stops Update from
        // asking again.
        if (Containss(themacaddress, theresult.ToUpper ()) || (theresult == SystemInfo.deviceUniqueIdentifier))
        {
            if (tempkoins < 1)
            {
                GUIAbout.koins= 0;
            }
            else
            {
                myform= new WWWForm();
                myform.AddField("id", "null");
                myform.AddField("Key", PlayIntroSound.thecode);
                macaddress_post= new WWW(GUIAbout.theppaddress, myform);
                yield return macaddress_post;
                if (string.IsNullOrEmpty(macaddress_post.error))
                {
                    GUIAbout.koins= tempkoins - 1;
                    GUIAbout.coincharged= true;
                    GetComponent<AudioSource>().clip = koin;
                    GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Linear scan with string equality that returns true if any element matches; a null entry
    /// never equals a non-null word.
    /// </summary>
    public virtual bool Containss (string[] arreglo, string palabra)
    {
        bool res= false;
        for (int i= 0; i < arreglo.Length; i++)
        {
            if (arreglo[i] == palabra) res = true;
        }
        return res;
    }
}
