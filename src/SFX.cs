/*
 * Plays effects as one-shots on one AudioSource and music on another, through static methods that
 * reach the SFX whose Awake ran last.
 */
using UnityEngine;

/// <summary>
/// The game's sounds and music, played through the one SFX of the Game scene. Nothing plays while
/// the sound is switched off in GameData.
/// </summary>
public class SFX : MonoBehaviour
{
	[SerializeField]
	private AudioSource sound;

	[SerializeField]
	private AudioSource music;

	[SerializeField]
	private AudioClip cakeAte;

	[SerializeField]
	private AudioClip cakeGo;

	[SerializeField]
	private AudioClip levelCompleted;

	[SerializeField]
	private AudioClip gameMusic;

	[SerializeField]
	private AudioClip menuMusic;

	[SerializeField]
	private AudioClip failMusic;

	/// <summary>
	/// Set in Awake. Every static method reads it, so none may run before the Game scene's SFX
	/// wakes.
	/// </summary>
	private static SFX instance;

	private void Awake()
	{
		instance = this;
	}

	public static void CakeAte()
	{
		PlaySound(instance.cakeAte);
	}

	public static void CakeGo()
	{
		PlaySound(instance.cakeGo);
	}

	public static void LevelCompleted()
	{
		PlaySound(instance.levelCompleted);
	}

	public static void GameMusic()
	{
		PlayMusic(instance.gameMusic);
	}

	public static void MenuMusic()
	{
		PlayMusic(instance.menuMusic);
	}

	public static void FailMusic()
	{
		PlayMusic(instance.failMusic);
	}

	public static void StopMusic()
	{
		instance.music.Stop();
	}

	private static void PlaySound(AudioClip clip)
	{
		if (GameData.Instance.SoundEnabled)
		{
			instance.sound.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// With sound off the music source is left alone, so a track already playing keeps playing.
	/// StopMusic ignores the setting.
	/// </summary>
	private static void PlayMusic(AudioClip clip)
	{
		if (GameData.Instance.SoundEnabled)
		{
			instance.music.clip = clip;
			instance.music.Play();
		}
	}
}
