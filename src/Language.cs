/// <summary>
/// Text language; the order of the text table columns after the id (ja, ko, ch).
/// </summary>
public enum Language
{
	JA,
	KO,
	CH,
	EN,
}
