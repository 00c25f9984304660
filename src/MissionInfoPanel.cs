/*
 * Holds a sprite text that callers set to show mission information.
 */
using SelveLin;
using UnityEngine;

public class MissionInfoPanel : BasePanel
{
    public SpriteText Text_MissionInfo;

    public void SetMisstionInfo(string _missionInfo)
    {
        Text_MissionInfo.Text = _missionInfo;
    }
}
