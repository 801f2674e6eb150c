/*
 * Checks the audio system through its AudioSource components: a clearing worker's sound plays and
 * then fades after the clearing ends, and a sound that is already playing is neither restarted nor
 * given a fresh fade.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void AClearingWorkerIsHeardUntilItStopsClearing()
    {
        Level.Build();
        Waypoint2 block = Level.Point("Block", 4, 0, Level.baseWP);
        block.isBlock = true;
        Worker worker = Level.SendWorker(block);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Raschistka));
        Frames.Run(0.1f);
        // Single also asserts that exactly one source is playing.
        AudioSource source = BaseAudioSystem.Instance.gameObject.GetComponents<AudioSource>().Single(s => s.isPlaying);
        Assert.Same(worker.WorkerRepairSounds.ZavalRepair[0].clips[0], source.clip);

        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Waiting));
        Frames.Run(0.05f);
        // 0.05 s after clearing ends the sound is fading but still audible; 0.1 s later it has
        // stopped.
        Assert.True(source.isPlaying && source.volume < 1f);
        Frames.Run(0.1f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void APlayingSoundIsNotStartedAgainAndFadesOutInItsTime()
    {
        Level.Build();
        BaseAudioSystem audio = BaseAudioSystem.Instance;
        BaseAudioSystem.SoundSamples sound = new BaseAudioSystem.SoundSamples { clips = new[] { new AudioClip() } };
        audio.PlaySound(sound, false, false, 0);
        AudioSource source = audio.gameObject.GetComponent<AudioSource>();
        audio.Fadeout(sound, 0.5f);
        Frames.Run(0.4f);
        audio.PlaySound(sound, false, false, 0);
        audio.Fadeout(sound, 0.5f);
        // The repeated PlaySound and Fadeout calls neither restarted nor reset the first 0.5 s
        // fade: 0.4 s in, the volume is already below 0.3.
        Assert.True(source.isPlaying && source.volume < 0.3f);
        Frames.Run(0.2f);
        // At 0.6 s the first fade is over; a fresh fade would still be playing until 0.9 s.
        Assert.False(source.isPlaying);
    }
}
