using UnityEngine;

/// <summary>
/// The boot, on the GameMgr object beside Audios and Scenes. It must be the object's first
/// component: its Awake loads the saved game before Scenes.Awake counts the launch.
/// </summary>
public class GameMgr : MonoBehaviour
{
	public Audios Audios { get { return GetComponent<Audios>(); } }
	public Scenes Scenes { get { return GetComponent<Scenes>(); } }

	void Awake()
	{
		Application.targetFrameRate = OGKey.GameFps;
		OGKey.SetPlatformValues();
		// The tuner comes first: a new save takes its tip coins and item lists.
		OGTuner.Load();
		TechMgr.Boot.Init(gameObject);
		GameStatus.Init();
	}

	void Start()
	{
		Scenes.Init();
		Scenes.GoToScene<GameScene>();
		Scenes.PopupScene<HomeScene>();
	}

	void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
			TechMgr.Datastore.SaveGameDbToDisk();
	}

	void OnApplicationQuit()
	{
		TechMgr.Datastore.SaveGameDbToDisk();
	}
}

/// <summary>
/// The game's clips and two players: one looping music source and one for sound effects.
/// </summary>
public class Audios : MonoBehaviour
{
	public AudioClip BGM, Button, CoinGet, CoinSet, EatFruit, Fail, PhotoShot, Poke, Poke_First, Success;
	public float Poke_First_Delay = 0.1f;

	private AudioSource bgmSource, sfxSource;

	void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		sfxSource = gameObject.AddComponent<AudioSource>();
		bgmSource.volume = 0.6f;
	}

	public void PlaySfx(AudioClip clip)
	{
		sfxSource.PlayOneShot(clip);
	}

	public void PlayBgm(AudioClip clip, bool isLoop)
	{
		bgmSource.clip = clip;
		bgmSource.loop = isLoop;
		bgmSource.Play();
	}

	public void StopBgm()
	{
		bgmSource.Stop();
	}

	public void SetBGMVolume(float volume)
	{
		bgmSource.volume = volume;
	}

	public void SetSFXVolume(float volume)
	{
		sfxSource.volume = volume;
	}
}
