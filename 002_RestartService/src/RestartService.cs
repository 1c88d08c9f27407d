/*
 * Passes the first argument and an optional delay in seconds to HiTrack.RestartService.Restart,
 * and makes no call when no arguments are given.
 */
using System;
using HiTrack;

namespace RestartService
{
    public class RestartService
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 1) return;

            var name = args[0];
            var seconds = 5;
            try
            {
                // A missing or unparsable second argument throws here and is ignored, so the delay
                // stays 5.
                seconds = int.Parse(args[1]);
            }
            catch (Exception) { }

            HiTrack.RestartService.Restart(name, seconds);
        }
    }
}
