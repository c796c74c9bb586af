/// <summary>
/// Security settings for exported level data: the passphrase, the init vector and the key
/// derivation's iteration count (see Data.Encrypt).
/// </summary>
public class AppConfig
{
	public string	_sSecurity			= "level-export-passphrase";
	public string	_sSecurityVector	= "b7Qe2Lm9Xc4Rt1Vz";
	public int		_iSecurity			= 1000;
}
