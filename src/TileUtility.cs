/*
 * Translates between the integer tile codes in GameVariables and the TileType enum, and tests a
 * Tile's kind by reading GetTileType(). The class is used only through its static methods, because
 * the constructor throws.
 */
using UnityEngine;

using SelveLin;

public class TileUtility
{
    public TileUtility()
    {
        throw new UnityException("Static Class");
    }

    /// <summary>
    /// Codes 0, 1, 4, 5 and 6 map to Hole, Normal, RandomBox, Trap and Recharge. Any other int,
    /// including 2, 3, 7 and negative values, goes to default and becomes Normal.
    /// </summary>
    public static TileType ConvertIntToTileType(int _value)
    {
        TileType result = TileType.Hole;
        switch(_value)
        {
        case GameVariables.TILE_VALUE_HOLE:
            result = TileType.Hole;
            break;

        case GameVariables.TILE_VALUE_NORMAL:
            result = TileType.Normal;
            break;

        case GameVariables.TILE_VALUE_RANDOM_ITEM:
            result = TileType.RandomBox;
            break;

        case GameVariables.TILE_VALUE_NORMAL_TRAP:
            result = TileType.Trap;
            break;

        case GameVariables.TILE_VALUE_RECHARGE_HP:
            result = TileType.Recharge;
            break;

        default:
            result = TileType.Normal;
            break;
        }

        return result;
    }

    /// <summary>
    /// The five colour types all collapse to code 2, so converting that code back yields Normal
    /// rather than the original type. A type with no case here, such as Recharge or Fever, keeps
    /// the starting value 0.
    /// </summary>
    public static int ConvertTileTypeToInt(TileType _type)
    {
        int result = GameVariables.TILE_VALUE_HOLE;
        switch(_type)
        {
        case TileType.Hole:
            result = GameVariables.TILE_VALUE_HOLE;
            break;

        case TileType.Normal:
            result = GameVariables.TILE_VALUE_NORMAL;
            break;

        case TileType.Red:
        case TileType.GoldStar:
        case TileType.SilverStar:
        case TileType.RainbowStar:
        case TileType.Purple:
            result = GameVariables.TILE_VALUE_COLOR_TILE;
            break;

        case TileType.Trap:
            result = GameVariables.TILE_VALUE_NORMAL_TRAP;
            break;

        case TileType.RandomBox:
            result = GameVariables.TILE_VALUE_RANDOM_ITEM;
            break;
        }

        return result;
    }

    public static bool IsHole(Tile _tile)
    {
        bool result = false;

        if(TileType.Hole == _tile.GetTileType())
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Matches exactly the five types that ConvertTileTypeToInt groups under TILE_VALUE_COLOR_TILE.
    /// </summary>
    public static bool IsColorTile(Tile _tile)
    {
        bool result = false;

        TileType type = _tile.GetTileType();
        if(TileType.RainbowStar == type ||
           TileType.SilverStar == type ||
           TileType.Purple      == type ||
           TileType.Red         == type ||
           TileType.GoldStar    == type
          )
        {
            result = true;
        }

        return result;
    }

    public static bool IsFeverTile(Tile _tile)
    {
        bool result = false;

        TileType type = _tile.GetTileType();
        if(TileType.Fever == type)
        {
            result = true;
        }

        return result;
    }
}
