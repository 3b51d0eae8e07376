/*
 * Exercises the FMOD sound environments through the shared SoundEnvironmentManagerBase singleton,
 * against silent WAV files that the static constructor writes under the test's base directory.
 * Folder paths become event group names and file names become event names, as the group
 * InspireDesigner/AudioPlayerFiles holding Classical shows. Every test reads and changes the same
 * singleton, so players, locale and subscriptions carry over from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FMODWrapper;
using NAudio.Wave;
using Xunit;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;

public class SoundEnvironmentTests
{
    static SoundEnvironmentTests()
    {
        // The event project: one folder per event group, one .wav per event.
        WriteWav("AudioPlayerFiles/Classical.wav", 1000, 1500);
        // At 8 samples a second, 3725 * 8 samples last 3725 s, which is 1 h 2 min 5 s, shown later
        // as 1:02:05.
        WriteWav("AudioPlayerFiles/Long.wav", 8, 3725 * 8);
        // 2500 samples at 1000 Hz last 2.5 s, so an expected duration of 2500 ms shows that this
        // localized file won over the 1500 ms default.
        WriteWav("AudioPlayerFiles_fr/Classical.wav", 1000, 2500);
        WriteWav("Indicators/Beep.wav", 1000, 100);
        WriteWav("IndicatorsV2/Pairing/Connect.wav", 1000, 100);
        WriteWav("SoundCalibration/Noise.wav", 1000, 2000);
        WriteWav("SoundCalibration/Pink.wav", 1000, 2000);
    }

    private static void WriteWav(string relativePath, int sampleRate, int samples)
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InspireDesigner", relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var w = new WaveFileWriter(path, new WaveFormat(sampleRate, 16, 1)))
        {
            w.Write(new byte[samples * 2], 0, samples * 2);
        }
    }

    private static SoundEnvironmentManagerBase Manager => SoundEnvironmentManagerBase.Instance;

    [Fact]
    public void MediaPlayerLoadsPlaysAndForceStopsAStandardEvent()
    {
        var player = Manager.MediaPlayerSoundEnvironment;
        // The directory does not exist, yet the expected 1500 ms matches the default Classical
        // file, so the event is expected to be found by its file name.
        player.SetCurrentMedia(@"C:\Data\MediaMap\Classical.wav", true);
        Assert.True(player.EventOrSoundLoaded);
        Assert.Equal(1500, player.Duration);
        // 1500 ms shows as 00:01, so part seconds are dropped rather than rounded.
        Assert.Equal("00:01", player.DurationString);
        Assert.False(player.IsPlaying);

        player.IsPlaying = true;
        player.IsPaused = true;
        // The program's media player manager answers ForceStopped by setting IsPlaying to false.
        int stopped = 0;
        EventHandler onStopped = (s, e) => { stopped++; player.IsPlaying = false; };
        player.ForceStopped += onStopped;
        // ForceStop is called twice, but the count of one expects the second call to do nothing
        // once the handler has set IsPlaying to false.
        player.ForceStop();
        player.ForceStop();
        player.ForceStopped -= onStopped;
        Assert.Equal(1, stopped);
        Assert.False(player.IsPlayingOrPaused);

        Assert.NotNull(player.GetWaveformDataForFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InspireDesigner", "AudioPlayerFiles", "Classical.wav")).MaximumData);
        // A missing file is expected to give waveform data with null MaximumData rather than
        // throw.
        Assert.Null(player.GetWaveformDataForFile("/no/such/file.wav").MaximumData);
    }

    [Fact]
    public void UnloadingOrReplacingPlayingMediaStopsIt()
    {
        var player = Manager.MediaPlayerSoundEnvironment;
        FMODEvent classical = FMODEventSystem.Instance.GetEventGroup("InspireDesigner/AudioPlayerFiles").GetEvent("Classical");

        // The media player manager unloads with an empty name when no file is selected.
        player.SetCurrentMedia("Classical", true);
        player.IsPlaying = true;
        // Loading an empty name is expected to stop the playing event and clear both playing and
        // paused.
        player.SetCurrentMedia(string.Empty, false);
        Assert.False(classical.IsPlaying);
        Assert.False(player.IsPlayingOrPaused);

        player.SetCurrentMedia("Classical", true);
        player.IsPlaying = true;
        player.SetCurrentMedia(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InspireDesigner", "AudioPlayerFiles", "Long.wav"), false);
        Assert.False(classical.IsPlaying);
        Assert.False(player.IsPlayingOrPaused);
    }

    [Fact]
    public void LocaleIsTakenWhenThePlayerIsCreatedAndLocalizedEventsWin()
    {
        // The default locale is set before DisposeAllSoundEnvironments, so the player fetched next
        // is a new one and picks the locale up.
        Manager.SetDefaultAudioLocale(new AudioLocale("fr", "fr", "fr"));
        Manager.DisposeAllSoundEnvironments();
        var player = Manager.MediaPlayerSoundEnvironment;
        player.SetCurrentMedia("Classical", true);
        Assert.Equal("fr", player.Locale);
        Assert.Equal(2500, player.Duration);

        Manager.SetDefaultAudioLocale(new AudioLocale("en", "en", "en"));
        Assert.Equal("fr", Manager.MediaPlayerSoundEnvironment.Locale);
        Manager.DisposeAllSoundEnvironments();
        // A player created after the en default, with no media loaded, reports an empty locale.
        Assert.Equal(string.Empty, Manager.MediaPlayerSoundEnvironment.Locale);
    }

    [Fact]
    public void SeekingPastTheEndStopsOneMillisecondShortAndHoursShowUnpadded()
    {
        var player = Manager.MediaPlayerSoundEnvironment;
        player.SetCurrentMedia("Long", true);
        Assert.Equal("1:02:05", player.DurationString);
        // A position far past the end is clamped to 3725000 - 1 ms, which shows as 1:02:04 because
        // the last part second is dropped.
        player.CurrentPosition = 1e9;
        Assert.Equal(3725000 - 1, player.CurrentPosition);
        Assert.Equal("1:02:04", player.CurrentPositionString);
        player.SetCurrentMedia(string.Empty, true);
        Assert.Equal("00:00", player.DurationString);
    }

    [Fact]
    public void IndicatorsStopMediaAndPlayInTurnByCaseInsensitiveName()
    {
        var player = Manager.MediaPlayerSoundEnvironment;
        player.SetCurrentMedia("Classical", true);
        player.IsPlaying = true;
        int stopped = 0;
        EventHandler onStopped = (s, e) => { stopped++; player.IsPlaying = false; };
        player.ForceStopped += onStopped;
        var indicators = Manager.IndicatorsSoundEnvironment;
        // Playing an indicator by an upper-case name is expected to force-stop the media player
        // exactly once.
        indicators.PlayIndicator("CONNECT");
        player.ForceStopped -= onStopped;
        Assert.Equal(1, stopped);

        var sw = Stopwatch.StartNew();
        indicators.PlaySoundsSequentially(new[] { "beep", "NoSuchTone", "Connect" });
        // The two known sounds last 100 ms each, so at least about 200 ms means they played one
        // after the other, and the unknown name in between must not throw; the upper bound leaves
        // room for slow machines.
        Assert.InRange(sw.ElapsedMilliseconds, 190, 4000);
    }

    [Fact]
    public void SceneRulesForActivationMuteVolumeAndUnknownEvents()
    {
        var scene = Manager.SoundCalibrationEnvironment;
        var group = FMODEventSystem.Instance.GetEventGroup("InspireDesigner/SoundCalibration");
        FMODEvent noise = group.GetEvent("Noise"), pink = group.GetEvent("Pink");
        Assert.Equal(0, scene.SoundEnvironmentSpeakerSetup);

        // An unknown event is ignored by SetIsActive but makes SetVolume throw.
        scene.SetIsActive("NoSuchEvent", true);
        Assert.Throws<KeyNotFoundException>(() => scene.SetVolume("NoSuchEvent", 0.5f));

        scene.SetIsActive("Noise", true);
        scene.SetIsActive("Noise", false);
        // Deactivating a started event pauses it instead of stopping it.
        Assert.True(noise.IsPlaying && noise.Paused);
        scene.SetIsActive("Pink", false);
        Assert.False(pink.IsPlaying);

        // MuteAll is expected to mute the paused Noise but not Pink, which never played; Stop then
        // clears both mute and playback.
        scene.MuteAll();
        Assert.True(noise.Mute);
        Assert.False(pink.Mute);
        scene.Stop();
        Assert.False(noise.Mute || noise.IsPlaying);

        Manager.ActiveSoundEnvironment = scene;
        Assert.Equal(SoundEnvironment.SoundCalibration, Manager.ActiveSoundEnvironmentType);
        Manager.DisposeAllSoundEnvironmentsExceptMediaPlayer();
        // Disposing all but the media player resets the active type to Undefined, and
        // IsCurrentSoundEnvironment still answers false for Undefined.
        Assert.Equal(SoundEnvironment.Undefined, Manager.ActiveSoundEnvironmentType);
        Assert.False(Manager.IsCurrentSoundEnvironment(SoundEnvironment.Undefined));
    }

    [Fact]
    public void NullDriverIsReportedOnceToASubscriber()
    {
        int notices = 0;
        // The handler is never removed; the count of one after two reads of FMODEventSystem
        // expects the null driver notice to reach this subscriber just once.
        Manager.FMODEventSystem_UsingNullDriver += (s, e) => notices++;
        Assert.True(Manager.FMODEventSystem.IsUsingNullDriver);
        _ = Manager.FMODEventSystem;
        Assert.Equal(1, notices);
    }
}
