/*
 * Runs the intro scene: plays the attached audio, loads saved settings from PlayerPrefs into
 * static fields of other classes, and decides whether the game is unlocked according to the chosen
 * store. Awake sets the store flags and the culture, and Start resets the version state and
 * launches the InitializeGame coroutine, which sets allchecks when its store-specific checks end.
 * Update waits for the intro audio to stop, or for the editor skip flag, and for allchecks and
 * LanguageManager.allDone before loading the next scene. A time limit in Update loads that scene
 * regardless. OnGUI draws the status message and, on Steam builds, a download button when the
 * major versions differ.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
using System;

/// <summary>
/// Declaration order matters, because Awake compares the integer values: Play through Gumroad (1 to
/// 5) set GUIAbout.unibill.
/// </summary>
public enum AppStore { Steam, Play, Itunes, Tres1w, TresDm, Gumroad, Unlocked }

[System.Serializable]
public class PlayIntroSound  : MonoBehaviour
{
    public GUIStyle CustomText;   
    /// <summary>
    /// Localized status text that OnGUI draws; the key checks fill it when registration fails or
    /// belongs to another machine.
    /// </summary>
    string messageString = string.Empty;
    /// <summary>
    /// Cleared at the start of InitializeGame and then loaded from the "Email" PlayerPrefs key;
    /// Update reads it again for the timeout re-check.
    /// </summary>
    public static string theemail = string.Empty;
    /// <summary>
    /// Key code loaded from "KeyCode", compared against GUIAbout.generatePassword output for each
    /// kind of licence.
    /// </summary>
    public static string thecode = string.Empty;
    /// <summary>
    /// Holds the device field of the server reply, the literal "Error" when a request failed, or
    /// the empty string when the server knew no registration.
    /// </summary>
    private string theresult;
    public static string gameversion = "4.2.2.0";
    public static string gameNameKEY = "Solitaire";
    public static string gameNameURL = "Solitaire";
    public static string gameNameZIP = "Solitaire";
    /// <summary>
    /// Starts as a copy of gameversion; InitializeGame overwrites it only from the version text
    /// file.
    /// </summary>
    public static string publishedversion;
    public static string mayorversion;
    /// <summary>
    /// OnGUI compares this with mayorversion to decide whether to offer a download.
    /// </summary>
    public static string publmayorversion;

    /// <summary>
    /// Gate read by Update; no scene is loaded through the normal path until this is true.
    /// </summary>
    public static bool allchecks = false;
    public GUISkin skinrest;
    public AppStore appStore;
    /// <summary>
    /// Set in Start for Android and iPhone builds; it changes the CamLocked default and replaces
    /// the MAC lookup with an empty array.
    /// </summary>
    public static bool mobile = false ;

    /// <summary>
    /// Only takes effect when running in the macOS editor, where it skips waiting for the intro
    /// audio.
    /// </summary>
    public bool noIntro = false;

    /// <summary>
    /// Converted to a Steam AppId_t when checking whether the user is subscribed.
    /// </summary>
    private static int steamAppID = 0;
   
    public void Awake()
	{
        // Steam (0) and Unlocked (6) fall outside the range, so only the other five stores set
        // unibill.
        if ((int)appStore > 0 && (int)appStore < 6) GUIAbout.unibill = true; else GUIAbout.unibill = false;
        GUIAbout.appStore = appStore;
        // Saves join numbers into text and parse them back invariant, so the game runs in the invariant culture.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
	}

    public void Start()
    {
        // Other platforms keep the static default of false.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) mobile = true;

        // Both reset here because they are static and keep their values across scene loads.
        gameversion = "4.2.2.0";
		mayorversion = "19";
        // Cleared so Update cannot leave the scene before the new InitializeGame run finishes.
        allchecks = false;

        StartCoroutine(InitializeGame());
    }



    public System.Collections.IEnumerator InitializeGame()
    {
        if (GetComponent<AudioSource>().isPlaying == false) GetComponent<AudioSource>().Play();

        // Copies the local versions first, so the published versions match the local ones unless
        // the version files later replace them.
        publishedversion = gameversion;
        publmayorversion = mayorversion;

        GUIAbout.coincharged = false;

        theemail = string.Empty;
        thecode = string.Empty;


        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG",0.5f);

        GUISettingss.fasterRender = PlayerPrefs.GetInt("FasterRender",0) == 1;

   
        GUISettingss.selectionLevel = PlayerPrefs.GetInt("Level", 0);
        GUISettingss.selectionSet = PlayerPrefs.GetInt("TileSet", 0);


        GUISettingss.showTable = PlayerPrefs.GetInt("ShowTable", 1) == 1;
        // The CamLocked default differs: 1 on mobile, 0 elsewhere; a saved value overrides both.
        if (mobile) GUISettingss.camlocked = PlayerPrefs.GetInt("CamLocked", 1)== 1; else GUISettingss.camlocked = PlayerPrefs.GetInt("CamLocked", 0) == 1;
        GUISettingss.autoplay = PlayerPrefs.GetInt("AutoPlay", 0) == 1;
        GUISettingss.doublesuit = PlayerPrefs.GetInt("TwoSuits", 0) == 1;
        GUISettingss.expertmode = PlayerPrefs.GetInt("ExpertMode", 0) == 1;
  
        GUISettingss.singlecard = PlayerPrefs.GetInt("SingleCard", 0) == 1;
        GUISettingss.savedGame = PlayerPrefs.GetString("SavedGame", string.Empty);

        // Increments the run counter and writes it back at once, so each launch counts even if the
        // session ends early.
        Analytiks.runs = PlayerPrefs.GetInt("Runs", 0);
        Analytiks.runs+=1;
        PlayerPrefs.SetInt("Runs", Analytiks.runs);
        Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", 0);

        // The default language is index 0, or 5 for TresDm. It is replaced by the index of the
        // first 12 langNames entries that equals the system language name, and the last match
        // wins.
        int defaultLanguage = 0;
        if (appStore == AppStore.TresDm) defaultLanguage = 5;
        string sysLang = Application.systemLanguage.ToString();
        for (int i = 0; i < 12; i++) { if (LanguageManager.langNames[i] == sysLang) defaultLanguage = i; }

        // A saved "Language" value takes precedence over the detected default.
        GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", defaultLanguage);
        StartCoroutine(LanguageManager.LoadLanguage(GUISettingss.defaultLanguage));
        string defaultLangVersions = "Arabic,1\nChinese,1\nEnglish,1\nFrench,1\nGerman,1\nHindi,1\nItalian,1\nJapanese,1\nKorean,1\nPortuguese,1\nRussian,1\nSpanish,1";
        GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", defaultLangVersions);
        // A stored list shorter than 50 characters is replaced by the built-in twelve-language
        // list.
        if (GUISettingss.langsVersions.Length < 50) GUISettingss.langsVersions = defaultLangVersions;
        if (GUISettingss.langsVersions == null) GUISettingss.langsVersions = defaultLangVersions;



/// STEAM CONTROL //
            if (appStore == AppStore.Unlocked)
            {
                // Unlocked builds skip every check and end the coroutine with allchecks already
                // true.
                GUIAbout.unlocked = true;
                allchecks = true;
                yield break;
            }
            else
                if (appStore == AppStore.Steam)
            {
            // Init runs first, then the coroutine waits two frames before querying Steam.
            bool isSteamRunning = Steamworks.SteamAPI.Init();
            yield return null;
            yield return null;
            if (isSteamRunning)
            {
                Debug.Log("Steam API Initialized");
                UInt32 customizationAppID = System.Convert.ToUInt32(steamAppID);
                Steamworks.AppId_t retrievedID = new Steamworks.AppId_t(customizationAppID);
                // The game counts as unlocked only when the Steam user is subscribed to this app
                // ID.
                GUIAbout.unlocked = Steamworks.SteamApps.BIsSubscribedApp(retrievedID);

            }
            else
            {
                Debug.Log("Steam API not Initialized");
                GUIAbout.unlocked = false;
            }

            allchecks = true;
            yield break;

           }
////// SUBUSCRIPCION /////////

            else {
                theemail = PlayerPrefs.GetString("Email", string.Empty);
                thecode = PlayerPrefs.GetString("KeyCode", string.Empty);

                // Waits one second, scaled by Time.timeScale, before any network request.
                yield return new WaitForSeconds(1 * Time.timeScale);

     // Emails of six characters or fewer skip all server checks and leave the game locked.
     if (theemail.Length > 6)
     {
         // A key that matches the password generated for "Subscription" selects the subscription
         // path. Otherwise the "PayPerPlay" and then the game-name passwords are tried.
         string passw = GUIAbout.generatePassword(theemail, "Subscription");
         WWW www = null;
         string[] tbarray = null;
         string supaporta = null;
         string supapoens = null;
         string[] atbmac = null;
         // On mobile the array holds one null entry, so only the Unity device identifier can match
         // the reply.
         if (mobile) atbmac = new string[1] ; else atbmac = MacFinder.GetMacAddress();

     if (passw == thecode) {

         WWWForm form = new WWWForm();
         form.AddField("id", "null");
         form.AddField("Key", thecode);
         www = new WWW(GUIAbout.thesaddress, form);
           yield return www;


            // The reply is parsed by removing "<br" and splitting on '>'. For example
            // "x>ABC<br>D<br>VALID" becomes "x>ABC>D>VALID" and splits into
            // ["x","ABC","D","VALID"], so field 1 is the registered device, field 2 the expiration
            // and field 3 the status.
            if (!string.IsNullOrEmpty(www.error)) { theresult = "Error"; } else { theresult = www.text; if (theresult != null && theresult != string.Empty) { theresult = theresult.Replace("<br", string.Empty); tbarray = theresult.Split(">"[0]); theresult = tbarray[1]; supaporta = tbarray[2]; supapoens = tbarray[3]; } }
            // When no result was set, the same form is posted once more after a two-second wait
            // and parsed the same way.
            if (theresult == null) {
                www = new WWW(GUIAbout.thesaddress, form);
                   yield return new WaitForSeconds(2 * Time.timeScale);
                yield return www;

                if (!string.IsNullOrEmpty(www.error)) { theresult = "Error"; } else { theresult = www.text; if (theresult != null && theresult != string.Empty) { theresult = theresult.Replace("<br", string.Empty); tbarray = theresult.Split(">"[0]); theresult = tbarray[1]; supaporta = tbarray[2]; supapoens = tbarray[3]; } }
            }

            if (theresult == string.Empty) messageString = LanguageManager.GetText("IntroNotRegistered");
            if (theresult == "Error") messageString = LanguageManager.GetText("IntroValidate");

            // The registration belongs to this machine when the upper-cased device field equals
            // one of its MAC addresses or the Unity device identifier. An "EXPIRED" status then
            // only sets a message.
            if (Containss(atbmac, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) { if (supapoens == "EXPIRED") messageString = LanguageManager.GetText("IntroExpired"); }
            // A "VALID" status unlocks the game and keeps the expiration field for GUIAbout.
            if (Containss(atbmac, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) { if (supapoens == "VALID") { GUIAbout.unlocked = true; GUIAbout.expiration = supaporta; } }

            // A device field that is non-empty, not "Error", not "Unassigned" and not this machine
            // means the key is registered elsewhere.
            if (theresult != null && theresult != "Error" && !Containss(atbmac, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned") messageString = LanguageManager.GetText("IntroComputer");

            Debug.Log("Subscription Unlocked: " + GUIAbout.unlocked);

     } else {//// FICHAS
            // Coins are zeroed before the check, so any failure leaves the player with none.
            GUIAbout.koins = 0;

            string passp = GUIAbout.generatePassword(theemail, "PayPerPlay");

         int fichasinteger = 0;

         if (passp == thecode) {

         WWWForm form = new WWWForm();
         form.AddField("id", "null");
         form.AddField("Key", thecode);
         www = new WWW(GUIAbout.thepaddress, form);
           yield return www;


            // In the coin reply, field 2 is parsed as the remaining coin count.
            if (!string.IsNullOrEmpty(www.error)) { theresult = "Error"; } else { theresult = www.text; if (theresult != null && theresult != string.Empty) { theresult = theresult.Replace("<br", string.Empty); tbarray = theresult.Split(">"[0]); theresult = tbarray[1]; fichasinteger = int.Parse(tbarray[2]); } }
            if (theresult == null) {
                www = new WWW(GUIAbout.thepaddress, form);
                   yield return new WaitForSeconds(2 * Time.timeScale);
                yield return www;

                if (!string.IsNullOrEmpty(www.error)) { theresult = "Error"; } else { theresult = www.text; if (theresult != null && theresult != string.Empty) { theresult = theresult.Replace("<br", string.Empty); tbarray = theresult.Split(">"[0]); theresult = tbarray[1]; fichasinteger = int.Parse(tbarray[2]); } }
            }

            if (theresult == string.Empty) messageString = LanguageManager.GetText("IntroNotRegistered");
            if (theresult == "Error") messageString = LanguageManager.GetText("IntroCoinsValidate");

            // Coins are granted only for this machine; a count below 1 is reset to 0 and reports
            // that coins are used up.
            if (Containss(atbmac, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) { 
                    GUIAbout.koins = fichasinteger; 
                    if (fichasinteger < 1) 
                    { 
                        messageString = LanguageManager.GetText("IntroCoinsFinished"); GUIAbout.koins = 0;

                    }
            }
            
            if (theresult != null && theresult != "Error" && !Containss(atbmac, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned") messageString = LanguageManager.GetText("IntroComputer");

            Debug.Log("Koins Unlocked: " + GUIAbout.koins);

         } else {

        passp = GUIAbout.generatePassword(theemail, gameNameKEY);

        // A key mismatch locks the game; the message is shown only for stores without unibill.
        if (passp != thecode) { GUIAbout.unlocked = false; if (!GUIAbout.unibill)  messageString = LanguageManager.GetText("IntroEmailKeyCode"); }
        else {


         // The macOS Dashboard player unlocks on a local key match without contacting the server.
         if (Application.platform == RuntimePlatform.OSXDashboardPlayer){ GUIAbout.unlocked = true; } else {

         WWWForm form = new WWWForm();
         form.AddField("id", "null");
         form.AddField("Game", gameNameKEY);
         form.AddField("Key", thecode);
         www = new WWW(GUIAbout.themaddress, form);
           yield return www;

            // Unlike the other two paths, this reply is not split; the whole text is compared as
            // the device field.
            if (!string.IsNullOrEmpty(www.error)) theresult = "Error"; else theresult = www.text;  
            if (theresult == null) {
                www = new WWW(GUIAbout.themaddress, form);
                     yield return new WaitForSeconds(2 * Time.timeScale);
                yield return www;
            if (!string.IsNullOrEmpty(www.error)) theresult = "Error"; else theresult = www.text;
            }

            // An empty reply means the key is not registered, so the game stays locked.
            if (theresult == string.Empty) { messageString = LanguageManager.GetText("IntroNotRegistered"); GUIAbout.unlocked = false; }
            // A failed request unlocks the game, so a key that matched locally still works when
            // the server is unreachable.
            if (theresult == "Error") GUIAbout.unlocked = true;

            if (Containss(atbmac, theresult.ToUpper())) GUIAbout.unlocked = true;
            if (theresult == SystemInfo.deviceUniqueIdentifier) GUIAbout.unlocked = true;

            // A reply naming another machine locks the game again, even if an earlier line set
            // unlocked.
            if (theresult != null && theresult != "Error" && !Containss(atbmac, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned"){messageString = LanguageManager.GetText("IntroComputer"); GUIAbout.unlocked = false;}

            }
        }
         }
     }

    } else GUIAbout.unlocked = false;

            }


        if (appStore == AppStore.Steam)
        {
             WWW www = new WWW("http://www.quabetix.com/" + gameNameURL + "/downloads/version.txt");
            yield return www;

            if (string.IsNullOrEmpty(www.error)) publishedversion = www.text;

            www = new WWW("http://www.quabetix.com/" + gameNameURL + "/downloads/mayorversion.txt");
            yield return www;

            if (string.IsNullOrEmpty(www.error)) publmayorversion = www.text;
        }

        // Reached by every path that does not end the coroutine early.
        allchecks = true;
    }





public void OnGUI()
{

    int widthscreen = Screen.width;
    int heightscreen = Screen.height;

    // Narrow screens are drawn in a virtual space widthLimit wide. For example, with a width limit
    // of 1000 on a 500x400 screen the scale is 0.5 and the layout uses 1000x800.
    if(Screen.width < GUISettingss.widthLimit)
    {
               GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit,  1f * Screen.width / GUISettingss.widthLimit, 1.0f));

               widthscreen = GUISettingss.widthLimit;
               heightscreen = (GUISettingss.widthLimit  * Screen.height / Screen.width);
    }

    GUI.skin = skinrest;

    GUI.skin.label.alignment = TextAnchor.UpperCenter;

    // The message is drawn in a 400-pixel-wide band centered horizontally, one tenth of the way
    // down the screen.
    GUI.Label(new Rect(widthscreen / 2 - 200, heightscreen * 0.1f, 400, 50), messageString);

   if (appStore == AppStore.Steam && publmayorversion != mayorversion)
   {
       if (GUI.Button(new Rect(widthscreen / 2 - 130, heightscreen - 80, 260, 60), LanguageManager.GetText("Download New Version")))
             { if (Application.platform == RuntimePlatform.OSXPlayer) Application.OpenURL("http://www.quabetix.com/" + gameNameURL + "/downloads/MacOSX/" + gameNameZIP + ".zip");
               if (Application.platform == RuntimePlatform.WindowsPlayer) Application.OpenURL("http://www.quabetix.com/" + gameNameURL + "/downloads/Windows/" + gameNameZIP + ".zip");
               // Linux opens the link through xdg-open instead of Application.OpenURL.
               if (Application.platform == RuntimePlatform.LinuxPlayer) Boo.Lang.Builtins.shell("xdg-open", "http://www.quabetix.com/" + gameNameURL + "/downloads/Linux/" + gameNameZIP + ".zip");
             }
   }
    
    // Restores the alignment because the skin is shared and later OnGUI calls would inherit
    // UpperCenter.
    GUI.skin.label.alignment = TextAnchor.UpperLeft;

}
 

    public void Update()
    {
        // The About scene is loaded instead of Game only for a locked TresDm build.
        if (GetComponent<AudioSource>().isPlaying == false || (noIntro == true && Application.platform == RuntimePlatform.OSXEditor)) if (allchecks && LanguageManager.allDone) { if(appStore == AppStore.TresDm && !GUIAbout.unlocked) Application.LoadLevel("About"); else Application.LoadLevel("Game"); }

        // Once Time.time passes fifteen times Time.timeScale, the scene is loaded even without
        // allchecks. Before that, a local match of the game-name password still unlocks the game.
        if (Time.time > 15 * Time.timeScale) { 
            if (!GUIAbout.unlocked && theemail.Length > 6) {
				string passw = GUIAbout.generatePassword(theemail, gameNameKEY);
				if (passw == thecode) { GUIAbout.unlocked = true; }
			}
            if(appStore == AppStore.TresDm && !GUIAbout.unlocked) Application.LoadLevel("About"); else Application.LoadLevel("Game");
        }

    }


    /// <summary>
    /// Scans every element without stopping early and uses string equality, so the match is exact
    /// and case-sensitive; callers upper-case the reply first.
    /// </summary>
    public bool Containss(string[] arreglo, string palabra)
    {
        bool respuesta = false;

        for (int d = 0; d < arreglo.Length; ++d)
        {
            if (arreglo[d] == palabra) respuesta = true;
        }

        return respuesta;
    }




} 
