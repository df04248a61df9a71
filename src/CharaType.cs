/// <summary>
/// Character group of a costume list button.
/// </summary>
public enum CharaType
{
	CHR_TYPE_SHIN,
	CHR_TYPE_NENE,
	CHR_TYPE_KAZAMA,
	CHR_TYPE_HIMAWARI,
	CHR_TYPE_BOOCHAN,
	CHR_TYPE_MASAO,
}
