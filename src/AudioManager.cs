/*
 * Plays the game's music and sound effects through six AudioObject channels that Awake creates as
 * children of this object: three music tracks, plus separate channels for effects, player attacks
 * and buttons. Awake also fills one clip list per sound enum by loading Resources clips named
 * after each enum member, so a list index equals the member's numeric value. Each Play overload
 * picks a clip by that index, stops its channel and starts the new clip, so a channel sounds one
 * clip at a time. SetBGMSound and SetEffectSound push volumes into GameManager's static fields and
 * onto the channels; Awake calls them with the levels saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	public enum BackgroundEffectSoundType
	{
		StartGame = 0,
		SE_Keyboard,
		GetCoin,
        BunkerHit_1,
        BunkerHit_2,
        DestroyBunker,
		BunkerCount,
	}

	public enum PlayerSoundType
	{
		Attack_1 = 0,
		Attack_2,
		Attack_3,
		Attack_4,
		Attack_5,
		Attack_6,
		Attack_7,
		Attack_8,
		Attack_9,
		Attack_10,
		Attack_11,
		Attack_12,
    }

	public enum ButtonEffectSoundType
	{
		ButtonClick = 0,
		ButtonUpgrade,
		Punch,
	}

    /// <summary>
    /// The explicit values restate the running count, so the members stay contiguous from 0 to 15.
    /// Each value is therefore also its index into voiceSound, since Awake loads the clips in value
    /// order.
    /// </summary>
    public enum CivilianVoice {
        FemaleRescue_1 = 0,
        FemaleRescue_2,
        FemaleRescue_3,
        FemaleRescue_4,
        FemaleDead_1 = 4,
        FemaleDead_2,
        FemaleDead_3,
        FemaleDead_4,
        MaleRescue_1 = 8,
        MaleRescue_2,
        MaleRescue_3,
        MaleRescue_4,
        MaleDead_1 = 12,
        MaleDead_2,
        MaleDead_3,
        MaleDead_4
    }

	/// <summary>
	/// Awake overwrites this, so Instance returns the manager that woke last; OnDestroy of any
	/// manager sets it back to null.
	/// </summary>
	public static AudioManager m_instance;
	public AudioClip ingameBGM;
	public AudioClip outgameBGM;
	public AudioClip titleBGM;

	AudioObject m_outgameBgmObject;
	AudioObject m_ingameBgmObject;
	AudioObject m_titleBgmObject;
	AudioObject m_effectBgmObject;
	AudioObject m_playerSoundObject;
	AudioObject m_buttonSoundObject;

	public List<AudioClip> effectBgmSound = new List<AudioClip>();
	public List<AudioClip> playerSound = new List<AudioClip>();
	public List<AudioClip> buttonSound = new List<AudioClip>();
    public List<AudioClip> voiceSound = new List<AudioClip>();

	public float bgmVolume = 1.0f;
	public float effectVolume = 1.0f;
	public float playerVolume = 1.0f;
	public float swipeVolume = 1.0f;

	public bool isEffectSound = true;

	void OnDestroy() {
		Destroy(m_ingameBgmObject);
		Destroy(m_effectBgmObject);
		Destroy(m_playerSoundObject);
		effectBgmSound.Clear();
		playerSound.Clear();
		effectBgmSound = null;
		playerSound = null;
		m_instance = null;
	}

	public static AudioManager Instance {
		get {
			return m_instance;
		}
	}
	void Awake()
	{
		m_instance = this;

		// Casting the loop counter back to the enum works because each enum runs 0, 1, 2 with no
		// gaps. A missing clip asset becomes a null entry, which keeps later indices aligned with
		// their members.
		int soundCount = System.Enum.GetNames(typeof(BackgroundEffectSoundType)).Length;
	    for(int i = 0; i < soundCount; i++)
	    {
			string path = "Sounds/" + ((BackgroundEffectSoundType)i).ToString();
			AudioClip clip = Resources.Load<AudioClip>(path);
			effectBgmSound.Add(clip);
	    }

		soundCount = System.Enum.GetNames(typeof(PlayerSoundType)).Length;
	    for(int i = 0; i < soundCount; i++)
	    {
			string path = "Sounds/Player/" + ((PlayerSoundType)i).ToString();
			AudioClip clip = Resources.Load<AudioClip>(path);
			playerSound.Add(clip);
	    }

		soundCount = System.Enum.GetNames(typeof(ButtonEffectSoundType)).Length;
		for(int i = 0; i < soundCount; i++)
		{
			string path = "Sounds/Button/" + ((ButtonEffectSoundType)i).ToString();
			AudioClip clip = Resources.Load<AudioClip>(path);
			buttonSound.Add(clip);
		}

        soundCount = System.Enum.GetNames(typeof(CivilianVoice)).Length;
        for(int i = 0; i < soundCount; i++) {
            string path = "Sounds/Voice/" + ((CivilianVoice)i).ToString();
            AudioClip clip = Resources.Load<AudioClip>(path);
            voiceSound.Add(clip);
        }

        // The music channels get their clip and a priority of 100 up front but are not started
        // here. The other three channels get a clip only when a Play overload runs.
        m_ingameBgmObject = AudioObject.Create().Set(ingameBGM, true, 0, 1, false).SetPriority(100);
		m_outgameBgmObject = AudioObject.Create().Set(outgameBGM, true, 0, 1, false).SetPriority(100);
		m_titleBgmObject = AudioObject.Create().Set(titleBGM, true, 0, 1, false).SetPriority(100);
		m_effectBgmObject = AudioObject.Create();
		m_playerSoundObject = AudioObject.Create();
		m_buttonSoundObject = AudioObject.Create();

		m_ingameBgmObject.transform.SetParent(transform);
		m_ingameBgmObject.name = "ingameBgm";
		m_outgameBgmObject.transform.SetParent(transform);
		m_outgameBgmObject.name = "outgameBgm";
		m_titleBgmObject.transform.SetParent(transform);
		m_titleBgmObject.name = "logogameBgm";
		m_effectBgmObject.transform.SetParent(transform);
		m_effectBgmObject.name = "effectBgm";
		m_playerSoundObject.transform.SetParent(transform);
		m_playerSoundObject.name = "playerSound";
		m_buttonSoundObject.transform.SetParent(transform);
		m_buttonSoundObject.name = "buttonSound";

		// Restores the saved levels, or 1 when nothing is stored. These calls must follow channel
		// creation, because both setters write to every channel.
		SetBGMSound(PlayerPrefs.GetFloat("bgm_state", 1f));
		SetEffectSound(PlayerPrefs.GetFloat("eff_state", 1f));
	}

	/// <summary>
	/// Sets all three music channels whether or not they are playing, so a later Play*BGM call
	/// starts at this level.
	/// </summary>
	public void SetBGMSound(float volume)
	{
		GameManager.BgmVolume = volume;
		bgmVolume = volume;
		m_outgameBgmObject.volume = volume;
		m_ingameBgmObject.volume = volume;
		m_titleBgmObject.volume = volume;
	}

	public void SetEffectSound(float volume)
	{
		GameManager.EffectVolume = volume;
		m_effectBgmObject.volume = volume;
		m_playerSoundObject.volume = volume;
		m_buttonSoundObject.volume = volume;
		effectVolume = volume;
		playerVolume = volume;
		swipeVolume = volume;
	}

	public void PlayIngameBGM()
	{
		// The volume is reapplied from GameManager.BgmVolume after Play, so the track follows the
		// shared value even if something other than SetBGMSound changed it.
		m_ingameBgmObject.Play();
		m_ingameBgmObject.volume = GameManager.BgmVolume;
	}

	public void StopIngameBGM()
	{
		m_ingameBgmObject.Stop();
	}

	public void PlayOutgameBGM()
	{
		m_outgameBgmObject.Play();
		m_outgameBgmObject.volume = GameManager.BgmVolume;
	}

	public void StopOutgameBGM()
	{
		m_outgameBgmObject.Stop();
	}

	public void PlayTitlegameBGM()
	{
		m_titleBgmObject.Play();
		m_titleBgmObject.volume = GameManager.BgmVolume;
	}

	public void StopTitlegameBGM() {
		m_titleBgmObject.Stop();
	}

	/// <summary>
	/// Random.Range's int form excludes its upper bound. For example, BunkerHit_1 (3) with
	/// randomCount 2 yields 3 or 4, which is BunkerHit_1 or BunkerHit_2. A randomCount of 0 returns
	/// the type itself.
	/// </summary>
	public void Play(BackgroundEffectSoundType type, bool random = false, int randomCount = 0, bool loop = false, bool customVolume = false, float volume = 1f, float pitch = 1f, bool OnAwake = false)
	{
		m_effectBgmObject.Stop();

		int index = 0;
		if (random)
		{
			index = Random.Range((int)type, (int)type + randomCount);
		}
		else
		{
			index = (int)type;
		}

		// With customVolume set, the caller's volume is used only while effectVolume is non-zero.
		// For example, effectVolume 0 with volume 0.5 still plays at 0, so a muted setting
		// overrides custom levels.
		float effectiveVolume = 0f;
		if (!customVolume)
		{
			effectiveVolume = effectVolume;
		}
		else 
		{
			if (effectVolume != 0)
			{
				effectiveVolume = volume;
			}
		}
        // An index past the loaded list, which a large randomCount can produce, plays nothing; the
        // channel was already stopped above, so the call just silences it.
        if (index < effectBgmSound.Count) {
		    m_effectBgmObject.Play(effectBgmSound[index], loop, effectiveVolume, pitch, OnAwake);
        }
	}

	/// <summary>
	/// The type is ignored, and the whole effect channel stops.
	/// </summary>
	public void Stop(BackgroundEffectSoundType type) {
		m_effectBgmObject.Stop();
	}

	/// <summary>
	/// Uses the same selection and volume rules as the effect overload, but on the player channel
	/// and gated by playerVolume. For example, Attack_1 with randomCount 12 can pick any of the
	/// twelve attacks.
	/// </summary>
	public void Play(PlayerSoundType type, bool random = false, int randomCount = 0, bool loop = false, bool customVolume = false, float volume = 1f, float pitch = 1f, bool OnAwake = false)
	{
		m_playerSoundObject.Stop();

		int index = 0;
		if (random)
		{
			index = Random.Range((int)type, (int)type + randomCount);
		}
		else
		{
			index = (int)type;
		}

		float effectiveVolume = 0f;
		if (!customVolume)
		{
			effectiveVolume = playerVolume;
		}
		else 
		{
			if (playerVolume != 0)
			{
				effectiveVolume = volume;
			}
		}

        if (index < playerSound.Count) {
		    m_playerSoundObject.Play(playerSound[index], loop, effectiveVolume, pitch, OnAwake);
        }
	}

	public void Stop(PlayerSoundType type) {
		m_playerSoundObject.Stop();
	}

	/// <summary>
	/// Uses the same rules on the button channel, gated by effectVolume, which it shares with the
	/// effect overload.
	/// </summary>
	public void Play(ButtonEffectSoundType type, bool random = false, int randomCount = 0, bool loop = false, bool customVolume = false, float volume = 1f, float pitch = 1f, bool OnAwake = false)
	{
		m_buttonSoundObject.Stop();

		int index = 0;
		if (random)
		{
			index = Random.Range((int)type, (int)type + randomCount);
		}
		else
		{
			index = (int)type;
		}

		float effectiveVolume = 0f;
		if (!customVolume)
		{
			effectiveVolume = effectVolume;
		}
		else 
		{
			if (effectVolume != 0)
			{
				effectiveVolume = volume;
			}
		}

        if (index < buttonSound.Count) {
		    m_buttonSoundObject.Play(buttonSound[index], loop, effectiveVolume, pitch, OnAwake);
        }
	}

	public void Stop(ButtonEffectSoundType type) {
		m_buttonSoundObject.Stop();
	}
}
