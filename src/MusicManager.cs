using System.Collections;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource musicAudioSource; // Background music audio source
    public AudioSource dialogueAudioSource; // Dialogue audio source
    public AudioClip roomMusic; // Music for the room
    public AudioClip bossMusic; // Music for the boss

    public float fadeDuration = 1f; // Duration for music fade
    public float duckVolume = 0.2f; // Volume for background music when dialogue plays

    /// <summary>
    /// Read once in Start, so fades always return to that level rather than any later volume.
    /// </summary>
    private float originalMusicVolume;

    private AudioClip currentMusic; // Last clip given to PlayMusic

    private void Start()
    {
        // Store the original music volume
        originalMusicVolume = musicAudioSource.volume;

        // Play room music at the start
        PlayMusic(roomMusic);
    }

    // Method to switch between music
    public void PlayMusic(AudioClip newMusic)
    {
        if (newMusic == null)
            return;

        currentMusic = newMusic;
        // Cancels any fade or duck in progress, so only one coroutine ever drives the music
        // volume; a cancelled duck leaves the volume where it stopped.
        StopAllCoroutines();
        StartCoroutine(FadeOutAndPlayNewMusic(newMusic));
    }

    private IEnumerator FadeOutAndPlayNewMusic(AudioClip newMusic)
    {
        if (musicAudioSource.isPlaying)
        {
            // Fade out the current music
            float startVolume = musicAudioSource.volume;

            // A fadeDuration of 0 skips the fade entirely and jumps straight to the final volume.
            for (float t = 0; t < fadeDuration; t += Time.deltaTime)
            {
                musicAudioSource.volume = Mathf.Lerp(startVolume, 0, t / fadeDuration);
                yield return null;
            }

            musicAudioSource.volume = 0f;
        }

        // Stop current music and start playing the new music
        musicAudioSource.Stop();
        // The clip is swapped only after Stop, at volume 0 if the old clip was playing, so the
        // switch is silent.
        musicAudioSource.clip = newMusic;
        musicAudioSource.Play();

        // Fade in the new music
        float elapsedTime = 0f;

        // With fadeDuration 1 and 60 fps the volume reaches the stored level after about 60 frames.
        while (elapsedTime < fadeDuration)
        {
            musicAudioSource.volume = Mathf.Lerp(0, originalMusicVolume, elapsedTime / fadeDuration);
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // Sets the exact level, since the loop ends before t reaches 1.
        musicAudioSource.volume = originalMusicVolume;
    }

    // Method to play dialogue and duck the background music
    public void PlayDialogueWithDucking(AudioClip dialogueClip)
    {
        if (dialogueClip == null)
            return;

        dialogueAudioSource.clip = dialogueClip;
        // This also cancels a pending music crossfade, so dialogue arriving before the fade-in
        // ends leaves the new clip playing while the duck runs from its partial volume; one
        // arriving before the clip swap makes the swap here, at volume 0.
        StopAllCoroutines();
        if (musicAudioSource.clip != currentMusic)
        {
            musicAudioSource.Stop();
            musicAudioSource.volume = 0f;
            musicAudioSource.clip = currentMusic;
            musicAudioSource.Play();
        }
        StartCoroutine(DuckMusicAndPlayDialogue());
    }

    private IEnumerator DuckMusicAndPlayDialogue()
    {
        // Duck the background music
        float startVolume = musicAudioSource.volume;
        float targetVolume = duckVolume;

        float t = 0;
        while (t < fadeDuration)
        {
            musicAudioSource.volume = Mathf.Lerp(startVolume, targetVolume, t / fadeDuration);
            yield return null;
            t += Time.deltaTime;
        }

        musicAudioSource.volume = targetVolume;

        // Play the dialogue
        dialogueAudioSource.Play();

        // Wait until the dialogue finishes
        yield return new WaitForSeconds(dialogueAudioSource.clip.length);

        // Restore background music volume
        t = 0;
        while (t < fadeDuration)
        {
            musicAudioSource.volume = Mathf.Lerp(targetVolume, originalMusicVolume, t / fadeDuration);
            yield return null;
            t += Time.deltaTime;
        }

        musicAudioSource.volume = originalMusicVolume;
    }
}
