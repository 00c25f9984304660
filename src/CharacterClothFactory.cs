// Desc		: 코디(의상) 텍스쳐 팩토리
using UnityEngine;

/// <summary>
/// Outfit textures by cloth texture ID (ClothInfo.ImageID, the cloth ID minus 1000): the main
/// model wears Resources/Clothes/Cloth_[id], the sub model Cloth_[id]_Sub.
/// </summary>
public class CharacterClothFactory
{
	private const string PREFIX_CLOTH = "Cloth_";
	private const string SUFFIX_SUB_CLOTH = "_Sub";

	public CharacterClothFactory() {
		throw new UnityException("Static Class");
	}

	public static bool HasClothByClothTextureID(int _clothTextureID)
	{
		return GetMainClothByClothTextureID(_clothTextureID) != null;
	}

	public static Texture2D GetMainClothByClothTextureID(int _clothTextureID)
	{
		return Resources.Load(GameVariables.PATH_CLOTHES + PREFIX_CLOTH + _clothTextureID) as Texture2D;
	}

	public static Texture2D GetSubClothByClothTextureID(int _clothTextureID)
	{
		return Resources.Load(GameVariables.PATH_CLOTHES + PREFIX_CLOTH + _clothTextureID + SUFFIX_SUB_CLOTH) as Texture2D;
	}
}
