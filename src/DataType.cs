/// <summary>
/// Save entry; the value name is the PlayerPrefs key. The CHR_* values equal the matching
/// PlayerCharacter ids, since UserData casts one to the other.
/// </summary>
public enum DataType
{
	IDENTIFIER = 1,
	BASE = 2,
	EXTER = 3,
	EXTER1 = 4,
	EXTER2 = 5,
	ITEM = 6,
	LEVEL = 7,
	PET = 8,
	CHR_DEFAUT = (int)PlayerCharacter.CHR_DEFAULT,
	CHR_NENE = (int)PlayerCharacter.CHR_Nene,
	CHR_KAZAMA = (int)PlayerCharacter.CHR_Kazama,
	CHR_HIMAWARI = (int)PlayerCharacter.CHR_Himawari,
	CHR_BOCHAN = (int)PlayerCharacter.CHR_Bochan,
	CHR_MASAO = (int)PlayerCharacter.CHR_Masao,
	CHR_SHIN_ASTRONAUT = (int)PlayerCharacter.CHR_Shin_Astronaut,
	// Old character save, only cleared.
	CHR_SHIN_PENGUIN = 1000,
}
