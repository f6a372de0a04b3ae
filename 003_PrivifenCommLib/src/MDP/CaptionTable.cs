/*
 * Maps a numeric caption index to a fixed caption text and the font width to draw it with. The
 * captions are private string constants gathered once into a static array, and a caption's
 * position in that array is its lookup key, so every CaptionTable instance reads the same 100
 * shared entries. Callers use Length to bound an index and the indexer to fetch a
 * CaptionTableEntry, whose font and text can only be read. Nothing is computed at lookup time: the
 * result is whatever entry sits in that array slot.
 */
namespace Privifen.CommLib.MDP
{
    public class CaptionTable
    {
        /// <summary>
        /// Caption texts are stored letter-spaced, with one space between letters and wider gaps
        /// between words. The entry returns these exact characters, including case and leading
        /// spaces, because nothing in this class trims, pads or changes case. Declaration order
        /// here does not set table order; only a constant's position inside _table decides its
        /// index.
        /// </summary>
        private const string _ply = "P LY";
        /// <summary>
        /// Short and long forms of the same stat are separate constants with separate indices. For
        /// example, aces appear as _ace at 1, _ac at 5 and _aces at 66, so a caller picks a form by
        /// choosing the index.
        /// </summary>
        private const string _ace = "A C E";
        private const string _kls = "K L S";
        private const string _blk = "B L K";
        /// <summary>
        /// The single leading space is part of the caption, so entry 4 returns it one character
        /// longer than its letters alone.
        /// </summary>
        private const string _dig = " D I G";
        private const string _ac = "A C";
        private const string _kl = "K L";
        private const string _bl = "B L";
        private const string _dg = "D G";
        private const string _fl = "F L";
        private const string _fls = "F L S";
        private const string _pts = "P T S";
        private const string _pnlty = "P N LT Y";
        /// <summary>
        /// Mixed case like this is kept exactly as written. Indices 11 and 12 both hold penalty
        /// captions and differ only in their text.
        /// </summary>
        private const string _penalty = "P e N A Lt Y";
        private const string _adv = "A D V";
        private const string _time = "T I M E";
        private const string _on = "O N";
        private const string _dn = "D N";
        private const string _dwn = "D W N";
        private const string _to = "T O";
        private const string _go = "G O";
        private const string _tol = "T O L";
        private const string _pen = "P E N";
        private const string _sog = "S O G";
        private const string _won = "W O N";
        private const string _mat = "M A T";
        private const string _1st = "1 S T";
        /// <summary>
        /// Three spaces separate the two words, so this caption is wider than the letter spacing
        /// alone would make it.
        /// </summary>
        private const string _tmfls = "T M   F L S";
        private const string _setwon = "S e T   W O N";
        private const string _shots = "S H O T S";
        private const string _match = "M A T C H";
        private const string _1stdn = "1 S T   D N";
        private const string _saves = "S A V E S";
        private const string _fouls = "F O U L S";
        private const string _prev = "P R E V";
        private const string _games = "G A M E S";

        /// <summary>
        /// Period-name captions in long and short forms; they fill indices 37 through 44 of the
        /// table.
        /// </summary>
        private const string _period = "P E R I O D";
        private const string _quarter = "Q u a r T e r";
        /// <summary>
        /// The six leading spaces belong to the caption and are returned unchanged at index 39.
        /// </summary>
        private const string _half = "      H A L F";
        private const string _game = "G A M E";
        private const string _per = "P E R";
        private const string _qtr = "Q T R";
        private const string _hlf = "H L F";
        private const string _set = "S E T";

