using UnityEngine;

public class RoomTrigger : MonoBehaviour
{
    public MusicManager musicManager; // Reference to MusicManager
    public AudioClip bossDialogue; // Dialogue clip for the boss room
    public float dialogueDelay = 2f; // Delay before the boss dialogue starts

    private bool isBossMusicPlaying = false; // Track if boss music is playing
    private bool isCooldown = false; // Track if trigger is on cooldown

    public float cooldownTime = 1f; // Cooldown period between music switches

    private void OnTriggerEnter(Collider other)
    {
        // Entries during the cooldown are ignored entirely, without flipping the state.
        if (other.CompareTag("Player") && !isCooldown)
        {
            if (!isBossMusicPlaying)
            {
                // Play boss music and boss dialogue
                musicManager.PlayMusic(musicManager.bossMusic);
                // This timer is not cancelled by the cooldown or by leaving, so the dialogue may
                // still fire after room music has resumed.
                Invoke(nameof(PlayBossDialogue), dialogueDelay);
            }
            else
            {
                // Return to room music
                musicManager.PlayMusic(musicManager.roomMusic);
            }

            // The flag flips regardless of whether the music call actually found a clip.
            isBossMusicPlaying = !isBossMusicPlaying;
            StartCoroutine(CooldownCoroutine());
        }
    }

    private void PlayBossDialogue()
    {
        // Play dialogue only if a dialogue clip is assigned
        if (bossDialogue != null)
        {
            musicManager.PlayDialogueWithDucking(bossDialogue);
        }
    }

    private System.Collections.IEnumerator CooldownCoroutine()
    {
        isCooldown = true;
        yield return new WaitForSeconds(cooldownTime);
        isCooldown = false;
    }
}
