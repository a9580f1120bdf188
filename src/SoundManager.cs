using UnityEngine;

/// <summary>
/// Plays the serialized clips by name: a looped clip is the music on one source, others play once
/// on a second source.
/// </summary>
public class SoundManager : SingletonBehaviour<SoundManager>
{
    [SerializeField] private AudioClip[] clips = null;

    private AudioSource musicSource;
    private AudioSource effectSource;

    protected override void Awake()
    {
        base.Awake();

        musicSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
    }

    public void Play(string soundName, bool loop = false)
    {
        AudioClip clip = System.Array.Find(clips, c => c.name == soundName);
        if (clip == null)
        {
            Debug.LogError("SoundManager: " + soundName + " Does Not Exist!");
            return;
        }

        if (!loop)
        {
            effectSource.PlayOneShot(clip);
            return;
        }

        // The music keeps playing when the same clip is asked for again, as on each scene load.
        if (musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }

        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }
}
