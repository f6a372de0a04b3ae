using System;
using System.Diagnostics.CodeAnalysis;

namespace Privifen.CommLib.MDP
{
	// Bits for the representation of any 7-segment digit
	// When combined, they represent any numeric character [0-9]
	[System.Flags]
	public enum Seg : byte
	{
		/// <summary>
		/// Each member is one bit, so a digit is the bitwise OR of its lit segments; SH is the
		/// eighth bit, leaving no spare bits in the byte.
		/// </summary>
		SA = 0x1,
		SB = 0x2,
		SC = 0x4,
		SD = 0x8,
		SE = 0x10,
		SF = 0x20,
		SG = 0x40,
		SH = 0x80,
	}

	// Display segment bits
	[Flags]
	public enum MdpSegment : byte
	{
		/// <summary>
		/// None lets a blank digit be held as a zero byte, and the values match Seg bit for bit, so
		/// a cast between the two keeps every segment.
		/// </summary>
		None = 0x0,
		A = 0x1,
		B = 0x2,
		C = 0x4,
		D = 0x8,
		E = 0x10,
		F = 0x20,
		G = 0x40,
		H = 0x80,
	};

	// Bits for a V15-MDP message tag control code
	[Flags]
	public enum MdpControl : byte
	{
		/// <summary>
		/// The four Dim bits are not in order of weight: Dim1 is 0x08, Dim2 0x10, Dim4 0x01 and
		/// Dim8 0x04, so a dimming step cannot be shifted straight into place and each bit must be
		/// set by name.
		/// </summary>
		Dim4 = 0x01,
		DisplayOn = 0x02,
		Dim8 = 0x04,
		Dim1 = 0x08,
		Dim2 = 0x10,
		/// <summary>
		/// Every value is a separate bit, so dimming, display on, time of day and horn can all be
		/// set in one control byte.
		/// </summary>
		ShowReceivedData = 0x20,
		TimeOfDay = 0x40,
		HornOn = 0x80
	}