        /// <summary>
        /// These constants are also not in table order. For example, _couloir is declared after
        /// _epreuve but sits at index 93, while _epreuve sits at 95.
        /// </summary>
        private const string _ckicks = "C K I C K S";
        private const string _down = "D O W N";
        private const string _ball = "B A L L";
        private const string _h_g = "H - G";
        private const string _weight = "W E I G H T";
        private const string _strike = "S T R I K E";
        private const string _inning = "I N N I N G";
        private const string _out = "O U T";
        private const string _h_e = "H / E";
        private const string _round = "R O U N D";
        private const string _to20 = "T O    2 0";
        private const string _sets = "S E T S";
        private const string _guest2 = "G U E S T 2";
        private const string _event = "E V E N T";
        private const string _guest3 = "G U E S T 3";
        private const string _heat = "H E A T";
        private const string _place = "P L A C E";
        private const string _lane = "L A N E";
        private const string _rebound = "R E B O U N D";
        private const string _assists = "A S S I S T S";
        private const string _steals = "S T E A L S";
        private const string _blocks = "B L O C K S";
        private const string _aces = "A C E S";
        private const string _kills = "K I L L S";
        private const string _digs = "D I G S";
        /// <summary>
        /// Holds two spaces and no letters; index 69 returns it in single width.
        /// </summary>
        private const string _space = "  ";
        private const string _poss = "P O S S";
        private const string _team = "T E A M";
        /// <summary>
        /// Eight leading spaces set this apart from _qtr, so the two quarter captions are distinct
        /// entries at 42 and 72.
        /// </summary>
        private const string _sp_qtr = "        Q T R";
        private const string _plr = "P L R";
        private const string _gndballs = "G R N D    B A L L S";
        private const string _faceoffs = "F A C E    O F F S";
        private const string _corners = "C O R N E R S";
        private const string _plyr = "P LY R";
        private const string _foul = "F O U L";
        private const string _drawctrl = "D R A W   C T R L";
        private const string _essais = "E S S A I S";
        private const string _afaire = "A   F A I R E";
        private const string _ballau = "B A L L   A U";
        private const string _quart = "Q U A R T";
        private const string _tirs = "T I R S";
        private const string _demi = "D E M I";
        private const string _setsg = "S E T S   G";
        private const string _balle = "B A L L E";
        private const string _prise = "P R I S E";
        private const string _manche = "M A N C H E";
        private const string _retrait = "R E t R A i t";
        private const string _cser = "C S / E R";
        private const string _rang = "R A N G";
        private const string _epreuve = "e P R e U V e";
        private const string _serie = "S E R I E";
        private const string _couloir = "C O U L O i R";
        private const string _vis2 = "V I S   2";
        private const string _vis3 = "V I S   3";
        private const string _player = "P L A Y E R";
        private const string _inn = "I N N";

