/*
 * Declares the K-Stats scoreboard contract: for each team, team values such as score, fouls,
 * rebounds, turnovers, timeouts, name and head coach, and per-player values such as points, fouls,
 * rebounds, shots, assists and steals, plus game clock, shot clock, period, possession arrow,
 * power-on and score reset. Each Send* returns a success flag; player methods take a player number
 * and value, team methods a value alone, and name, coach and clock methods a string. Events cover
 * the same items, but team scores are reported digit by digit through hundreds, tens and ones
 * events while each send takes one int score.
 */
using System;

namespace Privifen.CommLib.Kstats
{
    /// <summary>
    /// The root interface of the K-Stats Protocol.  Defines all available methods and events.
    /// </summary>
    public interface IKstatsProtocol
    {
        /// <summary>
        /// Uses KstatPossessionArgs; the send side takes the PossessionArrow enum.
        /// </summary>
        event EventHandler<KstatPossessionArgs> EventAlternatingPossessionArrow;
        /// <summary>
        /// Clocks, team names, coaches, power-on and score reset all use the generic KstatCmdArgs
        /// rather than a value argument.
        /// </summary>
        event EventHandler<KstatCmdArgs> EventGameClock;
        /// <summary>
        /// Home player events carry KstatPlayerValueArgs; EventHomePlayerName alone uses
        /// KstatPlayerNameArgs.
        /// </summary>
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerAssists;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerBlockedShots;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerDefensiveRebounds;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFieldGoalAttempts;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFieldGoalsMade;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFoulDrawn;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFouls;
        /// <summary>
        /// The matching send method is SendHomePlayerFouldsBlinkingTemporaryIndicator.
        /// </summary>
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFoulsBlinkingTemporaryIndicator;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFreeThrowAttempts;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerFreeThrowsMade;
        event EventHandler<KstatPlayerNameArgs> EventHomePlayerName;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerOffensiveRebounds;
        /// <summary>
        /// Pairs with SendHomePlayerIndividualPoints.
        /// </summary>
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerPoints;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerSteals;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerTurnovers;
        event EventHandler<KstatPlayerValueArgs> EventHomePlayerUniformNumber;
        /// <summary>
        /// Team-level events carry KstatValueArgs, with no player field.
        /// </summary>
        event EventHandler<KstatValueArgs> EventHomeTeamDefensiveRebounds;
        event EventHandler<KstatValueArgs> EventHomeTeamFouls;
        event EventHandler<KstatCmdArgs> EventHomeTeamHeadCoach;
        event EventHandler<KstatCmdArgs> EventHomeTeamName;
        event EventHandler<KstatValueArgs> EventHomeTeamOffensiveRebounds;
        /// <summary>
        /// The home score comes as three separate digit events; to rebuild it, combine them as
        /// hundreds, tens and ones, so digits 1, 0 and 7 give 107.
        /// </summary>
        event EventHandler<KstatValueArgs> EventHomeTeamScoreHundredsDigit;
        event EventHandler<KstatValueArgs> EventHomeTeamScoreOnesDigit;
        event EventHandler<KstatValueArgs> EventHomeTeamScoreTensDigit;
        /// <summary>
        /// Timeouts taken use KstatValueArgs like the other team counts.
        /// </summary>
        event EventHandler<KstatValueArgs> EventHomeTeamTimeoutsTaken;
        event EventHandler<KstatValueArgs> EventHomeTeamTurnovers;
        /// <summary>
        /// Period is a value event, unlike the clock events, which use KstatCmdArgs.
        /// </summary>
        event EventHandler<KstatValueArgs> EventPeriod;
        /// <summary>
        /// Carries only KstatCmdArgs, matching the parameterless
        /// SendScoreboardPowerOnStartDataReception.
        /// </summary>
        event EventHandler<KstatCmdArgs> EventScoreboardPowerOnStartDataReception;
        event EventHandler<KstatCmdArgs> EventScoreReset;
        event EventHandler<KstatCmdArgs> EventShotClock;
        /// <summary>
        /// Visiting player events mirror the home ones with the same argument types.
        /// </summary>
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerAssists;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerBlockedShots;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerDefensiveRebounds;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFieldGoalAttempts;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFieldGoalsMade;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFoulDrawn;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFouls;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFoulsBlinkingTemporaryIndicator;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFreeThrowAttempts;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFreeThrowsMade;
        /// <summary>
        /// Uses KstatPlayerNameArgs, paired with SendVisitingPlayerName.
        /// </summary>
        event EventHandler<KstatPlayerNameArgs> EventVisitingPlayerName;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerOffensiveRebounds;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerPoints;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerSteals;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerTurnovers;
        event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerUniformNumber;
        event EventHandler<KstatValueArgs> EventVisitingTeamDefensiveRebounds;
        event EventHandler<KstatValueArgs> EventVisitingTeamFouls;
        event EventHandler<KstatCmdArgs> EventVisitingTeamHeadCoach;
        event EventHandler<KstatCmdArgs> EventVisitingTeamName;
        event EventHandler<KstatValueArgs> EventVisitingTeamOffensiveRebounds;
        /// <summary>
        /// The visiting score also arrives as three digit events, combined the same way as the home
        /// score.
        /// </summary>
        event EventHandler<KstatValueArgs> EventVisitingTeamScoreHundredsDigit;
        event EventHandler<KstatValueArgs> EventVisitingTeamScoreOnesDigit;
        event EventHandler<KstatValueArgs> EventVisitingTeamScoreTensDigit;
        event EventHandler<KstatValueArgs> EventVisitingTeamTimeoutsTaken;
        event EventHandler<KstatValueArgs> EventVisitingTeamTurnovers;

