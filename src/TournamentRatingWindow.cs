/*
 * Shows the tournament's remaining time, counting down from the server's value by the seconds
 * since it was received and never going below zero. Does nothing when no tournament is available.
 */
using System;
using CyroNor.TunerLife;
using CyroNor.Utils;
using UnityEngine;

/// <summary>Shows the running tournament and the time it has left.</summary>
public class TournamentRatingWindow
{
    public static void Show()
    {
        if (!Global.Server.Tournament.Available)
            return;
        int timeLeft = Global.Server.Tournament.Event.timeLeft - (int)(Time.realtimeSinceStartup - Global.Server.Tournament.ReceivedTime);
        UIMessageWindow.Show("TOURNAMENT_HEADER", LocaleManager.GetString("TOURNAMENT_TIME_LEFT").Replace("%time%", Global.TimeToString(Math.Max(0, timeLeft))));
    }
}
