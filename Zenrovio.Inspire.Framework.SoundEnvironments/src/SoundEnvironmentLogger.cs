/*
 * Writes sound environment log lines through one shared logger, starting each line with the scene
 * name in upper case. LogDemoRoomVolumeLevel splits a character and volume pair and passes it to
 * LogEntry.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public sealed class SoundEnvironmentLogger
    {
        /// <summary>
        /// Interface to the TA .NET logging facility.
        /// </summary>
        private static IBasicLog _log;

        public static IBasicLog Log
        {
            get
            {
                // Created on first read, named after ISoundEnvironmentBase, then reused by later
                // calls.
                if (_log == null)
                {
                    _log = BasicLogManager.GetLogger(typeof(ISoundEnvironmentBase));
                }
                return _log;
            }
        }

        /// <summary>
        ///  Adds log entry to current scene in demo room log.
        /// </summary>
        /// <param name="message">The log message</param>
        public static void LogEntry(SoundEnvironment demoRoomSoundEnvironment, string message)
        {
            // No space follows "scene:", so Home gives "DemoRoom Volume Log ~ scene:HOME "
            // followed by the message.
            Log.Info("DemoRoom Volume Log ~ scene:" + demoRoomSoundEnvironment.ToString().ToUpperInvariant() + " " + message);
        }

        /// <summary>
        /// Logs message and current sound enviroment.
        /// </summary>
        /// <param name="message">log message</param>
        public static void LogInfo(SoundEnvironment demoRoomSoundEnvironment, String message)
        {
            // For example, Home with "ready" gives "DemoRoom Log - scene: HOME | ready".
            string msg = String.Format(System.Globalization.CultureInfo.InvariantCulture, "DemoRoom Log - scene: {0} | {1}", demoRoomSoundEnvironment.ToString().ToUpperInvariant(), message);

            Log.Info(msg);
        }

        public static void LogDemoRoomVolumeLevel(SoundEnvironment environment, String args)
        {
            string[] idAndVolume = new string[2];
            // Split replaces the preset two-element array. args needs at least one comma, or
            // reading index 1 throws; any text after a second comma is not logged.
            idAndVolume = args.Split(',');

            string movieCharacter = idAndVolume[0];

            // For example, "character3,0.8" logs "movie character: character3 volume level: 0.8".
            var sb = new System.Text.StringBuilder("movie character: ");
            sb.Append(idAndVolume[0].ToString());
            sb.Append(" volume level: ");
            sb.Append(idAndVolume[1].ToString());

            String msg = sb.ToString();
            LogEntry(environment, msg);
        }
    }
}
