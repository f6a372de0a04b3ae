namespace Privifen.CommLib.Kstats
{
    /// <summary>
    /// The various codes used within the K-Stats protocol.
    /// </summary>
    public enum Code : byte
    {
        /// <summary>
        /// STX and ETX bracket a message. DC1 and DC3 are the ASCII control codes 0x11 and 0x13.
        /// </summary>
        STX        = 0x02,
        ETX        = 0x03,
        DC1        = 0x11,
        DC3        = 0x13,
        Space      = 0x20, //(' ') White space.
        /// <summary>
        /// 0xAC differs from 0x2C only in the high bit, 0x80. The same holds for Hyphen and Period.
        /// </summary>
        Comma      = 0x2c, //(',') shown in the document as 0xaC
        Hyphen     = 0x2d, //('-') shown in the document as 0xaD
        Period     = 0x2e, //('.') shown in the document as 0xaE
        /// <summary>
        /// Digit codes are '0' plus the digit, for example Seven 0x37 = 0x30 + 7.
        /// </summary>
        Zero       = 0x30, //('0') ten's val of 10
        One        = 0x31, //('1')
        Two        = 0x32, //('2')
        Three      = 0x33, //('3')
        Four       = 0x34, //('4')
        Five       = 0x35, //('5')
        Six        = 0x36, //('6')
        Seven      = 0x37, //('7')
        Eight      = 0x38, //('8')
        Nine       = 0x39, //('9')
        Colon      = 0x3a, //(':') ends - H0 thru H4, S0 thru S4, V0 thru V4 , D0 thru D4, G0 thru G4, A thru F, X thru Z
        QuestionMark = 0x3f, //('?') timeout 1 and 2
        /// <summary>
        /// The letters run in sequence from 0x41 to 0x5A. Several of them double as command
        /// identifiers.
        /// </summary>
        A          = 0x41, //(A)
        B          = 0x42, //(B)
        C          = 0x43, //(C)
        D          = 0x44, //(D)
        E          = 0x45, //(E)
        F          = 0x46, //(F)
        G          = 0x47, //(G)
        H          = 0x48, //(H)
        I          = 0x49, //(I)
        J          = 0x4a, //(J)
        K          = 0x4b, //(K)
        L          = 0x4c, //(L) data ends
        M          = 0x4d, //(M) Scorebaord Power On
        N          = 0x4e, //(N) Score Reset
        O          = 0x4f, //(O) Visitor Team Name
        P          = 0x50, //(P) Visitor Team Coach
        Q          = 0x51, //(Q) game clock id
        R          = 0x52, //(R) shot clock id
        S          = 0x53, //(S) Home team score
        T          = 0x54, //(T) Visitor team score
        U          = 0x55, //(U) period id
        V          = 0x56, //(V) Home team name
        W          = 0x57, //(W) Home team coach
        X          = 0x58, //(X) player name id  /  Alternating Possession Arrow BLANK-1-2
        Y          = 0x59, //(Y) player score id
        Z          = 0x5a, //(Z) End of player score id
    }

    /// <summary>
    /// The states of the alternating possession arrow.
    /// </summary>
    public enum PossessionArrow
    {
        /// <summary>
        /// Off is zero, so an unset arrow is Off.
        /// </summary>
        Off = 0,
        HomeTeam = 1,
        VisitingTeam = 2
    }
}
