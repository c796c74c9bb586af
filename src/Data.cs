using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Saved progress and settings in PlayerPrefs, and the encryption of exported data.
/// Level N: "levelScore" + N (0 locked, 1 unlocked but not yet scored, else the best score) and
/// "levelStars" + N (0..3). Settings: "music" and "sounds", 0 = on (a missing key reads as on).
/// </summary>
public static class Data
{
	private const string _sKEY_SCORE	= "levelScore";
	private const string _sKEY_STARS	= "levelStars";
	private const string _sKEY_MUSIC	= "music";
	private const string _sKEY_SOUNDS	= "sounds";
	private const int _iVECTOR_SIZE		= 16;
	private const int _iKEY_SIZE		= 32;

	public static int LoadLevelScore(int _iLevel)
	{
		return PlayerPrefs.GetInt(_sKEY_SCORE + _iLevel, 0);
	}

	public static int LoadLevelEarnedStars(int _iLevel)
	{
		return PlayerPrefs.GetInt(_sKEY_STARS + _iLevel, 0);
	}

	/// <summary>
	/// A lost run with a better score saves 0 stars, so the stars already earned are kept.
	/// </summary>
	public static void SaveLevelScore(int _iLevel, string _sScore, int _iStars)
	{
		PlayerPrefs.SetInt(_sKEY_SCORE + _iLevel, int.Parse(_sScore));
		PlayerPrefs.SetInt(_sKEY_STARS + _iLevel, Mathf.Max(_iStars, LoadLevelEarnedStars(_iLevel)));
	}

	public static bool LoadMusicSettings()
	{
		return PlayerPrefs.GetInt(_sKEY_MUSIC, 0) == 0;
	}

	public static void SaveMusicSettings(bool _bEnabled)
	{
		PlayerPrefs.SetInt(_sKEY_MUSIC, _bEnabled ? 0 : 1);
	}

	public static bool LoadSoundsSettings()
	{
		return PlayerPrefs.GetInt(_sKEY_SOUNDS, 0) == 0;
	}

	public static void SaveSoundsSettings(bool _bEnabled)
	{
		PlayerPrefs.SetInt(_sKEY_SOUNDS, _bEnabled ? 0 : 1);
	}

	/// <summary>
	/// AES-256-CBC, Base64 result. The key is derived from _sKey (PBKDF2-SHA256, _iIterations rounds,
	/// the vector as salt); the vector is 16 bytes of _sVector from byte _iStartValue, zero padded.
	/// </summary>
	public static string Encrypt(string _sText, string _sKey, string _sVector, int _iIterations, int _iStartValue)
	{
		byte[] _bVectorSource = Encoding.UTF8.GetBytes(_sVector);
		byte[] _bVector = new byte[_iVECTOR_SIZE];
		Array.Copy(_bVectorSource, _iStartValue, _bVector, 0, Math.Min(_iVECTOR_SIZE, _bVectorSource.Length - _iStartValue));

		using (Aes _aes = Aes.Create())
		{
			_aes.Key = Rfc2898DeriveBytes.Pbkdf2(_sKey, _bVector, _iIterations, HashAlgorithmName.SHA256, _iKEY_SIZE);
			return Convert.ToBase64String(_aes.EncryptCbc(Encoding.UTF8.GetBytes(_sText), _bVector));
		}
	}
}
