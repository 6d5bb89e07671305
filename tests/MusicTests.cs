using System;
using UnityEngine;
using Xunit;

// The engine's frame loop is shared, so every test stays in this one class, which xunit runs one
// test at a time. Each builds the scene as the example does and runs it at 60 frames a second.
public class MusicTests
{
    private readonly AudioSource music = new() { volume = 0.8f }, dialogue = new();
    private readonly AudioClip room = new() { length = 300f }, boss = new() { length = 300f }, line = new() { length = 3f };
    private readonly MusicManager manager;

    public MusicTests()
    {
        // Reset must come first: each MonoBehaviour joins Engine.behaviours in its constructor, so
        // resetting afterwards would drop the new manager from the frame loop.
        Engine.Reset();
        manager = new MusicManager { musicAudioSource = music, dialogueAudioSource = dialogue, roomMusic = room, bossMusic = boss };
    }

    private static void Run(float seconds)
    {
        // Rounding keeps float error in seconds * 60 (say 30.0001) from adding a frame, so Run(1 /
        // 60f) is exactly one Step.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
            Engine.Step(1f / 60f);
    }

    [Fact]
    public void StartFadesRoomMusicInToStartingVolume()
    {
        // The first Step calls Start, so the room clip is already set and playing at volume 0.
        Run(1 / 60f);
        Assert.Same(room, music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(0f, music.volume);
        Run(0.5f);
        // Half a second in, the volume should be about halfway from 0 to 0.8.
        Assert.Equal(0.4f, music.volume, 0.02f);
        Run(0.6f);
        Assert.Equal(0.8f, music.volume);
        Run(2f);
        Assert.Equal(0.8f, music.volume);
    }

    [Fact]
    public void PlayMusicFadesOutSwapsClipAndFadesInToStoredVolume()
    {
        Run(2f);
        manager.PlayMusic(null);
        Run(0.5f);
        Assert.Same(room, music.clip);
        Assert.Equal(0.8f, music.volume);

        // The fade-in below must end at 0.8, the volume stored at the start, not at this 0.5.
        music.volume = 0.5f;
        manager.PlayMusic(boss);
        float before = 1f;
        int frames = 0;
        // Counts frames until the clip swaps, checking that the volume never rises; 59 to 62
        // frames is about one second.
        for (; music.clip == room; frames++)
        {
            Assert.True(music.volume <= before);
            before = music.volume;
            Run(1 / 60f);
        }
        Assert.InRange(frames, 59, 62);
        Assert.Equal(0f, before, 0.01f);
        Assert.Equal(0f, music.volume);
        Run(1.1f);
        Assert.Same(boss, music.clip);
        Assert.Equal(0.8f, music.volume);
    }

    [Fact]
    public void DialogueDucksMusicPlaysAndRestoresIt()
    {
        Run(2f);
        manager.PlayDialogueWithDucking(null);
        Run(0.5f);
        Assert.Null(dialogue.clip);
        Assert.Equal(0.8f, music.volume);

        manager.PlayDialogueWithDucking(line);
        Run(0.5f);
        // Halfway between 0.8 and the ducked level of 0.2, and the dialogue has not started yet.
        Assert.Equal(0.5f, music.volume, 0.02f);
        Assert.False(dialogue.isPlaying);
        Run(0.6f);
        Assert.True(dialogue.isPlaying);
        Assert.Equal(0.2f, music.volume, 0.01f);
        Run(2.8f);
        Assert.True(dialogue.isPlaying);
        Assert.Equal(0.2f, music.volume, 0.01f);
        Run(1.2f);
        Assert.False(dialogue.isPlaying);
        Assert.Equal(0.8f, music.volume);

        manager.PlayDialogueWithDucking(line);
        // 31 frames of 1/30 s come to about 1.03 s, so ducking should reach 0.2 at this frame rate
        // too.
        for (int i = 0; i < 31; i++)
            Engine.Step(1 / 30f);
        Assert.Equal(0.2f, music.volume, 0.001f);
    }

    [Fact]
    public void TriggerTogglesBossAndRoomMusicForThePlayer()
    {
        var trigger = new RoomTrigger { musicManager = manager, bossDialogue = line };
        var player = new Collider { tag = "Player" };
        Run(2f);
        Engine.TriggerEnter(trigger, new Collider { tag = "Enemy" });
        Run(2.5f);
        Assert.Same(room, music.clip);

        Engine.TriggerEnter(trigger, player);
        Run(0.5f);
        Engine.TriggerEnter(trigger, player); // inside the cooldown
        Run(1.4f);
        Assert.Same(boss, music.clip);
        Assert.Null(dialogue.clip);
        Run(0.2f);
        Assert.Same(line, dialogue.clip);

        Engine.TriggerEnter(trigger, player);
        Run(2.1f);
        Assert.Same(room, music.clip);
        Assert.Equal(0.8f, music.volume);

        Engine.TriggerEnter(trigger, player);
        Run(1.5f);
        // A player entry while the boss music is fading out should leave the room clip in place.
        Engine.TriggerEnter(trigger, player); // the dialogue comes during the fade-out
        Run(1f);
        Assert.Same(room, music.clip);
    }
}
