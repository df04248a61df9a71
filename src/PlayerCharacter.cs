/// <summary>
/// Character id; the value is the id of the character row in Config/character and of the save.
/// </summary>
public enum PlayerCharacter
{
	// Empty deck slot; a stored co-character id of 0 (ExterData2.selChr_Level_Diff2) reads as none.
	NONE = 0,
	// All characters: a mission that names no character passes (PlayerCharacter)0.
	PC_TOTAL = 0,
	CHR_DEFAULT = 100,
	CHR_Nene = 200,
	CHR_Kazama = 300,
	CHR_Himawari = 400,
	CHR_Bochan = 500,
	CHR_Masao = 600,
	CHR_Shin_Astronaut = 700,
	CHR_Shin_Action = 800,
	CHR_Shin_Musasabi = 900,
}
