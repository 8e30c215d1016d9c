using UnityEngine;

/// <summary>
/// Plays music and sounds. One object, made from the "AudioPlayer" prefab on first use and kept
/// across scene loads.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public AudioClip[] musics;
	public AudioClip[] sounds;

	private static AudioPlayer _instance = null;

	private AudioSource musicSource;
	private AudioSource soundSource;

	public static AudioPlayer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (AudioPlayer)Instantiate(Resources.Load<AudioPlayer>("AudioPlayer"));
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}

	void Awake()
	{
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		soundSource = gameObject.AddComponent<AudioSource>();
	}

	public void playMusic(int idx)
	{
		musicSource.clip = musics[idx];
		musicSource.Play();
	}

	public void playSound(int idx)
	{
		soundSource.PlayOneShot(sounds[idx]);
	}

	public void setMusicVolume(float volume)
	{
		musicSource.volume = volume;
	}

	public void setSoundVolume(float volume)
	{
		soundSource.volume = volume;
	}
}
