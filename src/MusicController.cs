using UnityEngine;

[System.Serializable]
public class MusicSources
{
	public AudioClip _clipMenu = null;
	public AudioClip _clipGame = null;
}

public class MusicController : MonoBehaviour{

	private enum Volume
	{
		_eVolumeUp = 0,
		_eVolumeDown = 1,
	}

	// static function references

	private AppController 		_appController = null;
	private AudioSource 		_audioSource = null;

	// playing music & sounds property
	public bool 				_bEnableMusic;
	private bool 				_bEnableSounds;

	private bool 				_bFromGameToMenu;
	private bool 				_bFromMenuToGame;
	private Volume 				_eVolumeState;
	private float 				_fActVol;

	private float 				_fVolume = 0.75f;
	public MusicSources			_musicSources;

	private bool 				_bToResult = false;

	// Use this for initialization
	public void Init( AppController _AppController )
	{
		// get reference to main app script
		_appController 			= _AppController;

		// init music source
		_audioSource = GetComponent<AudioSource>( );

		// load audio data
		loadAudioData();

		// if music is enable then try to play it
		if( _bEnableMusic )
		{
			playAudioClip( _musicSources._clipMenu );
		}
	}

	void Update()
	{
		updateFromMenuToGame();
		updateFromGameToMenu();
		updateToResult();
	}

	private void updateFromMenuToGame()
	{
		if( !_bFromMenuToGame )
			return;

		if( _eVolumeState == Volume._eVolumeDown )
		{
			_fVolume -= 0.0125f;
			_audioSource.volume = _fVolume;

			if( _fVolume < 0.25f )
			{
				_eVolumeState = Volume._eVolumeUp;

				playMusicGame();
			}
		}
		else
		{
			_fVolume += 0.0125f;
			_audioSource.volume = _fVolume;

			if( _fVolume >= 0.75f )
			{
				_bFromMenuToGame = false;
				_fVolume = 0.75f;
				_audioSource.volume = _fVolume;
			}
		}

	}

	private void updateFromGameToMenu()
	{
		if( !_bFromGameToMenu )
			return;

		if( _eVolumeState == Volume._eVolumeDown )
		{
			_fVolume -= 0.0125f;
			_audioSource.volume = _fVolume;

			if( _fVolume < 0.25f )
			{
				_eVolumeState = Volume._eVolumeUp;

				playMusicMenu();
			}
		}
		else
		{
			_fVolume += 0.0125f;
			_audioSource.volume = _fVolume;

			if( _fVolume >= 0.75f )
			{
				_bFromGameToMenu = false;
				_fVolume = 0.75f;
				_audioSource.volume = _fVolume;
			}
		}
	}

	private void updateToResult()
	{
		if( !_bToResult )
			return;

		if( _eVolumeState == Volume._eVolumeDown )
			{
				_fVolume -= 0.0125f;
				_audioSource.volume = _fVolume;

				if( _fVolume < 0.25f )
				{
					_eVolumeState = Volume._eVolumeUp;
					_fVolume = 0.25f;
					_audioSource.volume = _fVolume;

					_bToResult = false;
				}
			}
	}
	// load audio data
	private void loadAudioData()
	{
		_bEnableMusic = Data.LoadMusicSettings();
		_bEnableSounds = Data.LoadSoundsSettings();
	}

	// save music data
	private void saveMusicData()
	{
		Data.SaveMusicSettings( IsEnableMusic() );
	}

	// save sounds data
	private void saveSoundsData()
	{
		Data.SaveSoundsSettings( IsEnableSounds() );
	}

	private void playMusicMenu()
	{
		playAudioClip( _musicSources._clipMenu );
	}

	private void playMusicGame()
	{
		playAudioClip( _musicSources._clipGame );
	}

	// getter - is music enable or disable
	public bool IsEnableMusic()
	{
		return _bEnableMusic;
	}

	// getter - is sounds enable or disable
	public bool IsEnableSounds()
	{
		return _bEnableSounds;
	}

	// turn on music
	private void turnOnMusic()
	{
		_bEnableMusic = true;

		// in game or pause play game music
		if( _appController.GetSceneController().IsGameScene() || _appController.GetSceneController().IsGamePause() )
			playMusicGame();
		else
			playMusicMenu();
	}

	// turn off music
	private void turnOffMusic()
	{
		_bEnableMusic = false;

		stopAudio();
	}

	// turn on sounds
	private void turnOnSounds()
	{
		_bEnableSounds = !_bEnableSounds;
	}

	// turn off sounds
	private void turnOffSounds()
	{
		_bEnableSounds = !_bEnableSounds;
	}

	public void PlayGame()
	{
		if( !IsEnableMusic() )
			return;
		
		_eVolumeState = Volume._eVolumeDown;
		_bFromGameToMenu = false;
		_bFromMenuToGame = true;
	}

	public void PlayMenu()
	{
		if( !IsEnableMusic() )
			return;
		
		_eVolumeState = Volume._eVolumeDown;
		_bFromGameToMenu = true;
		_bFromMenuToGame = false;
	}

	public void PlayResult()
	{
		if( !IsEnableMusic() )
			return;
		
		_eVolumeState = Volume._eVolumeDown;
		_bFromGameToMenu = false;
		_bFromMenuToGame = false;
		_bToResult = true;

	}
	// switch music between on and off
	public bool SwitchMusic()
	{
		if( IsEnableMusic() )
		{
			turnOffMusic();
		}
		else
		{
			turnOnMusic();
		}

		// save music data
		saveMusicData();
		
		return _bEnableMusic;
	}

	// switch between on and off sound
	public bool SwitchSounds()
	{
		if( IsEnableSounds() )
		{
			turnOffSounds();
		}
		else
		{
			turnOnSounds();
		}

		saveSoundsData();
		
		return _bEnableSounds;
	}

	// play audio clip
	private void playAudioClip( AudioClip _clip )
	{
		if( !IsEnableMusic() )
			return;

		_audioSource.clip = _clip;
		_audioSource.Play();
	}

	public void stopAudio()
	{
		_audioSource.Stop();
	}
}