        /// <summary>
        /// A caption's position in this array is the number callers pass to the indexer. Append new
        /// entries only: inserting or removing one shifts every later index and changes what
        /// existing callers get. Indices 62 through 68 use FontWidth.DOUB8 and every other entry
        /// uses SING8; for example, index 63 yields the assists text in double width, while index 1
        /// yields the shorter ace text in single width. The array is built once, when the type is
        /// first used, and is never reassigned.
        /// </summary>
        private static readonly CaptionTableEntry[] _table = {
            new CaptionTableEntry(FontWidth.SING8, _ply),       // 0 - Player
            new CaptionTableEntry(FontWidth.SING8, _ace),       // 1 - Aces
            new CaptionTableEntry(FontWidth.SING8, _kls),       // 2 - Kills
            new CaptionTableEntry(FontWidth.SING8, _blk),       // 3 - Blocks 
            new CaptionTableEntry(FontWidth.SING8, _dig),       // 4 - Digs
            new CaptionTableEntry(FontWidth.SING8, _ac),        // 5 - Aces
            new CaptionTableEntry(FontWidth.SING8, _kl),        // 6 - Kills
            new CaptionTableEntry(FontWidth.SING8, _bl),        // 7 - Blocks
            new CaptionTableEntry(FontWidth.SING8, _dg),        // 8 - Digs
            new CaptionTableEntry(FontWidth.SING8, _fl),        // 9 - Fouls
            new CaptionTableEntry(FontWidth.SING8, _pts),       // 10 - PTS:
            new CaptionTableEntry(FontWidth.SING8, _pnlty),     // 11 - Penalty:
            new CaptionTableEntry(FontWidth.SING8, _penalty),   // 12 - Penalty:
            new CaptionTableEntry(FontWidth.SING8, _adv),       // 13 - Adv:
            new CaptionTableEntry(FontWidth.SING8, _time),      // 14 - Time:
            new CaptionTableEntry(FontWidth.SING8, _on),        // 15 - On
            new CaptionTableEntry(FontWidth.SING8, _dn),        // 16 - Dn
            new CaptionTableEntry(FontWidth.SING8, _to),        // 17 - To:
            new CaptionTableEntry(FontWidth.SING8, _go),        // 18 - Go:
            new CaptionTableEntry(FontWidth.SING8, _fls),       // 19 - Fls
            new CaptionTableEntry(FontWidth.SING8, _dwn),       // 20 - Down
            new CaptionTableEntry(FontWidth.SING8, _tol),       // 21 - TOL
            new CaptionTableEntry(FontWidth.SING8, _pen),       // 22 - Pen
            new CaptionTableEntry(FontWidth.SING8, _sog),       // 23 - SOG
            new CaptionTableEntry(FontWidth.SING8, _won),       // 24 - Won
            new CaptionTableEntry(FontWidth.SING8, _mat),       // 25 - Match
            new CaptionTableEntry(FontWidth.SING8, _1st),       // 26 - 1st
            new CaptionTableEntry(FontWidth.SING8, _tmfls),     // 27 - TM FLS
            new CaptionTableEntry(FontWidth.SING8, _setwon),    // 28 - Set Won
            new CaptionTableEntry(FontWidth.SING8, _shots),     // 29 - Shots
            new CaptionTableEntry(FontWidth.SING8, _match),     // 30 - Match
            new CaptionTableEntry(FontWidth.SING8, _1stdn),     // 31 - 1st Dn
            new CaptionTableEntry(FontWidth.SING8, _saves),     // 32 - Saves
            new CaptionTableEntry(FontWidth.SING8, _ckicks),    // 33 - C.Kicks
            new CaptionTableEntry(FontWidth.SING8, _fouls),     // 34 - FOULS
            new CaptionTableEntry(FontWidth.SING8, _prev),      // 35 -  Prev
            new CaptionTableEntry(FontWidth.SING8, _games),     // 36 - Games  
            new CaptionTableEntry(FontWidth.SING8, _period),    // 37 - PERIOD
            new CaptionTableEntry(FontWidth.SING8, _quarter),   // 38 - Quarter
            new CaptionTableEntry(FontWidth.SING8, _half),      // 39 -      HALF
            new CaptionTableEntry(FontWidth.SING8, _game),      // 40 - Game
            new CaptionTableEntry(FontWidth.SING8, _per),       // 41 - PER
            new CaptionTableEntry(FontWidth.SING8, _qtr),       // 42 - Qtr
            new CaptionTableEntry(FontWidth.SING8, _hlf),       // 43 - HLF
            new CaptionTableEntry(FontWidth.SING8, _set),       // 44 - Set
            new CaptionTableEntry(FontWidth.SING8, _down),      // 45 - Down
            new CaptionTableEntry(FontWidth.SING8, _ball),      // 46 - Ball
            new CaptionTableEntry(FontWidth.SING8, _h_g),       // 47 - H - G
            new CaptionTableEntry(FontWidth.SING8, _weight),    // 48 - Weight
            new CaptionTableEntry(FontWidth.SING8, _strike),    // 49 - Strike
            new CaptionTableEntry(FontWidth.SING8, _inning),    // 50 - Inning
            new CaptionTableEntry(FontWidth.SING8, _out),       // 51 - Out
            new CaptionTableEntry(FontWidth.SING8, _h_e),       // 52 - H / E
            new CaptionTableEntry(FontWidth.SING8, _round),     // 53 - Round
            new CaptionTableEntry(FontWidth.SING8, _to20),      // 54 - TO    20
            new CaptionTableEntry(FontWidth.SING8, _sets),      // 55 - Sets
            new CaptionTableEntry(FontWidth.SING8, _guest2),    // 56 - GUEST 2
            new CaptionTableEntry(FontWidth.SING8, _event),     // 57 - Event
            new CaptionTableEntry(FontWidth.SING8, _guest3),    // 58 - GUEST 3
            new CaptionTableEntry(FontWidth.SING8, _heat),      // 59 - Heat
            new CaptionTableEntry(FontWidth.SING8, _place),     // 60 - Place
            new CaptionTableEntry(FontWidth.SING8, _lane),      // 61 - Lane
            new CaptionTableEntry(FontWidth.DOUB8, _rebound),   // 62 - Rebound
            new CaptionTableEntry(FontWidth.DOUB8, _assists),   // 63 - Assists
            new CaptionTableEntry(FontWidth.DOUB8, _steals),    // 64 - Steals
            new CaptionTableEntry(FontWidth.DOUB8, _blocks),    // 65 - Blocks
            new CaptionTableEntry(FontWidth.DOUB8, _aces),      // 66 - Aces
            new CaptionTableEntry(FontWidth.DOUB8, _kills),     // 67 - Kills
            new CaptionTableEntry(FontWidth.DOUB8, _digs),      // 68 - Digs
            new CaptionTableEntry(FontWidth.SING8, _space),     // 69 - (space)
            new CaptionTableEntry(FontWidth.SING8, _poss),      // 70 - POSS
            new CaptionTableEntry(FontWidth.SING8, _team),      // 71 - TEAM
            new CaptionTableEntry(FontWidth.SING8, _sp_qtr),    // 72 -         QTR
            new CaptionTableEntry(FontWidth.SING8, _plr),       // 73 - PLR
            new CaptionTableEntry(FontWidth.SING8, _gndballs),  // 74 - GRND    BALLS
            new CaptionTableEntry(FontWidth.SING8, _faceoffs),  // 75 - FACE    OFFS
            new CaptionTableEntry(FontWidth.SING8, _corners),   // 76 - CORNERS
            new CaptionTableEntry(FontWidth.SING8, _plyr),      // 77 - PLYR
            new CaptionTableEntry(FontWidth.SING8, _foul),      // 78 - FOUL
            new CaptionTableEntry(FontWidth.SING8, _drawctrl),  // 79 - DRAW   CTRL
            new CaptionTableEntry(FontWidth.SING8, _essais),    // 80 - ESSAIS
            new CaptionTableEntry(FontWidth.SING8, _afaire),    // 81 -   A   FAIRE
            new CaptionTableEntry(FontWidth.SING8, _ballau),    // 82 - BALL   AU
            new CaptionTableEntry(FontWidth.SING8, _quart),     // 83 - QUART
            new CaptionTableEntry(FontWidth.SING8, _tirs),      // 84 - TIRS
            new CaptionTableEntry(FontWidth.SING8, _demi),      // 85 - DEMI
            new CaptionTableEntry(FontWidth.SING8, _setsg),     // 86 - SETS   G
            new CaptionTableEntry(FontWidth.SING8, _balle),     // 87 - BALLE
            new CaptionTableEntry(FontWidth.SING8, _prise),     // 88 - PRISE
            new CaptionTableEntry(FontWidth.SING8, _manche),    // 89 - MANCHE
            new CaptionTableEntry(FontWidth.SING8, _retrait),   // 90 - RETRAIT
            new CaptionTableEntry(FontWidth.SING8, _cser),      // 91 - CSER
            new CaptionTableEntry(FontWidth.SING8, _rang),      // 92 - RANG
            new CaptionTableEntry(FontWidth.SING8, _couloir),   // 93 - COULOIR
            new CaptionTableEntry(FontWidth.SING8, _vis2),      // 94 - VIS2
            new CaptionTableEntry(FontWidth.SING8, _epreuve),   // 95 - EPREUVE
            new CaptionTableEntry(FontWidth.SING8, _vis3),      // 96 - VIS3
            new CaptionTableEntry(FontWidth.SING8, _serie),     // 97 - SERIE
            new CaptionTableEntry(FontWidth.SING8, _player),    // 98 - PLAYER
            new CaptionTableEntry(FontWidth.SING8, _inn)        // 99 - INN
        };

        /// <summary>
        /// Returns the entry in the given slot with no range check of its own. An index below 0, or
        /// at or above Length (100), makes the array access throw IndexOutOfRangeException. Every
        /// call with the same index returns the same entry object.
        /// </summary>
        public CaptionTableEntry this[int index]
        {
            get { return _table[index]; }
        }
        /// <summary>
        /// Always 100, because the array is fixed when the type is initialized; valid indices run
        /// from 0 to Length minus 1.
        /// </summary>
        public int Length
        {
            get { return _table.Length; }
        }
    }

    /// <summary>
    /// Pairs a caption text with the font width used for it. Both properties have only getters, so
    /// the values set by the constructor cannot change later.
    /// </summary>
    public class CaptionTableEntry
    {
        /// <summary>
        /// In the table this is SING8 for every entry except indices 62 through 68, which use
        /// DOUB8.
        /// </summary>
        public FontWidth Font { get; }
        public string Text { get; }

        /// <summary>
        /// Stores both arguments as given, without checking text for null or empty; the table
        /// always passes one of the constants above.
        /// </summary>
        public CaptionTableEntry(FontWidth font, string text)
        {
            Font = font;
            Text = text;
        }
    }
}
