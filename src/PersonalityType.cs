public enum PersonalityType
{
		D,
		I,
		S,
		C
}
