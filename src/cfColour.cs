/*
 * Implements the script function "colour", which turns one colour name given as a string into a
 * System.Drawing.Color value and stores it in the call's return slot. On its first use, Call
 * builds a name-to-number dictionary of 140 lowercase colour names and keeps it in the shared
 * KeyIndexTables.NameIndex12, so later calls reuse it. Each call lowercases its argument, looks up
 * the number and maps that number to a Color through a switch. A wrong argument count or an
 * unknown name sets an error on mystack and returns before the return slot is written.
 */
using System;
using System.Collections.Generic;
namespace Sputnik
{
	// colour(string)
	public sealed class cfColour : COREFunction
	{
		public cfColour () {}

		/// <summary>
		/// Returned as the function's name and also prefixed to both error messages that Call
		/// writes, so renaming it changes those messages too.
		/// </summary>
		public override string Name {
			get { return "colour"; }
		}

		/// <summary>
		/// Reads exactly one parameter, evaluated against paramStack, and writes the result into
		/// RS.sv. Errors go to mystack instead. For example, colour("Navy") yields Color.Navy,
		/// while colour() or colour("a","b") sets FUNCTION_WRONG_PARAM_COUNT and leaves RS
		/// untouched.
		/// </summary>
		public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
		{
			// Receives the number found by TryGetValue below; it is read only when the lookup
			// succeeds.
			int index;
			// Zero, two or more parameters are all rejected here, before the argument is
			// evaluated.
			if (Params.Count != 1) {
				mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expected 1 paramater");
				return;
			}

			// The parameter is converted to its string form first, so a non-string argument is
			// looked up by that text and not rejected by type.
			string strColor = Params [0].GetSV (paramStack).str();
			// Default value in case no switch case matches a found number. Because the table and
			// the switch cover the same numbers 1 to 140, a successful lookup always replaces it.
			System.Drawing.Color result = System.Drawing.Color.Black;

			// Lazy, one-time build of the shared table. After the first call, NameIndex12 is
			// non-null, so every later call skips straight to the lookup.
			if (KeyIndexTables.NameIndex12 == null) {
				// Keys use the dictionary's default comparer, which is case-sensitive. That is why
				// every key is written in lowercase and the input is lowercased before the lookup.
				Dictionary<string, int> colors = new Dictionary<string, int>();
				// Each number here must equal the case label that yields the matching Color in the
				// switch below. To add a colour, give it an unused number both here and as a new
				// case, or the lookup will succeed but the result will stay Black.
				colors ["antiquewhite"] = 1;
				colors ["aqua"] = 2;
				colors ["aquamarine"] = 3;
				colors ["azure"] = 4;
				colors ["beige"] = 5;
				colors ["bisque"] = 6;
				colors ["black"] = 7;
				colors ["blanchedalmond"] = 8;
				colors ["blue"] = 9;
				colors ["blueviolet"] = 10;
				colors ["brown"] = 11;
				colors ["burlywood"] = 12;
				colors ["cadetblue"] = 13;
				colors ["chartreuse"] = 14;
				colors ["chocolate"] = 15;
				colors ["coral"] = 16;
				colors ["cornflowerblue"] = 17;
				colors ["cornsilk"] = 18;
				colors ["crimson"] = 19;
				colors["cyan"]=20;
				colors["darkblue"]=21;
				colors["darkcyan"]=22;
				colors["darkgoldenrod"]=23;
				colors["darkgray"]=24;
				colors["darkgreen"]=25;
				colors["darkkhaki"]=26;
				colors["darkmagenta"]=27;
				colors["darkolivegreen"]=28;
				colors["darkorange"]=29;
				colors["darkorchid"]=30;
				colors["darkred"]=31;
				colors["darksalmon"]=32;
				colors["darkseagreen"]=33;
				colors["darkslateblue"]=34;
				colors["darkslategray"]=35;
				colors["darkturquoise"]=36;
				colors["darkviolet"]=37;
				colors["deeppink"]=38;
				colors["deepskyblue"]=39;
				colors["dimgray"]=40;
				colors["dodgerblue"]=41;
				colors["firebrick"]=42;
				colors["floralwhite"]=43;
				colors["forestgreen"]=44;
				colors["fuchsia"]=45;
				colors["gainsboro"]=46;
				colors["ghostwhite"]=47;
				colors["gold"]=48;
				colors["goldenrod"]=49;
				colors["gray"]=50;
				colors["green"]=51;
				colors["greenyellow"]=52;
				colors["honeydew"]=53;
				colors["hotpink"]=54;
				colors["indianred"]=55;
				colors["indigo"]=56;
				colors["ivory"]=57;
				colors["khaki"]=58;
				colors["lavender"]=59;
				colors["lavenderblush"]=60;
				colors["lawngreen"]=61;
				colors["lemonchiffon"]=62;
				colors["lightblue"]=63;
				colors["lightcoral"]=64;
				colors["lightcyan"]=65;
				colors["lightgoldenrodyellow"]=66;
				colors["lightgray"]=67;
				colors["lightgreen"]=68;
				colors["lightpink"]=69;
				colors["lightsalmon"]=70;
				colors["lightseagreen"]=71;
				colors["lightskyblue"]=72;
				colors["lightslategray"]=73;
				colors["lightsteelblue"]=74;
				colors["lightyellow"]=75;
				colors["lime"]=76;
				colors["limegreen"]=77;
				colors["linen"]=78;
				colors["magenta"]=79;
				colors["maroon"]=80;
				colors["mediumaquamarine"]=81;
				colors["mediumblue"]=82;
				colors["mediumorchid"]=83;
				colors["mediumpurple"]=84;
				colors["mediumseagreen"]=85;
				colors["mediumslateblue"]=86;
				colors["mediumspringgreen"]=87;
				colors["mediumturquoise"]=88;
				colors["mediumvioletred"]=89;
				colors["midnightblue"]=90;
				colors["mintcream"]=91;
				colors["mistyrose"]=92;
				colors["moccasin"]=93;
				colors["navajowhite"]=94;
				colors["navy"]=95;
				colors["oldlace"]=96;
				colors["olive"]=97;
				colors["olivedrab"]=98;
				colors["orange"]=99;
				colors["orangered"]=100;
				colors["orchid"]=101;
				colors["palegoldenrod"]=102;
				colors["palegreen"]=103;
				colors["paleturquoise"]=104;
				colors["palevioletred"]=105;
				colors["papayawhip"]=106;
				colors["peachpuff"]=107;
				colors["peru"]=108;
				colors["pink"]=109;
				colors["plum"]=110;
				colors["powderblue"]=111;
				colors["purple"]=112;
				colors["red"]=113;
				colors["rosybrown"]=114;
				colors["royalblue"]=115;
				colors["saddlebrown"]=116;
				colors["salmon"]=117;
				colors["sandybrown"]=118;
				colors["seagreen"]=119;
				colors["seashell"]=120;
				colors["sienna"]=121;
				colors["silver"]=122;
				colors["skyblue"]=123;
				colors["slateblue"]=124;
				colors["slategray"]=125;
				colors["snow"]=126;
				colors["springgreen"]=127;
				colors["steelblue"]=128;
				colors["tan"]=129;
				colors["teal"]=130;
				colors["thistle"]=131;
				colors["tomato"]=132;
				// Transparent is accepted like any named colour. It maps to case 133, which is
				// Color.Transparent.
				colors["transparent"]=133;
				colors["turquoise"]=134;
				colors["violet"]=135;
				colors["wheat"]=136;
				colors["white"]=137;
				colors["whitesmoke"]=138;
				colors["yellow"]=139;
				colors["yellowgreen"]=140;
				// The table is stored in the shared field only after all 140 entries have been
				// added.
				KeyIndexTables.NameIndex12 = colors;
			}

			// The lookup goes through ToLower, so "DarkBlue", "DARKBLUE" and "darkblue" all find
			// 21. Only exact names match, so an input with spaces or a spelling not in the table
			// fails the lookup.
			if (KeyIndexTables.NameIndex12.TryGetValue(strColor.ToLower (), out index)) { 
			// Turns the number from the table into the library Color. For example, "darkblue"
			// gives 21, which gives Color.DarkBlue, and "white" gives 137, which gives
			// Color.White.
			switch (index) {
			case 1: 	result = System.Drawing.Color.AntiqueWhite;	break;
			case 2: 	result = System.Drawing.Color.Aqua;		break;
			case 3: 	result = System.Drawing.Color.Aquamarine;		break;
			case 4: 	result = System.Drawing.Color.Azure;		break;
			case 5: 	result = System.Drawing.Color.Beige;		break;
			case 6: 	result = System.Drawing.Color.Bisque;		break;
			case 7: 	result = System.Drawing.Color.Black;		break;
			case 8: 	result = System.Drawing.Color.BlanchedAlmond;	break;
			case 9: 	result = System.Drawing.Color.Blue;		break;
			case 10: 	result = System.Drawing.Color.BlueViolet;		break;
			case 11: 	result = System.Drawing.Color.Brown;		break;
			case 12: 	result = System.Drawing.Color.BurlyWood;		break;
			case 13: 	result = System.Drawing.Color.CadetBlue;		break;
			case 14: 	result = System.Drawing.Color.Chartreuse;		break;
			case 15: 	result = System.Drawing.Color.Chocolate;		break;
			case 16: 	result = System.Drawing.Color.Coral;		break;
			case 17: 	result = System.Drawing.Color.CornflowerBlue;	break;
			case 18: 	result = System.Drawing.Color.Cornsilk;		break;
			case 19: 	result = System.Drawing.Color.Crimson;		break;
			case 20: 	result = System.Drawing.Color.Cyan;		break;
			case 21: 	result = System.Drawing.Color.DarkBlue;		break;
			case 22: 	result = System.Drawing.Color.DarkCyan;		break;
			case 23: 	result = System.Drawing.Color.DarkGoldenrod;	break;
			case 24: 	result = System.Drawing.Color.DarkGray;		break;
			case 25: 	result = System.Drawing.Color.DarkGreen;		break;
			case 26: 	result = System.Drawing.Color.DarkKhaki;		break;
			case 27: 	result = System.Drawing.Color.DarkMagenta;	break;
			case 28: 	result = System.Drawing.Color.DarkOliveGreen;	break;
			case 29: 	result = System.Drawing.Color.DarkOrange;		break;
			case 30: 	result = System.Drawing.Color.DarkOrchid;		break;
			case 31: 	result = System.Drawing.Color.DarkRed;		break;
			case 32: 	result = System.Drawing.Color.DarkSalmon;		break;
			case 33: 	result = System.Drawing.Color.DarkSeaGreen;	break;
			case 34: 	result = System.Drawing.Color.DarkSlateBlue;	break;
			case 35: 	result = System.Drawing.Color.DarkSlateGray;	break;
			case 36: 	result = System.Drawing.Color.DarkTurquoise;	break;
			case 37: 	result = System.Drawing.Color.DarkViolet;		break;
			case 38: 	result = System.Drawing.Color.DeepPink;		break;
			case 39: 	result = System.Drawing.Color.DeepSkyBlue;		break;
			case 40: 	result = System.Drawing.Color.DimGray;		break;
			case 41: 	result = System.Drawing.Color.DodgerBlue;		break;
			case 42: 	result = System.Drawing.Color.Firebrick;		break;
			case 43: 	result = System.Drawing.Color.FloralWhite;		break;
			case 44: 	result = System.Drawing.Color.ForestGreen;		break;
			case 45: 	result = System.Drawing.Color.Fuchsia;		break;
			case 46: 	result = System.Drawing.Color.Gainsboro;		break;
			case 47: 	result = System.Drawing.Color.GhostWhite;		break;
			case 48: 	result = System.Drawing.Color.Gold;		break;
			case 49: 	result = System.Drawing.Color.Goldenrod;		break;
			case 50: 	result = System.Drawing.Color.Gray;			break;
			case 51: 	result = System.Drawing.Color.Green;		break;
			case 52: 	result = System.Drawing.Color.GreenYellow;		break;
			case 53: 	result = System.Drawing.Color.Honeydew;		break;
			case 54: 	result = System.Drawing.Color.HotPink;		break;
			case 55: 	result = System.Drawing.Color.IndianRed;		break;
			case 56: 	result = System.Drawing.Color.Indigo;		break;
			case 57: 	result = System.Drawing.Color.Ivory;		break;
			case 58: 	result = System.Drawing.Color.Khaki;		break;
			case 59: 	result = System.Drawing.Color.Lavender;		break;
			case 60: 	result = System.Drawing.Color.LavenderBlush;	break;
			case 61: 	result = System.Drawing.Color.LawnGreen;		break;
			case 62: 	result = System.Drawing.Color.LemonChiffon;	break;
			case 63: 	result = System.Drawing.Color.LightBlue;		break;
			case 64: 	result = System.Drawing.Color.LightCoral;		break;
			case 65: 	result = System.Drawing.Color.LightCyan;		break;
			case 66: 	result = System.Drawing.Color.LightGoldenrodYellow;	break;
			case 67: 	result = System.Drawing.Color.LightGray;		break;
			case 68: 	result = System.Drawing.Color.LightGreen;		break;
			case 69: 	result = System.Drawing.Color.LightPink;		break;
			case 70: 	result = System.Drawing.Color.LightSalmon;		break;
			case 71: 	result = System.Drawing.Color.LightSeaGreen;	break;
			case 72: 	result = System.Drawing.Color.LightSkyBlue;	break;
			case 73: 	result = System.Drawing.Color.LightSlateGray;	break;
			case 74: 	result = System.Drawing.Color.LightSteelBlue;	break;
			case 75: 	result = System.Drawing.Color.LightYellow;		break;
			case 76: 	result = System.Drawing.Color.Lime;		break;
			case 77: 	result = System.Drawing.Color.LimeGreen;		break;
			case 78: 	result = System.Drawing.Color.Linen;		break;
			case 79: 	result = System.Drawing.Color.Magenta;		break;
			case 80: 	result = System.Drawing.Color.Maroon;		break;
			case 81: 	result = System.Drawing.Color.MediumAquamarine;	break;
			case 82: 	result = System.Drawing.Color.MediumBlue;		break;
			case 83: 	result = System.Drawing.Color.MediumOrchid;	break;
			case 84: 	result = System.Drawing.Color.MediumPurple;	break;
			case 85: 	result = System.Drawing.Color.MediumSeaGreen;	break;
			case 86: 	result = System.Drawing.Color.MediumSlateBlue;	break;
			case 87: 	result = System.Drawing.Color.MediumSpringGreen;	break;
			case 88: 	result = System.Drawing.Color.MediumTurquoise;	break;
			case 89: 	result = System.Drawing.Color.MediumVioletRed;	break;
			case 90: 	result = System.Drawing.Color.MidnightBlue;	break;
			case 91: 	result = System.Drawing.Color.MintCream;		break;
			case 92: 	result = System.Drawing.Color.MistyRose;		break;
			case 93: 	result = System.Drawing.Color.Moccasin;		break;
			case 94: 	result = System.Drawing.Color.NavajoWhite;		break;
			case 95: 	result = System.Drawing.Color.Navy;		break;
			case 96: 	result = System.Drawing.Color.OldLace;		break;
			case 97: 	result = System.Drawing.Color.Olive;		break;
			case 98: 	result = System.Drawing.Color.OliveDrab;		break;
			case 99: 	result = System.Drawing.Color.Orange;		break;
			case 100: 	result = System.Drawing.Color.OrangeRed;		break;
			case 101: 	result = System.Drawing.Color.Orchid;		break;
			case 102: 	result = System.Drawing.Color.PaleGoldenrod;	break;
			case 103:	result = System.Drawing.Color.PaleGreen;		break;
			case 104: 	result = System.Drawing.Color.PaleTurquoise;	break;
			case 105: 	result = System.Drawing.Color.PaleVioletRed;	break;
			case 106: 	result = System.Drawing.Color.PapayaWhip;		break;
			case 107: 	result = System.Drawing.Color.PeachPuff;		break;
			case 108: 	result = System.Drawing.Color.Peru;		break;
			case 109: 	result = System.Drawing.Color.Pink;		break;
			case 110: 	result = System.Drawing.Color.Plum;		break;
			case 111: 	result = System.Drawing.Color.PowderBlue;		break;
			case 112: 	result = System.Drawing.Color.Purple;		break;
			case 113: 	result = System.Drawing.Color.Red;		break;
			case 114: 	result = System.Drawing.Color.RosyBrown;		break;
			case 115: 	result = System.Drawing.Color.RoyalBlue;		break;
			case 116: 	result = System.Drawing.Color.SaddleBrown;		break;
			case 117: 	result = System.Drawing.Color.Salmon;		break;
			case 118: 	result = System.Drawing.Color.SandyBrown;		break;
			case 119: 	result = System.Drawing.Color.SeaGreen;		break;
			case 120: 	result = System.Drawing.Color.SeaShell;		break;
			case 121: 	result = System.Drawing.Color.Sienna;		break;
			case 122: 	result = System.Drawing.Color.Silver;		break;
			case 123: 	result = System.Drawing.Color.SkyBlue;		break;
			case 124: 	result = System.Drawing.Color.SlateBlue;		break;
			case 125: 	result = System.Drawing.Color.SlateGray;		break;
			case 126: 	result = System.Drawing.Color.Snow;		break;
			case 127: 	result = System.Drawing.Color.SpringGreen;		break;
			case 128: 	result = System.Drawing.Color.SteelBlue;		break;
			case 129: 	result = System.Drawing.Color.Tan;			break;
			case 130: 	result = System.Drawing.Color.Teal;		break;
			case 131: 	result = System.Drawing.Color.Thistle;		break;
			case 132: 	result = System.Drawing.Color.Tomato;		break;
			// Color.Transparent has alpha zero, so callers get a fully see-through colour rather
			// than an opaque one.
			case 133: 	result = System.Drawing.Color.Transparent;	break;
			case 134: 	result = System.Drawing.Color.Turquoise;		break;
			case 135: 	result = System.Drawing.Color.Violet;		break;
			case 136: 	result = System.Drawing.Color.Wheat;		break;
			case 137: 	result = System.Drawing.Color.White;		break;
			case 138: 	result = System.Drawing.Color.WhiteSmoke;		break;
			case 139: 	result = System.Drawing.Color.Yellow;		break;
			case 140: 	result = System.Drawing.Color.YellowGreen;		break;
			}
			}
			else { 
			    // An unknown name is reported as a parameter-type error and quotes the text as
			    // given, before lowercasing. For example, "Grey" produces "colour unknown color
			    // 'Grey'". Returning here keeps the previous RS.sv value untouched.
			    mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.Name + " unknown color '"+strColor+"'");
			    return;
			}
			// Reached only after a successful lookup, so the value stored is the mapped Color.
			RS.sv.Set (result);
		}
	}
}
