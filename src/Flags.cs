/*
 * Maps three-letter nation codes to sprites assigned in the inspector and swaps the attached
 * SpriteRenderer's sprite when asked. Awake builds the lookup, so SetFlag works only after Awake
 * has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flags : MonoBehaviour
{
	public Sprite FlagARG;
	public Sprite FlagAUS;
	public Sprite FlagBEL;
	public Sprite FlagBIH;
	public Sprite FlagBRA;
	public Sprite FlagCHE;
	public Sprite FlagCHL;
	public Sprite FlagCIV;
	public Sprite FlagCMR;
	public Sprite FlagCOL;
	public Sprite FlagCRI;
	public Sprite FlagDEU;
	public Sprite FlagDZA;
	public Sprite FlagECU;
	public Sprite FlagENG;
	public Sprite FlagESP;
	public Sprite FlagFRA;
	public Sprite FlagGHA;
	public Sprite FlagGRC;
	public Sprite FlagHND;
	public Sprite FlagHRV;
	public Sprite FlagIRN;
	public Sprite FlagITA;
	public Sprite FlagJPN;
	public Sprite FlagKOR;
	public Sprite FlagMEX;
	public Sprite FlagNGA;
	public Sprite FlagNLD;
	public Sprite FlagPRT;
	public Sprite FlagRUS;
	public Sprite FlagURY;
	public Sprite FlagUSA;

	private SpriteRenderer rend;
	
	private Dictionary<string,Sprite> flags;
	
	void Awake()
	{
		// A SpriteRenderer must be on this object, because SetFlag writes to rend.
		rend = GetComponent<SpriteRenderer>();
		// Only these sixteen codes become keys, and lookups are exact and case-sensitive.
		flags = new Dictionary<string, Sprite>();
		flags.Add("ARG", FlagARG);
		flags.Add("BEL", FlagBEL);
		flags.Add("BRA", FlagBRA);
		flags.Add("CHE", FlagCHE);
		flags.Add("CHL", FlagCHL);
		flags.Add("COL", FlagCOL);
		flags.Add("DEU", FlagDEU);
		flags.Add("ENG", FlagENG);
		flags.Add("ESP", FlagESP);
		flags.Add("FRA", FlagFRA);
		flags.Add("GRC", FlagGRC);
		flags.Add("ITA", FlagITA);
		flags.Add("NLD", FlagNLD);
		flags.Add("PRT", FlagPRT);
		flags.Add("URY", FlagURY);
		flags.Add("USA", FlagUSA);
	}

	/// <summary>
	/// An unknown code leaves the current sprite alone, while a known code whose field is
	/// unassigned sets the sprite to null.
	/// </summary>
	public void SetFlag(string code3) {

		if(flags.ContainsKey(code3))
		{
			rend.sprite = flags[code3];
		}
	}
}
