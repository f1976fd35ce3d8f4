/*
 * Sets up the FreeCell table when selectionLevel is 1. The first Start builds 16 bases and 52
 * cards, then restores a saved FreeCell game or deals a new one; a later Start deals again only if
 * startNewGame is set. Every accepted Start then puts the chosen card set's materials on all cards
 * and bases and sends each of them Start. DealCards and RestoreGame both begin with NewGame, which
 * resets the counters and returns every card to rest under this object. Each pile is a parent
 * chain: every card is a child of the card below it, and the bottom card is a child of its column
 * base.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public partial class CreateCardsFreecell
{
    public virtual void Start ()
    {
        if (GUISettingss.selectionLevel != 1) return;
        // Captured before loaded is set, so a restore can happen only on the call that builds the
        // table.
        bool created= !loaded;
        if (!loaded)
        {
            loaded= true;
            CardsArray= new List<CardClass>();
            BasesArray= new List<GameObject>();
            // BasesArray: 0-3 the foundations of suits 1-4, 4-7 the free cells, 8-15 the columns.
            for (int k= 0; k < 16; k++)
            {
                GameObject thebase= (GameObject) Instantiate(BaseSample);
                // Maps each base to a slot from the left: foundations take slots 4-7, free cells
                // 0-3, columns 0-7. x = 20.45 + (place - 3.5) × spacing centres the eight slots on
                // 20.45. The top row sits at z 19 and the columns at z 15.5.
                int place= k < 4 ? k + 4 : (k < 8 ? k - 4 : k - 8);
                thebase.transform.parent = this.transform;
                thebase.transform.position = new Vector3(20.45f + (place - 3.5f) * spacing, 0, k < 8 ? 19 : 15.5f);
                thebase.transform.rotation = Quaternion.Euler(270, 0, 180);
                thebase.SendMessage("ApplyNumber", 0);
                thebase.SendMessage("ApplySuite", k < 4 ? k + 1 : 0);
                // Colour 0 marks a foundation, 4 a free cell and 3 a column.
                thebase.SendMessage("ApplyColor", k < 4 ? 0 : (k < 8 ? 4 : 3));
                thebase.SendMessage("MakeBase", true);
                BasesArray.Add(thebase);
            }
            base1 = BasesArray[0];
            base2 = BasesArray[1];
            base3 = BasesArray[2];
            base4 = BasesArray[3];
            for (int l= 0; l < 52; l++)
            {
                CardClass card= new CardClass();
                card.card = (GameObject) Instantiate(CardSample);
                card.trans = card.card.transform;
                card.trans.parent = this.transform;
                CardsArray.Add(card);
                // l = 14 gives rank 2 of suit 2 with colour 2 - 0 = 2; odd suits get colour 1.
                ApplyCard(l, l % 13 + 1, l / 13 + 1, 2 - (l / 13 + 1) % 2);
            }
        }
        if (created && GUISettingss.savedGame.EndsWith(GUISettingss.GameLevel[1]))
        {
            RestoreGame(GUISettingss.savedGame);
        }
        else if (created || GUISettingss.startNewGame)
        {
            DealCards();
        }
        // Cleared so that entering Game again keeps the table as it is.
        GUISettingss.startNewGame= false;
        GameController.animating= false;
        Cards cards= GetComponent<Cards>();
        for (int m= 0; m < 52; m++)
        {
            CardsArray[m].card.GetComponent<Renderer>().materials = cards.CardMaterials(GUISettingss.selectionSet, CardsArray[m].number, CardsArray[m].suite);
            // Each card runs Start again after its new materials are set.
            CardsArray[m].card.SendMessage("Start");
        }
        for (int n= 0; n < 16; n++)
        {
            // Foundations use base material 0; the free cells and columns use 1.
            BasesArray[n].GetComponent<Renderer>().materials = cards.BaseMaterials(GUISettingss.selectionSet, n < 4 ? 0 : 1);
            BasesArray[n].SendMessage("Start");
        }
    }

    private void ApplyCard (int k, int number, int suite, int color)
    {
        CardsArray[k].number = number;
        CardsArray[k].suite = suite;
        CardsArray[k].color = color;
        CardsArray[k].card.SendMessage("ApplyNumber", number);
        CardsArray[k].card.SendMessage("ApplySuite", suite);
        CardsArray[k].card.SendMessage("ApplyColor", color);
    }

    private void NewGame ()
    {
        finished= false;
        checkgame= false;
        movescounter= 0;
        elasticCounter= 0;
        saveGame= false;
        for (int k= 0; k < 52; k++)
        {
            CardsArray[k].TakeBack();
            // Breaks the old pile chains before a deal or a restore lays new ones.
            CardsArray[k].trans.parent = this.transform;
        }
        StopCards();
    }

    // All 52 cards face up, dealt row by row into the eight columns: 7 cards in columns 1-4, 6 in 5-8.
    private void DealCards ()
    {
        NewGame();
        int[] order= CardClass.Shuffled(52);
        for (int k= 0; k < 52; k++)
        {
            Transform card= CardsArray[order[k]].trans;
            // The first eight cards go onto column bases 8-15; card k then sits on card k-8 in the
            // same column. k = 50 lands in the third column (50 % 8 = 2).
            Transform below= k < 8 ? BasesArray[8 + k].transform : CardsArray[order[k - 8]].trans;
            card.rotation = Quaternion.Euler(270, 0, 180);
            // Each card lies 0.05 above the one below it and offy nearer the bottom of the screen.
            card.position = below.position + new Vector3(0, 0.05f, k < 8 ? 0 : -offy);
            card.parent = below;
            card.gameObject.layer = 9;
            // Cards 44-51 are the last dealt into each of the eight columns, so they are the top
            // cards.
            card.SendMessage("MakeLast", k >= 44);
            card.SendMessage("MakeBase", false);
            card.SendMessage("MakeHelper", false);
        }
    }

    // Reads what SaveGame writes: n,s,c,last,base,helper,layer,px,py,pz,ex,ey,ez,parent| for each card, then "Freecell".
    private void RestoreGame (string saved)
    {
        NewGame();
        string[] items= saved.Split('|');
        for (int k= 0; k < 52; k++)
        {
            string[] f= items[k].Split(',');
            ApplyCard(k, int.Parse(f[0]), int.Parse(f[1]), int.Parse(f[2]));
            CardsArray[k].card.SendMessage("MakeLast", ParseBool(f[3]));
            CardsArray[k].card.SendMessage("MakeBase", ParseBool(f[4]));
            CardsArray[k].card.SendMessage("MakeHelper", ParseBool(f[5]));
            CardsArray[k].card.layer = int.Parse(f[6]);
            CardsArray[k].trans.position = new Vector3(ParseFloat(f[7]), ParseFloat(f[8]), ParseFloat(f[9]));
            CardsArray[k].trans.rotation = Quaternion.Euler(ParseFloat(f[10]), ParseFloat(f[11]), ParseFloat(f[12]));
        }
        for (int l= 0; l < 52; l++)
        {
            // Parents are set in a second pass, so every parent card is already in place. A field
            // other than B or C leaves the card under this object, as NewGame set it.
            string parent= items[l].Split(',')[13];
            if (parent[0] == 'B')
            {
                CardsArray[l].trans.parent = BasesArray[int.Parse(parent.Substring(1))].transform;
            }
            if (parent[0] == 'C')
            {
                CardsArray[l].trans.parent = CardsArray[int.Parse(parent.Substring(1))].trans;
            }
        }
        // A save is taken while the grabbed card is lifted (layer 10, y 1), and heights are rounded to
        // two decimals, which can put a foundation card level with the one below: set both on their pile.
        for (int m= 0; m < 52; m++)
        {
            Transform card= CardsArray[m].trans;
            // Every card has a parent here, at least this object, after NewGame and the pass
            // above.
            if ((card.gameObject.layer == 10) || (card.position.y < card.parent.position.y + 0.005f))
            {
                card.gameObject.layer = 9;
                card.position = new Vector3(card.position.x, card.parent.position.y + 0.05f, card.position.z);
            }
        }
    }

    private float ParseFloat (string str)
    {
        // The invariant culture keeps "19.5" readable in any locale.
        return float.Parse(str, CultureInfo.InvariantCulture);
    }
}
