/*
 * Plays one AudioClip on the required AudioSource in an object that survives scene loads, and
 * respects GameData.EnableMusic. A looping player restarts the clip whenever it stops and destroys
 * itself after m_LiveTime seconds; a one-shot player destroys itself once playback ends. Instance
 * points to the most recently awakened player.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Game/Common/SoundPlayer")]
public class SoundPlayer : MonoBehaviour 
{
	public static SoundPlayer Instance = null; 
	
	public AudioClip m_clip;
	public bool m_IsLoop;
	
	private AudioSource m_audio;
	
	public float m_LiveTime=5.0f;
	void Awake ()
	{
		Instance = this; 
		m_audio = audio;
		DontDestroyOnLoad(transform.gameObject);
	}

	void OnDisable()
	{
	}
	public void SetClip(AudioClip clip)
	{
		// Passing the clip that is already set does nothing, so playback is not restarted.
		if(m_clip != null && m_clip == clip )
		{
			return;
		}
		m_clip = clip;
		if(m_audio == null)
			m_audio = audio;
		m_audio.Stop();		
		m_audio.clip = m_clip;
		m_audio.Play();

	}

	void Start ()
	{
		if(m_clip!=null)
		{
			m_audio.clip = m_clip;
			if(GameData.EnableMusic)
				m_audio.Play();
		}
	}

	void Update ()
	{
		if(m_LiveTime>0&&m_IsLoop)
		{
			m_LiveTime-=Time.deltaTime;
			if(m_LiveTime<=0)
			{
				// Destroy me.
				Destroy(gameObject);
			}
		}
		
		if(m_IsLoop&&(!m_audio.isPlaying)&&GameData.EnableMusic)
		{
			m_audio.clip = m_clip;
			m_audio.Play();
		}
		else if(!GameData.EnableMusic)
		{
			m_audio.Stop();
		}
		
		if(!m_IsLoop&&(!m_audio.isPlaying))
		{
			Destroy(gameObject);
		}
	}
}
