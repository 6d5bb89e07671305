// Plays the host's part: builds the scene as Unity would from the scripts in src/, runs it at 60
// frames a second, sends the trigger entries and prints what the music and the dialogue do.
using System;
using UnityEngine;

var music = new AudioSource { volume = 0.8f };
var dialogue = new AudioSource();
var manager = new MusicManager
{
    musicAudioSource = music,
    dialogueAudioSource = dialogue,
    roomMusic = new AudioClip { name = "room", length = 300f },
    bossMusic = new AudioClip { name = "boss", length = 300f },
};
var trigger = new RoomTrigger { musicManager = manager, bossDialogue = new AudioClip { name = "boss dialogue", length = 3f } };
// Frames at which a collider walks into the trigger: the player, the player again inside the
// cooldown, another collider, and the player once the dialogue has ended.
var entries = new (int frame, string tag)[] { (180, "Player"), (210, "Player"), (240, "Enemy"), (660, "Player") };

for (int frame = 1; frame <= 840; frame++)
{
    Engine.Step(1f / 60f);
    foreach (var (at, tag) in entries)
    {
        if (frame == at)
        {
            Console.WriteLine($"{frame / 60f,5:F2}s  {tag} walks into the trigger");
            Engine.TriggerEnter(trigger, new Collider { tag = tag });
        }
    }
    if (frame % 30 == 0)
        Console.WriteLine($"{frame / 60f,5:F2}s  music {music.clip.name} at {music.volume:F2}" + (dialogue.isPlaying ? $", dialogue {dialogue.clip.name}" : ""));
}
