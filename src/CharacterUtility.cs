// Desc		: 캐릭터 관련해서 유틸리티 함수 모음
using UnityEngine;

public class CharacterUtility
{
	/// <summary>
	/// The constructor throws, so the class cannot be instantiated and is used only through its
	/// static methods.
	/// </summary>
	public CharacterUtility() {
		throw new UnityException("Static Class");
	}

	public static int ConvertCharacterNameToIndex(SelveLin.CharacterName _name)
	{
		int result = 0;
		
		// The cast gives the enum's underlying value. ConvertIndexToCharacterName casts it back.
		result = (int)_name;
		
		return result;
	}
	
	public static SelveLin.CharacterName ConvertIndexToCharacterName(int _index)
	{
		SelveLin.CharacterName result = SelveLin.CharacterName.Goblie;
		
		// The cast does no range check, so an index outside the defined names gives an undefined
		// enum value, not the Goblie start value.
		result = (SelveLin.CharacterName)_index;
		
		return result;
	}
	
	public static string ConvertCharacterNameToKorean(SelveLin.CharacterName _name)
	{
		string result = string.Empty;
		
		// Any name without a case here returns the empty string.
		switch(_name)
		{
		case SelveLin.CharacterName.Goblie:
			result = "고블리";
			break;
		case SelveLin.CharacterName.Slime:
			result = "스라임";
			break;
		case SelveLin.CharacterName.Orcu:
			result = "오큐";
			break;
		case SelveLin.CharacterName.Ggoul:
			result = "꾸울";
			break;
		case SelveLin.CharacterName.Skelton:
			result = "스켈톤";
			break;
		case SelveLin.CharacterName.Owooga:
			result = "오우가";
			break;
		}
		
		return result;
	}
}