	// Column ID's for a V15-MDP message
	[Flags]
	[SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores. Reason: Replicates device API")]
	public enum ColumnFontType : int
	{
		/// <summary>
		/// Names from different column types share values, for example Seg7, FDOT and CS8_ACE with
		/// 6 or 1, so a code only has meaning together with its ColumnType.
		/// </summary>
		None = 0x00,

		// Column font type codes for a TYPE_CHAR column type
		Seg7 = 6,    // 7-segment Default (5x7)
		Seg8 = 7,    // 7-segment Canadian Touch (5x8)
		SA = 1,      // A Segment
		SB = 2,      // B Segment
		SC = 4,      // C Segment
		SD = 8,      // D Segment
		SE = 0x10,   // E Segment
		SF = 0x20,   // F Segment
		SG = 0x40,   // G Segment 
		SH = 0x80,   // H Segment

		X_XYZ = 0,       // Xyzboard X
		Y_XYZ = 1,       // Xyzboard Y
		Z_XYZ = 2,       // Xyzboard Z
		BALL1 = 3,       // Baseball ball count
		STRK1 = 4,       // Baseball strike count
		OUT1 = 5,        // Baseball out count
		FDOT = 6,        // Football 10 yd marker
		PRD1 = 7,        // Time Remaining Hours Digit (>10-Hour DC-1401), Penalty Quarter (DC-1402)
		PRD2 = 8,        // Time Remaining Hours Digit (>100-Hour DC-1401)
		HALF1 = 9,       // Overtime Penalty Shoot-out field
		QTRHLF = 10,     // Football Quarter/Half Digit (Seg7 Only)
		/// <summary>
		/// The two-segment codes are plain numbers here, not an OR of SA and SD (which would be 9).
		/// </summary>
		SEGAD = 11,      // SA and SD Segment
		SEGBE = 12,      // SB and SE Segment
		SEGCF = 13,     // SC and SF Segment
		BIN_VAL = 14,    // Binary Column Value

		 //Three Character Field Font Codes   
		COL1 = 15,       // Microfilm Lane Colon
		COL2 = 16,       // Microfilm Place Colon
		COL3 = 17,       // Microfilm Heat Colon

		// Column font type codes for a TYPE_CHAR_8 column type
		CS8_PLY = 0,     // 8'  Football Player  
		CS8_ACE = 1,     // 8'  Tennis Player A
		CS8_KLS = 2,     // 8'  W MatchPoint Player A  
		CS8_BLK = 3,     // 8'  Football Top Row    
		CS8_DIG = 4,     // 8'  Test32 LED                
		CS8_AC = 5,      // 5"  Tennis Score A    
		CS8_KL = 6,      // 5"  W MatchPoint Score A  
		CS8_BL = 7,      // 5'  Football Bottom Row  
		CS8_DG = 8,      // 5"  TestLED16 and Test32 LED  
		CS8_FL = 9,      // 8'  W MatchPoint Final A            
		CS8_PTS = 10,    // 8'  Football Points  
		CS8_PNLTY = 11,  // 8'  Football Penalty       
		CS8_PENALTY = 12,// 8'  Soccer, Hockey Penalty     
		CS8_ADV = 13,    // 8'  Football Advance    
		CS8_TIME = 14,   // 5"  Football Time Left
		CS8_ON = 15,     // 8'  Football On
		CS8_DN = 16,     // 8'  Football Down
		CS8_TO = 17,     // 8'  Football TO
		CS8_GO = 18,     // 8'  Football GO
		CS8_FLS = 19,    // 8'  Football FLS
		CS8_DWN = 20,    // 8'  Football DWN
		CS8_TOL = 21,    // 8'  Football Timeout        
		CS8_PEN = 22,    // 8'  Football Penalty      
		CS8_SOG = 23,    // 10'  Hockey/Soccer/Lax Shots On Goal
		CS8_WON = 24,    // 8'  Tennis Won
		CS8_MAT = 25,    // 8'  Tennis Match
		CS8_1ST = 26,    // 10"  Tennis 1st/2nd Serve
		CS8_TMFLS = 27,  // 8'  Tennis Time/FLS  
		CS8_SETWON = 28, // 8'  Tennis Set Won     
		CS8_SHOTS = 29,  // 10'  Hockey/Soccer Shots  
		CS8_MATCH = 30,  // 10'  Hockey/Soccer/Lax Match
		CS8_1STDN = 31,  // 8'  Football 1st and 10            
		CS8_SAVES = 32,  // 10'  Soccer Save Advisory
		CS8_CKICKS = 33, // 10'  Soccer Corner Kicks
		CS8_FOULS = 34,  // 7'  Banner Football Fouls          
		CS8_PREV = 35,   // 10'  Soccer Previous Page
		CS8_GAMES = 36,  // 8'  Tennis Games Won   
		CS8_PERIOD = 37, // 8'  Football Season Quarter  
		CS8_QUARTER = 38,// 8'  Period Quarter       
		CS8_HALF = 39,   // 8'  Period Half   
		CS8_GAME = 40,   // 8'  Period Game      
		CS8_PER = 41,    // 8'  Period Per        
		CS8_QTR = 42,    // 8'  Period Qtr      
		CS8_HLF = 43,    // 8'  Period Hlf  
		CS8_SET = 44,    // 8'  Period Set
		CS8_DOWN = 45,   // 8'  Period Down
		CS8_BALL = 46,   // 8'  Baseball Ball  
		CS8_H_G = 47,    // 8'  And Baseball H/A, G/V 
		CS8_WEIGHT = 48, // 10'  Weightlifting Attemp Weight
		CS8_STRIKE = 49, // 8'  Baseball Strike
		CS8_INNING = 50, // 8'  Cricket Inning
		CS8_OUT = 51,    // 8'  Baseball Out
		CS8_H_E = 52,    // 8'  And Baseball H/A, E/H
		CS8_ROUND = 53,  // 8'  Golf Round
		CS8_TO20 = 54,   // 8'  W FCI Go Option
		CS8_SETS = 55,   // 8'  Tennis Serial Won
		CS8_GUEST2 = 56, // 8'  W Fci Volleyball Guest Sets
		CS8_EVENT = 57,  // 9' Track Current Event
		CS8_GUEST3 = 58, // 8'  W Fci Volleyball Guest Match
		CS8_HEAT = 59,   // 8' Track Current Heat
		CS8_PLACE = 60,  // 8' Track Current Place
		CS8_LANE = 61,   // 8' Track Current Lane

		CD8_REBOUND = 62,// 5" Basketball Rebound
		CD8_ASSISTS = 63,// 5" Basketball Assists
		CD8_STEALS = 64, // 5" Basketball Steals
		CD8_BLOCKS = 65, // 5" Basketball Blocks

		CD8_ACES = 66,   // 5" Volleyball Aces
		CD8_KILLS = 67,  // 5" Volleyball Kills
		CD8_DIGS = 68,   // 5" Volleyball Digss
		CS8_BLANK = 69,  // 8" LAX Fastbreak

		CS8_POSS = 70,   // 8" LAX POSS
		CS8_TEAM = 71,   // 5" LAX TEAM 
		CS8_SP_QTR = 72, // 8' Soccer LAX 4 QRT DIGIT 
		CS8_PLR = 73,    // 5" LAX PLAYER 

		CS8_GNDBALL = 74,// 10" LAX GND BALL
		CS8_FACEOFF = 75,// 10" LAX FACEOFF
		CS8_CORNERS = 76,// 10" LAX Corners
		CS8_PLYR = 77,   // 10" LAX PLAYER 
		CS8_FOUL = 78,   // 8'  LAX FOUL LEFT
		CS8_DRAWCTRL = 79,// 10" LAX Draw Control
		CS8_ESSAIS = 80, // 9'  Track Essais
		CS8_AFAIRE = 81, // 9'  Track Epreuve
		CS8_BALLAU = 82, // 9'  Track W/Min DIGIT
		CS8_QUART = 83,  // 9'  Track PENALTY QUART
		CS8_TIRS = 84,   // 9'  Track HALF
		CS8_DEMI = 85,   // 9'  Track W/Sec DIGIT
		CS8_SETSG= 86,   // 9'  Track W/Hund DIGIT
		CS8_BALLE= 87,   // 9'  Track W/Hund PERIOD
		CS8_PRISE= 88,   // 9'  Track SET
		CS8_MANCHE=89,   // 9'  Track SHOOT-OUT
		CS8_RETRAIT=90,  // 9'  Track RETRAIT
		CS8_CSER=91,     // 9'  Touch SW 11 CSER
		CS8_RANG=92,     // 9'  Touch SW 11 Rang 
		CS8_COULOIR=93,  // 9'  Touch SW 11 Couloir
		CS8_VIS2=94,     // 9'  Touch SW 11 Visiteur2
		CS8_EPREUVE=95,  // 9'  Touch SW 11 EPREUVE
		CS8_VIS3=96,     // 9'  Touch SW 11 Visiteur
		CS8_SERIE=97,    // 9'  Touch SW 11 SERIE
		CS8_PLAYER=98,   // 9'  Touch SW 11 PLAYER
		CS8_INN=99,      // 9'  Touch SW 11 INN
	}

	// Column type for a V15-MDP message
	[SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores. Reason: Replicates device API")]
	public enum ColumnType : int
	{
		/// <summary>
		/// Digit is set to 1 and each later member counts up by one from it, so inserting or
		/// reordering a member changes the number of every member after it.
		/// </summary>
		None = 0x0,
		Digit = 0x1,
		Segment,
		Colon,
		DP,
		Table,
		H_TEAM,
		G_TEAM,
		H_ABBR,
		G_ABBR,
		Caption,
		CAP_VB1,
		CAP_VB2,
		FIXED_FONT,
		CAP_QTR16,
		CAP_QTR32,
		CAP_TK1,
		CAP_SC1,
		TN_POSS,
		H_TEAM16,
		G_TEAM16
	}

	// External control flags of a V15-MDP message tag
	[Flags]
	public enum MdpTagFlag : byte
	{
		/// <summary>
		/// These bits correspond to the BlankOnLineBreak, AutoDimming and LinearDimming properties
		/// on IMdpProtocol.
		/// </summary>
		None = 0,
		BlankOnLineBreak = 0x01,
		AutoDimming = 0x02,
		LinearDimming = 0x04,
		Undefined = 0x08,
	}

	// Character WIDTH codes for a V15-MDP message
	[Flags]
	public enum FontWidth
	{
		/// <summary>
		/// The low bit selects double width and the next bits the height: SING8 (2) OR DOUB7 (1)
		/// gives DOUB8 (3). FIXED5X7 (86) does not follow this pattern.
		/// </summary>
		SING7 = 0,
		DOUB7 = 1,
		SING8 = 2,
		DOUB8 = 3,
		SING16 = 4,
		DOUB16 = 5,
		FIXED5X7 = 86
	}

	// Horizontal Alignment for a V15-MDP message column data
	public enum HorizontalAlignment
	{
		/// <summary>
		/// Values run 0, 1, 2 in declaration order, so reordering them changes the encoded
		/// alignment.
		/// </summary>
		Left,
		Center,
		Right
	}
}
