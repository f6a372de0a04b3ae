using System;

namespace Privifen.CommLib.OES
{
	// Supported sport code characters
	public enum OesSportCode
	{
		/// <summary>
		/// None is 0 and is not a sport, so it can stand for the absence of a sport code. The other
		/// members count up from 1 in declaration order.
		/// </summary>
		None,
		Basketball,
		Football,
		Hockey,
		Lacrosse,
		Soccer,
		Track,
		Volleyball,
		Wrestling,
		/// <summary>
		/// The stats and team entries are handled through separate send methods (the stats senders
		/// and SendTeam) rather than through a sport format sender.
		/// </summary>
		BasketballStats,
		VolleyballStats,
		TeamName
	}

	// Public interface to the OES protocol
	public interface IOesProtocol
	{
		// Notifies client of a parsing event
		event EventHandler<OesRawEventArgs> EventRawCommand;

		// Notifies client of a received package event
		event EventHandler<OesDataEventArgs> EventRxData;

		// Send Basketball Format
		bool SendBasketball(bool clkStopped, int min, int sec, int period,
			int hScore, int gScore, int hFullTo, int gFullTo,
			bool hParTo, bool gParTo, int hPartTo, int gPartTo,
			int hFls, int gFls, int hVal, int gVal,
			int sClk, bool sClkDiv10, int outFld);
		
		// Send Football Format
		bool SendFootball(bool clkStopped, int min, int sec, int period,
			int hScore, int gScore, int hTol, int gTol,
			bool hPoss, bool gPoss, int down, int togo,
			int ballOn, int pClk, int outFld);

		// Send Hockey Format
		bool SendHockey(bool clkStopped, int min, int sec, int period,
			int hScore, int gScore, int hSogPeriod, int gSogPeriod,
			int hVal, int gVal, int hSog, int gSog,
			int h1Num, int h1Min, int h1Sec,
			int h2Num, int h2Min, int h2Sec,
			int g1Num, int g1Min, int g1Sec,
			int g2Num, int g2Min, int g2Sec, int outFld);

		// Send Lacrosse Format
		bool SendLacrosse(bool clkStopped, int min, int sec, int period,
			int hScore, int gScore, int hSogPeriod, int gSogPeriod,
			int hVal, int gVal, int hSog, int gSog,
			int h1Num, int h1Min, int h1Sec,
			int h2Num, int h2Min, int h2Sec,
			int g1Num, int g1Min, int g1Sec,
			int g2Num, int g2Min, int g2Sec,
			int sClk, int outFld);

		// Send Soccer Format
		bool SendSoccer(bool clkStopped, int min, int sec, int period,
			int hScore, int gScore, int hSog, int hSave,
			int hCnrK, int hPen, int gSog, int gSave, int gCnrK, int gPen); 

		// Send Track Format
		bool SendTrack(bool clkStopped, int min, int sec, int hund,
			int hScore, int gScore, int place,
			int evt, int heat, int lane, int outFld);

		// Send Volleyball Format
		bool SendVolleyball(bool clkStopped, int min, int sec, int period,
			int hScore, int gScore, int hTol, int gTol,
			int hVal, int gVal, int hWon, int gWon,
			int h1Scr, int h2Scr, int h3Scr, int h4Scr, int h5Scr,
			int g1Scr, int g2Scr, int g3Scr, int g4Scr, int g5Scr, int outFld);

		// Send Wrestling Format
		bool SendWrestling(bool clkStopped, int min, int sec, int period,
			int hMatchScore, int gMatchScore, int hVal, int gVal, int hTeamScore, int gTeamScore,
			int matchNumber,
			TimeSpan hAdvTime, TimeSpan gAdvTime, TimeSpan tAdvTime,
			TimeSpan hInjTime, TimeSpan gInjTime, int outFld);

		// Send Individual Statistics - Basketball
		bool SendBasketballStats(char team, int plrPos, int plrNum, int plrFouls, int plrPoints);

		// Send Individual Statistics - Volleyball
		bool SendVolleyballStats(char team, int plrPos, int plrNum, int plrSt1, int pltSt2);
		
		// Send Team Information - Standard Scorebug - Team & Abbreviation Update
		bool SendTeam(char team, string teamName);
	}
}