        /// <summary>
        /// PossessionArrow Off is 0, HomeTeam 1 and VisitingTeam 2.
        /// </summary>
        bool SendAlternatingPossessionArrow(PossessionArrow value);
        /// <summary>
        /// The clock goes as a string, unlike the int period, so the caller chooses its text form.
        /// </summary>
        bool SendGameClock(string clock);
        /// <summary>
        /// Player methods take the player first and the statistic second; nothing here bounds
        /// either.
        /// </summary>
        bool SendHomePlayerAssists(int player, int value);
        bool SendHomePlayerBlockedShots(int player, int value);
        bool SendHomePlayerDefensiveRebounds(int player, int value);
        bool SendHomePlayerFieldGoalAttempts(int player, int value);
        bool SendHomePlayerFieldGoalsMade(int player, int value);
        bool SendHomePlayerFoulDrawn(int player, int value);
        bool SendHomePlayerFouldsBlinkingTemporaryIndicator(int player, int value);
        bool SendHomePlayerFouls(int player, int value);
        bool SendHomePlayerFreeThrowAttempts(int player, int value);
        bool SendHomePlayerFreeThrowsMade(int player, int value);
        bool SendHomePlayerIndividualPoints(int player, int value);
        /// <summary>
        /// Takes an index rather than the player parameter the other player methods use.
        /// </summary>
        bool SendHomePlayerName(int index, string name);
        bool SendHomePlayerOffensiveRebounds(int player, int value);
        bool SendHomePlayerSteals(int player, int value);
        bool SendHomePlayerTurnovers(int player, int value);
        bool SendHomePlayerUniformNumber(int player, int value);
        bool SendHomeTeamDefensiveRebounds(int value);
        /// <summary>
        /// Singular name, but it pairs with EventHomeTeamFouls.
        /// </summary>
        bool SendHomeTeamFoul(int value);
        bool SendHomeTeamHeadCoach(string coach);
        bool SendHomeTeamName(string team);
        bool SendHomeTeamOffensiveRebounds(int value);
        /// <summary>
        /// Takes the whole score as one int, while the events split a score into digits.
        /// </summary>
        bool SendHomeTeamScore(int value);
        bool SendHomeTeamTimeoutsTaken(int value);
        /// <summary>
        /// Pairs with EventHomeTeamTurnovers.
        /// </summary>
        bool SendHomeTeamTournovers(int value);
        bool SendPeriod(int value);
        /// <summary>
        /// Takes no arguments, as does SendScoreReset.
        /// </summary>
        bool SendScoreboardPowerOnStartDataReception();
        bool SendScoreReset();
        /// <summary>
        /// The shot clock is a string, like the game clock.
        /// </summary>
        bool SendShotClock(string clock);
        /// <summary>
        /// Visiting player methods mirror the home ones, parameter for parameter.
        /// </summary>
        bool SendVisitingPlayerAssists(int player, int value);
        bool SendVisitingPlayerBlockedShots(int player, int value);
        bool SendVisitingPlayerDefensiveRebounds(int player, int value);
        bool SendVisitingPlayerFieldGoalAttempts(int player, int value);
        bool SendVisitingPlayerFieldGoalsMade(int player, int value);
        bool SendVisitingPlayerFoulDrawn(int player, int value);
        bool SendVisitingPlayerFouls(int player, int value);
        bool SendVisitingPlayerFoulsBlinkingTemporaryIndicator(int player, int value);
        bool SendVisitingPlayerFreeThrowAttempts(int player, int value);
        bool SendVisitingPlayerFreeThrowsMade(int player, int value);
        /// <summary>
        /// Pairs with EventVisitingPlayerPoints.
        /// </summary>
        bool SendVisitingPlayerIndividualPoints(int player, int value);
        /// <summary>
        /// Takes an index, like SendHomePlayerName.
        /// </summary>
        bool SendVisitingPlayerName(int index, string name);
        bool SendVisitingPlayerOffensiveRebounds(int player, int value);
        bool SendVisitingPlayerSteals(int player, int value);
        bool SendVisitingPlayerTurnovers(int player, int value);
        bool SendVisitingPlayerUniformNumber(int player, int value);
        bool SendVisitingTeamDefensiveRebounds(int value);
        bool SendVisitingTeamFoul(int value);
        bool SendVisitingTeamHeadCoach(string coach);
        bool SendVisitingTeamName(string team);
        bool SendVisitingTeamOffensiveRebounds(int value);
        /// <summary>
        /// One int score, as with the home team.
        /// </summary>
        bool SendVisitingTeamScore(int value);
        bool SendVisitingTeamTimeoutsTaken(int value);
        /// <summary>
        /// Pairs with EventVisitingTeamTurnovers.
        /// </summary>
        bool SendVisitingTeamTurnovers(int value);
    }
}
