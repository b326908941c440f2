/*
 * Builds an in-memory table of nations keyed by a three-letter id, and answers lookups between
 * that id and a display name, a two-letter tld, a numeric UN code, two integer settings (outfit
 * and skin) and a ten-entry Color array. Every public static lookup first calls Init, which
 * creates one Nations instance on first use. Its constructor allocates the nine static
 * dictionaries and fills them with one AddNation call per row. Lookups never throw on a missing
 * key: string lookups return null, UNFromID returns 0, outfit and skin return 1, and colors return
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The instance itself holds no data: all tables are static fields, and the constructor is the only
/// code that fills them.
/// </summary>
public class Nations
{
    /// <summary>
    /// Used only as the marker Init tests; nothing reads members through it, so it stays null until
    /// the first construction completes without throwing.
    /// </summary>
    static Nations instance;
    /// <summary>
    /// The maps come in forward/backward pairs that AddNation keeps in step, so every key in one
    /// map is a value in its partner.
    /// </summary>
    static Dictionary<string, string> IDtoName;
    static Dictionary<string, string> NametoID;
    /// <summary>
    /// Only rows with a non-empty tld appear here and in TLDtoID.
    /// </summary>
    static Dictionary<string, string> IDtoTLD;
    static Dictionary<string, string> TLDtoID;
    /// <summary>
    /// Only rows with a positive UN code appear here and in UNtoID, so the two maps can hold fewer
    /// entries than IDtoName.
    /// </summary>
    static Dictionary<string, int> IDtoUN;
    static Dictionary<int, string> UNtoID;
    /// <summary>
    /// Each array holds ten colors in the order given by the column comments on the rows: shorts,
    /// socks, arms, sleeves, chest, the three flag slots, stripes and nums.
    /// </summary>
    static Dictionary<string, Color[]> Colors;
    /// <summary>
    /// Every stored row gets an entry here and in Skin; rows added through the short overload get 1
    /// in both.
    /// </summary>
    static Dictionary<string, int> Outfit;
    static Dictionary<string, int> Skin;

    /// <summary>
    /// Because the constructor is public and assigns static fields, any new Nations() replaces all
    /// nine dictionaries with freshly filled ones, whether or not Init created it.
    /// </summary>
    public Nations()
    {
        // The maps must exist before the first AddNation call below, since AddNation calls Add on
        // each of them.
        IDtoName = new Dictionary<string, string>();
        NametoID = new Dictionary<string, string>();
        IDtoTLD = new Dictionary<string, string>();
        TLDtoID = new Dictionary<string, string>();
        IDtoUN = new Dictionary<string, int>();
        UNtoID = new Dictionary<int, string>();
        Colors = new Dictionary<string, Color[]>();
        Outfit = new Dictionary<string, int>();
        Skin = new Dictionary<string, int>();

        // Shared palette reused by the rows below; each Color argument is a float from 0 to 1 per
        // channel, with alpha defaulting to 1.
        Color white = Color.white;
        Color black = Color.black;
        Color grey = Color.gray;
        Color red = Color.red;
        // For example, green is (0, 0.7, 0), a darker shade than Unity's built-in Color.green,
        // which is (0, 1, 0).
        Color green = new Color(0, 0.7f, 0);
        Color blue = Color.blue;
        Color yellow = Color.yellow;
        Color cyan = Color.cyan;
        Color orange = new Color(1, 0.4f, 0);
        Color maroon = new Color(0.5f, 0, 0);
        Color islamic = new Color(0, 0.5f, 0);
        Color invasion = new Color(0.25f, 0.25f, 0.25f);
        Color austrian = new Color(0.8f, 0.8f, 0.8f);
        Color argentina = new Color(0, 0.3f, 1);
        Color porto = new Color(0.5f, 0.75f, 1);
        Color dorito = new Color(0, 0, 0.7f);

        // Short form, with arguments name, tld, id and UN code; the row gets outfit 1, skin 1 and
        // the default white-and-black colors.
        AddNation("Aruba", "AW", "ABW", 533);
        // C# has no octal integer literals, so the leading zeros are only padding: 004 is 4 and
        // 008 is 8, and IDFromUN(4) returns "AFG".
        AddNation("Afghanistan", "AF", "AFG", 004);
        AddNation("Angola", "AO", "AGO", 024);
        AddNation("Anguilla", "AI", "AIA", 660);
        AddNation("Åland Islands", "AX", "ALA", 248);
        // Full form: after the UN code come outfit and skin, then ten colors that line up with the
        // column comment on the same line.
        AddNation("Albania", "AL", "ALB", 008, 1, 1,    /*  Shorts,     Socks,      Arms,       Sleeves,    Chest,      L Flag,     M Flag,                     S Flag,     Stripes,    Nums    */
            new Color[] { maroon, maroon, maroon, maroon, invasion, austrian, austrian, austrian, austrian, austrian });
        AddNation("Andorra", "AD", "AND", 020);
        AddNation("United Arab Emirates", "AE", "ARE", 784);
        AddNation("Argentina", "AR", "ARG", 032, 1, 1,          /*  Shorts,     Socks,      Arms,       Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { porto, white, white, white, white, dorito, porto, porto, dorito, dorito });
        AddNation("Armenia", "AM", "ARM", 051);
        AddNation("American Samoa", "AS", "ASM", 016);
        AddNation("Antigua and Barbuda", "AG", "ATG", 028);
        AddNation("Australia", "AU", "AUS", 036);
        AddNation("Austria", "AT", "AUT", 040, 1, 1,            /*  Shorts,     Socks,      Arms,       Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, red, white, white, white, white, white, black, black, black });
        AddNation("Azerbaijan", "AZ", "AZE", 031);
        AddNation("Burundi", "BI", "BDI", 108);
        // Colors built through ColorUtil.FromHex are declared just before the row that first needs
        // them and stay in scope for later rows; Brazil and Netherlands reuse this one.
        Color belgian = ColorUtil.FromHex("ade9fc");
        AddNation("Belgium", "BE", "BEL", 056, 1, 1,            /*  Shorts,     Socks,      Arms,       Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, black, white, black, black, belgian, belgian, black, red, black });
        AddNation("Benin", "BJ", "BEN", 204);
        AddNation("Bonaire", "BQ", "BES", 535);
        AddNation("Burkina Faso", "BF", "BFA", 854);
        AddNation("Bangladesh", "BD", "BGD", 050);
        AddNation("Bulgaria", "BG", "BGR", 100);
        AddNation("Bahrain", "BH", "BHR", 048);
        AddNation("Bahamas", "BS", "BHS", 044);
        AddNation("Bosnia and Herzegovina", "BA", "BIH", 070);
        AddNation("Saint Barthelemy", "BL", "BLM", 652);
        AddNation("Belarus", "BY", "BLR", 112);
        AddNation("Belize", "BZ", "BLZ", 084);
        AddNation("Bermuda", "BM", "BMU", 060);
        AddNation("Bolivia", "BO", "BOL", 068);
        // Skin 2 here, where most rows with colors pass 1.
        AddNation("Brazil", "BR", "BRA", 076, 1, 2, /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,          L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { yellow, yellow, yellow, yellow, blue, blue, belgian, white, blue, white });
        AddNation("Barbados", "BB", "BRB", 052);
        AddNation("Brunei", "BN", "BRN", 096);
        AddNation("Bhutan", "BT", "BTN", 064);
        AddNation("Botswana", "BW", "BWA", 072);
        AddNation("Central African Republic", "CF", "CAF", 140);
        AddNation("Canada", "CA", "CAN", 124);
        AddNation("Cocos (Keeling) Islands", "CC", "CCK", 166);
        AddNation("Switzerland", "CH", "CHE", 756, 1, 1,         /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, maroon, red, white, white, red, white, white, white, maroon });
        AddNation("Chile", "CL", "CHL", 152, 1, 1,               /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, red, red, red, red, white, white, white, white, white });
        AddNation("China", "CN", "CHN", 156);
        AddNation("Côte d'Ivoire", "CI", "CIV", 384);
        AddNation("Cameroon", "CM", "CMR", 120);
        AddNation("DR Congo", "CD", "COD", 180);
        AddNation("Congo", "CG", "COG", 178);
        AddNation("Cook Islands", "CK", "COK", 184);
        AddNation("Colombia", "CO", "COL", 170, 1, 1,           /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { austrian, white, white, white, dorito, dorito, dorito, yellow, yellow, white });
        AddNation("Comoros", "KM", "COM", 174);
        AddNation("Cape Verde", "CV", "CPV", 132);
        AddNation("Costa Rica", "CR", "CRI", 188);
        AddNation("Cuba", "CU", "CUB", 192);
        AddNation("Curaçao", "CW", "CUW", 531);
        AddNation("Christmas Island", "CX", "CXR", 162);
        AddNation("Cayman Islands", "KY", "CYM", 136);
        AddNation("Cyprus", "CY", "CYP", 196);
        AddNation("Czech Republic", "CZ", "CZE", 203, 1, 1,      /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, maroon, red, red, maroon, white, white, blue, blue, white });
        AddNation("Germany", "DE", "DEU", 276, 1, 1,            /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,    S Flag,     Stripes,    Nums    */
            new Color[] { white, white, black, white, black, black, black, white, black, white });
        AddNation("Djibouti", "DJ", "DJI", 262);
        AddNation("Dominica", "DM", "DMA", 212);
        AddNation("Denmark", "DK", "DNK", 208);
        AddNation("Dominican Republic", "DO", "DOM", 214);
        AddNation("Algeria", "DZ", "DZA", 012);
        AddNation("Ecuador", "EC", "ECU", 218);
        AddNation("Egypt", "EG", "EGY", 818);
        // With an empty tld and UN code 0, this row is stored only in the name, outfit, skin and
        // color maps. As a result IDFromTLD and IDFromUN never return "ENG", and UNFromID("ENG")
        // gives 0, just as for an unknown id.
        AddNation("England", "", "ENG", 0);
        AddNation("Eritrea", "ER", "ERI", 232);
        AddNation("Western Sahara", "EH", "ESH", 732);
        AddNation("Spain", "ES", "ESP", 724, 1, 1,               /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, red, white, red, blue, white, white, white, red, white });
        AddNation("Estonia", "EE", "EST", 233);
        AddNation("Ethiopia", "ET", "ETH", 231);
        AddNation("Finland", "FI", "FIN", 246);
        AddNation("Fiji", "FJ", "FJI", 242);
        AddNation("Falkland Islands", "FK", "FLK", 238);
        AddNation("France", "FR", "FRA", 250, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { blue, blue, white, dorito, blue, white, white, blue, red, white });
        AddNation("Faroe Islands", "FO", "FRO", 234);
        AddNation("Micronesia", "FM", "FSM", 583);
        AddNation("Gabon", "GA", "GAB", 266);
        AddNation("United Kingdom", "GB", "GBR", 826);
        AddNation("Georgia", "GE", "GEO", 268);
        AddNation("Guernsey", "GG", "GGY", 831);
        AddNation("Ghana", "GH", "GHA", 288);
        AddNation("Gibraltar", "GI", "GIB", 292);
        AddNation("Guinea", "GN", "GIN", 324);
        AddNation("Guadeloupe", "GP", "GLP", 312);
        AddNation("Gambia", "GM", "GMB", 270);
        AddNation("Guinea-Bissau", "GW", "GNB", 624);
        AddNation("Equatorial Guinea", "GQ", "GNQ", 226);
        AddNation("Greece", "GR", "GRC", 300, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { white, white, white, white, white, blue, blue, blue, blue, blue });
        AddNation("Grenada", "GD", "GRD", 308);
        AddNation("Greenland", "GL", "GRL", 304);
        AddNation("Guatemala", "GT", "GTM", 320);
        AddNation("French Guiana", "GF", "GUF", 254);
        AddNation("Guam", "GU", "GUM", 316);
        AddNation("Guyana", "GY", "GUY", 328);
        AddNation("Hong Kong", "HK", "HKG", 344);
        AddNation("Honduras", "HN", "HND", 340);
        Color croatian = ColorUtil.FromHex("115DB1");
        AddNation("Croatia", "HR", "HRV", 191, 1, 1,            /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, white, white, white, white, croatian, croatian, croatian, croatian, croatian });
        AddNation("Haiti", "HT", "HTI", 332);
        AddNation("Hungary", "HU", "HUN", 348, 1, 1,            /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { maroon, maroon, white, islamic, white, white, white, maroon, islamic, white });
        AddNation("Indonesia", "ID", "IDN", 360);
        AddNation("Isle of Man", "IM", "IMN", 833);
        AddNation("India", "IN", "IND", 356);
        AddNation("Ireland", "IE", "IRL", 372, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { green, green, white, green, white, white, white, white, white, islamic });
        AddNation("Iran", "IR", "IRN", 364);
        AddNation("Iraq", "IQ", "IRQ", 368);
        AddNation("Iceland", "IS", "ISL", 352, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { blue, blue, white, red, blue, white, white, white, red, white });
        AddNation("Israel", "IL", "ISR", 376);
        // Skin 3 here; the United States row also passes 3.
        AddNation("Italy", "IT", "ITA", 380, 1, 3,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { blue, blue, blue, white, white, white, white, red, blue, blue });
        AddNation("Jamaica", "JM", "JAM", 388);
        AddNation("Jersey", "JE", "JEY", 832);
        AddNation("Jordan", "JO", "JOR", 400);
        AddNation("Japan", "JP", "JPN", 392);
        AddNation("Kazakhstan", "KZ", "KAZ", 398);
        AddNation("Kenya", "KE", "KEN", 404);
        AddNation("Kyrgyzstan", "KG", "KGZ", 417);
        AddNation("Cambodia", "KH", "KHM", 116);
        AddNation("Kiribati", "KI", "KIR", 296);
        AddNation("Saint Kitts and Nevis", "KN", "KNA", 659);
        AddNation("South Korea", "KR", "KOR", 410);
        AddNation("Kosovo", "", "KOS", 0);
        AddNation("Kuwait", "KW", "KWT", 414);
        AddNation("Laos", "LA", "LAO", 418);
        AddNation("Lebanon", "LB", "LBN", 422);
        AddNation("Liberia", "LR", "LBR", 430);
        AddNation("Libya", "LY", "LBY", 434);
        AddNation("Saint Lucia", "LC", "LCA", 662);
        AddNation("Liechtenstein", "LI", "LIE", 438);
        AddNation("Sri Lanka", "LK", "LKA", 144);
        AddNation("Lesotho", "LS", "LSO", 426);
        AddNation("Lithuania", "LT", "LTU", 440);
        AddNation("Luxembourg", "LU", "LUX", 442);
        AddNation("Latvia", "LV", "LVA", 428);
        AddNation("Macao", "MO", "MAC", 446);
        AddNation("Saint-Martin", "MF", "MAF", 663);
        AddNation("Morocco", "MA", "MAR", 504);
        AddNation("Monaco", "MC", "MCO", 492);
        AddNation("Moldova", "MD", "MDA", 498);
        AddNation("Madagascar", "MG", "MDG", 450);
        AddNation("Maldives", "MV", "MDV", 462);
        AddNation("Mexico", "MX", "MEX", 484);
        AddNation("Marshall Islands", "MH", "MHL", 584);
        AddNation("Macedonia", "MK", "MKD", 807);
        AddNation("Mali", "ML", "MLI", 466);
        AddNation("Malta", "MT", "MLT", 470);
        AddNation("Myanmar", "MM", "MMR", 104);
        AddNation("Montenegro", "ME", "MNE", 499);
        AddNation("Mongolia", "MN", "MNG", 496);
        AddNation("Northern Mariana Islands", "MP", "MNP", 580);
        AddNation("Mozambique", "MZ", "MOZ", 508);
        AddNation("Mauritania", "MR", "MRT", 478);
        AddNation("Montserrat", "MS", "MSR", 500);
        AddNation("Martinique", "MQ", "MTQ", 474);
        AddNation("Mauritius", "MU", "MUS", 480);
        AddNation("Malawi", "MW", "MWI", 454);
        AddNation("Malaysia", "MY", "MYS", 458);
        AddNation("Mayotte", "YT", "MYT", 175);
        AddNation("Namibia", "NA", "NAM", 516);
        AddNation("New Caledonia", "NC", "NCL", 540);
        AddNation("Niger", "NE", "NER", 562);
        AddNation("Nigeria", "NG", "NGA", 566);
        AddNation("Nicaragua", "NI", "NIC", 558);
        // No tld and UN code 0, so, like England, this row is reachable only by id or name.
        AddNation("Northern Ireland", "", "NIR", 0, 1, 1,        /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { green, dorito, white, white, white, white, white, white, green, green });
        // Uses the same ten color values as the row above, but as a separate array, so changing
        // one entry's array through ColorsFromID leaves the other untouched.
        AddNation("Will Grigg", "", "WIL", 0, 1, 1,        /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { green, dorito, white, white, white, white, white, white, green, green });
        AddNation("Niue", "NU", "NIU", 570);
        AddNation("Netherlands", "NL", "NLD", 528, 1, 1,          /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { orange, orange, white, orange, orange, blue, belgian, white, blue, blue });
        AddNation("Norway", "NO", "NOR", 578);
        AddNation("Nepal", "NP", "NPL", 524);
        AddNation("Nauru", "NR", "NRU", 520);
        AddNation("New Zealand", "NZ", "NZL", 554);
        AddNation("Oman", "OM", "OMN", 512);
        AddNation("Pakistan", "PK", "PAK", 586);
        AddNation("Panama", "PA", "PAN", 591);
        AddNation("Peru", "PE", "PER", 604);
        AddNation("Philippines", "PH", "PHL", 608);
        AddNation("Palau", "PW", "PLW", 585);
        AddNation("Papua New Guinea", "PG", "PNG", 598);
        AddNation("Poland", "PL", "POL", 616, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { white, white, white, white, red, red, red, red, red, red });
        AddNation("Puerto Rico", "PR", "PRI", 630);
        AddNation("North Korea", "KP", "PRK", 408);
        // Two more hex-built colors used only by the Portugal row.
        Color portuguese = ColorUtil.FromHex("32F0C8");
        Color primal = ColorUtil.FromHex("327869");
        AddNation("Portugal", "PT", "PRT", 620, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, maroon, white, red, red, portuguese, primal, white, primal, portuguese });
        AddNation("Paraguay", "PY", "PRY", 600);
        AddNation("Palestine", "PS", "PSE", 275);
        AddNation("French Polynesia", "PF", "PYF", 258);
        AddNation("Qatar", "QA", "QAT", 634);
        AddNation("Réunion", "RE", "REU", 638);
        // Declared inline with a Color constructor rather than FromHex; it fills four of Romania's
        // ten slots.
        Color romanian = new Color(1, 0.8f, 0);
        AddNation("Romania", "RO", "ROU", 642, 1, 1,             /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { romanian, red, blue, romanian, romanian, red, romanian, blue, red, red });
        AddNation("Russia", "RU", "RUS", 643, 1, 1,                 /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { maroon, maroon, maroon, yellow, maroon, white, white, white, red, argentina });
        AddNation("Rwanda", "RW", "RWA", 646);
        AddNation("Saudi Arabia", "SA", "SAU", 682);
        AddNation("Scotland", "", "SCO", 0);
        AddNation("Sudan", "SD", "SDN", 729);
        AddNation("Senegal", "SN", "SEN", 686);
        AddNation("Singapore", "SG", "SGP", 702);
        AddNation("Solomon Islands", "SB", "SLB", 090);
        AddNation("Sierra Leone", "SL", "SLE", 694);
        AddNation("El Salvador", "SV", "SLV", 222);
        AddNation("San Marino", "SM", "SMR", 674);
        AddNation("Somalia", "SO", "SOM", 706);
        AddNation("Saint Pierre and Miquelon", "PM", "SPM", 666);
        AddNation("Serbia", "RS", "SRB", 688);
        AddNation("South Sudan", "SS", "SSD", 728);
        AddNation("São Tomé and Príncipe", "ST", "STP", 678);
        AddNation("Suriname", "SR", "SUR", 740);
        AddNation("Slovakia", "SK", "SVK", 703, 1, 1,               /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { white, white, blue, blue, blue, blue, blue, white, white, blue });
        AddNation("Slovenia", "SI", "SVN", 705);
        AddNation("Sweden", "SE", "SWE", 752, 1, 1,                 /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { yellow, yellow, yellow, yellow, argentina, dorito, dorito, white, dorito, dorito });
        AddNation("Swaziland", "SZ", "SWZ", 748);
        AddNation("Sint Maarten", "SX", "SXM", 534);
        AddNation("Seychelles", "SC", "SYC", 690);
        AddNation("Syria", "SY", "SYR", 760);
        AddNation("Tahiti", "", "TAH", 0);
        AddNation("Turks and Caicos Islands", "TC", "TCA", 796);
        AddNation("Chad", "TD", "TCD", 148);
        AddNation("Togo", "TG", "TGO", 768);
        AddNation("Thailand", "TH", "THA", 764);
        AddNation("Tajikistan", "TJ", "TJK", 762);
        AddNation("Turkmenistan", "TM", "TKM", 795);
        AddNation("Timor-Leste", "TL", "TLS", 626);
        AddNation("Tonga", "TO", "TON", 776);
        AddNation("Trinidad and Tobago", "TT", "TTO", 780);
        AddNation("Tunisia", "TN", "TUN", 788);
        AddNation("Turkey", "TR", "TUR", 792, 1, 1,                 /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, red, red, red, black, cyan, cyan, cyan, white, cyan });
        AddNation("Tuvalu", "TV", "TUV", 798);
        AddNation("Taiwan", "TW", "TWN", 158);
        AddNation("Tanzania", "TZ", "TZA", 834);
        AddNation("Uganda", "UG", "UGA", 800);
        AddNation("Ukraine", "UA", "UKR", 804, 1, 1,                /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { yellow, yellow, yellow, dorito, yellow, dorito, dorito, dorito, yellow, blue });
        // Local color reused across several of Uruguay's slots.
        Color uruguayan = new Color(0.4f, 0.6f, 1);
        AddNation("Uruguay", "UY", "URY", 858, 1, 1,                /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { uruguayan, uruguayan, black, uruguayan, black, white, white, white, uruguayan, white });
        // Outfit 1 and skin 3, as for Italy.
        AddNation("United States", "US", "USA", 840, 1, 3,         /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { white, blue, white, blue, white, black, maroon, white, dorito, black });
        AddNation("Uzbekistan", "UZ", "UZB", 860);
        AddNation("Vatican City", "VA", "VAT", 336);
        AddNation("Saint Vincent and the Grenadines", "VC", "VCT", 670);
        AddNation("Venezuela", "VE", "VEN", 862);
        AddNation("British Virgin Islands", "VG", "VGB", 092);
        AddNation("U.S. Virgin Islands", "VI", "VIR", 850);
        AddNation("Vietnam", "VN", "VNM", 704);
        AddNation("Vanuatu", "VU", "VUT", 548);
        // No tld and UN code 0, with skin 2; grey from the palette is used only by this row.
        AddNation("Wales", "", "WAL", 0, 1, 2,        /*  Shorts,     Socks,      Arms,     Sleeves,    Chest,      L Flag,     M Flag,     S Flag,     Stripes,    Nums    */
            new Color[] { red, red, white, white, white, grey, invasion, invasion, invasion, invasion });
        AddNation("Wallis and Futuna", "WF", "WLF", 876);
        AddNation("Samoa", "WS", "WSM", 882);
        AddNation("Yemen", "YE", "YEM", 887);
        AddNation("South Africa", "ZA", "ZAF", 710);
        // Another row with no tld and UN code 0. Like the others of its kind, it shares no key
        // with any row, because AddNation skips empty tlds and zero codes.
        AddNation("Zanzibar", "", "ZAN", 0);
        AddNation("Zambia", "ZM", "ZMB", 894);
        AddNation("Zimbabwe", "ZW", "ZWE", 716);
    }

    /// <summary>
    /// Exact, case-sensitive match on the display name under the default string comparer, so
    /// "aruba" returns null while "Aruba" returns "ABW". A null name throws ArgumentNullException
    /// from ContainsKey instead of returning null.
    /// </summary>
    public static string IDFromName(string name)
    {
        Init();
        if (NametoID.ContainsKey(name))
            return NametoID[name];
        return null;
    }

    /// <summary>
    /// Keys are the uppercase three-letter ids; an unknown id returns null and a null id throws
    /// from ContainsKey.
    /// </summary>
    public static string NameFromID(string code)
    {
        Init();
        if (IDtoName.ContainsKey(code))
            return IDtoName[code];
        return null;
    }

    /// <summary>
    /// The fallback 1 equals the value the short AddNation overload stores, so an unknown id and a
    /// plain row give the same result.
    /// </summary>
    public static int OutfitFromID(string code)
    {
        Init();
        if (Outfit.ContainsKey(code))
            return Outfit[code];
        return 1;
    }

    /// <summary>
    /// Same fallback as OutfitFromID: unknown ids and rows added with the short overload both yield
    /// 1.
    /// </summary>
    public static int SkinFromID(string code)
    {
        Init();
        if (Skin.ContainsKey(code))
            return Skin[code];
        return 1;
    }

    /// <summary>
    /// Returns the stored array itself, so writing into it changes what every later call sees for
    /// that id. Known ids always give ten entries, because empty arrays are replaced at insert
    /// time; unknown ids give null.
    /// </summary>
    public static Color[] ColorsFromID(string code)
    {
        Init();
        if (Colors.ContainsKey(code))
            return Colors[code];
        return null;
    }

    /// <summary>
    /// Keys are the two-letter uppercase tlds passed to AddNation, so "aw" finds nothing and "AW"
    /// returns "ABW"; an empty string is never a key.
    /// </summary>
    public static string IDFromTLD(string code)
    {
        Init();
        if (TLDtoID.ContainsKey(code))
            return TLDtoID[code];
        return null;
    }

    /// <summary>
    /// Returns null both for unknown ids and for known rows stored without a tld, such as "SCO".
    /// </summary>
    public static string TLDFromID(string code)
    {
        Init();
        if (IDtoTLD.ContainsKey(code))
            return IDtoTLD[code];
        return null;
    }

    /// <summary>
    /// 0 is never stored as a key, so IDFromUN(0) always returns null even though several rows were
    /// added with 0.
    /// </summary>
    public static string IDFromUN(int code)
    {
        Init();
        if (UNtoID.ContainsKey(code))
            return UNtoID[code];
        return null;
    }

    /// <summary>
    /// The fallback 0 matches the code of rows added with UN 0, so callers cannot tell such a row
    /// from an unknown id by this result alone.
    /// </summary>
    public static int UNFromID(string code)
    {
        Init();
        if (IDtoUN.ContainsKey(code))
            return IDtoUN[code];
        return 0;
    }

    /// <summary>
    /// Lazy one-time setup: the first lookup builds every table and later calls return at once. If
    /// the constructor throws, instance stays null and the next call rebuilds from scratch.
    /// </summary>
    static void Init()
    {
        if (instance == null)
        {
            instance = new Nations();
        }
    }

    /// <summary>
    /// Passing an empty array makes the full overload substitute the default palette, so plain rows
    /// still get ten colors.
    /// </summary>
    void AddNation(string name, string tld, string id, int un)
    {
        AddNation(name, tld, id, un, 1, 1, new Color[] { });
    }

    /// <summary>
    /// Writes one row into every applicable map. Because the last parameter is params, a call site
    /// may pass either a Color[] or a bare list of colors.
    /// </summary>
    void AddNation(string name, string tld, string id, int un, int outfit, int skin, params Color[] colors)
    {
        // Dictionary.Add throws ArgumentException on a repeated key. A duplicate id or name
        // therefore stops the constructor partway, with earlier rows already inserted and Init
        // left to retry on the next lookup.
        IDtoName.Add(id, name);
        NametoID.Add(name, id);

        // Skipping empty tlds keeps rows without one from all trying to claim the key "" in
        // TLDtoID, where the second would throw.
        if (!string.IsNullOrEmpty(tld))
        {
            IDtoTLD.Add(id, tld);
            TLDtoID.Add(tld, id);
        }

        // Only positive codes are mapped, so the many rows passed 0 do not collide in UNtoID; a
        // negative code would be dropped the same way.
        if (un > 0)
        {
            IDtoUN.Add(id, un);
            UNtoID.Add(un, id);
        }

        // Stored for every row regardless of tld or UN code, so these lookups succeed for any id
        // present in IDtoName.
        Outfit.Add(id, outfit);
        Skin.Add(id, skin);

        // Default is five white slots followed by five black ones. No other length check exists,
        // so an array with a count other than ten is stored as given.
        if (colors.Length == 0)
            colors = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white, Color.black, Color.black, Color.black, Color.black, Color.black };

        // The array reference is stored directly, which is why ColorsFromID hands callers the same
        // instance.
        Colors.Add(id, colors);
    }
}
