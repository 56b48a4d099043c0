/// <summary>
/// The departments, in the order SefiraName lists them: MALKUT (0) to CHOKHMAH (9) are the ten
/// selectable departments, then KETHER, DAAT, DUMMY and DUMMY_ASIAH.
/// </summary>
public enum SefiraEnum
{
	MALKUT,
	YESOD,
	HOD,
	NETZACH,
	TIPERERTH1,
	TIPERERTH2,
	GEBURAH,
	CHESED,
	BINAH,
	CHOKHMAH,
	KETHER,
	DAAT,
	DUMMY,
	DUMMY_ASIAH
}
