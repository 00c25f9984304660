/*
 * Fills the infinity-mode reward guide each time the panel finishes appearing, using two reward
 * tables fetched by type. Type 1 rows go to the rank list with gold and diamond amounts, and type
 * 2 rows go to the score list with a formatted amount and a check mark. Label texts are set once
 * in initialize. Every row widget starts hidden through disableUIs, and only rows that have data
 * are shown again. While filling the rank rows, the code finds the first row that the player's
 * Diamond-difficulty record qualifies for and moves the my-rank tag to that row's height.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using OmnibusLibrary;
using SelveLin;

/// <summary>
/// 무한모드 보상 가이드창.
/// </summary>
public class CompensationGuidePanel : BasePanel
{
    #region UIs

    /// <summary>
    /// One check per score row, indexed like GUIText_ScoreList; a check stays disabled and
    /// unselected unless its score threshold is reached.
    /// </summary>
    public BaseUIButton[] RadioButton_CheckList;

    public FriendTypeImage[] Image_DiamondIconList;
    public FriendTypeImage[] Image_GoldIconList;
    /// <summary>
    /// Moved only vertically, to the height of the matched rank row.
    /// </summary>
    public SimpleSprite Image_MyRankTag;

    public GUITextDelegator GUIText_Desc;
    public GUITextDelegator GUIText_AccumCompensation;

    /// <summary>
    /// Its length caps how many rank rewards are shown, and the icon and amount arrays above and
    /// below are indexed by the same row number, so each needs at least this many entries.
    /// </summary>
    public GUITextDelegator[] GUIText_RankList;
    public GUITextDelegator[] GUIText_RankDiamondList;
    public GUITextDelegator[] GUIText_RankGoldList;
    /// <summary>
    /// Its length caps how many score rows are shown; GUIText_ScoreGoldList and
    /// RadioButton_CheckList are indexed by the same row number.
    /// </summary>
    public GUITextDelegator[] GUIText_ScoreList;
    public GUITextDelegator[] GUIText_ScoreGoldList;

    #endregion



    /// <summary>
    /// 초기화 함수.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();

        // The texts are set only once here; bringInEnded and disableUIs just toggle their
        // visibility.
        GUIText_Desc.SetText("* " + StringManager.Instance.GetData(55));
        GUIText_AccumCompensation.SetText(StringManager.Instance.GetData(33));

        // Starts hidden so nothing shows before bringInEnded fills the rows.
        disableUIs();
    }

    /// <summary>
    /// 등장이 끝났을 때.
    /// </summary>
    protected override void bringInEnded()
    {
        base.bringInEnded();

        GUIText_Desc.SetVisible(true);
        GUIText_AccumCompensation.SetVisible(true);

        List<InfinityRewardInfo> rankRewardList = DBManager.Instance.GetInfinityRewardInfoListByType(1);
        List<InfinityRewardInfo> scoreRewardList = DBManager.Instance.GetInfinityRewardInfoListByType(2);

        // Stays -1 until a rank row matches; a value of -1 at the end hides the rank tag.
        int myRank = -1;

        for (int i = 0; i < rankRewardList.Count; i++)
        {
            // Rewards beyond the available rows are skipped, not wrapped.
            if (i < GUIText_RankList.Length)
            {
                InfinityRewardInfo _info = rankRewardList[i];

                foreach (RewardInfo _rewardInfo in _info.RewardList)
                {
                    // Each rank row may carry a 10001 entry shown with the gold icon and a 10002
                    // entry shown with the diamond icon.
                    if (_rewardInfo.RewardID == 10001)
                    {
                        Image_GoldIconList[i].SetItemID((int)EveryPlayFriendTypeIconSpriteIndex.Gold);
                        Image_GoldIconList[i].SetSize(22, 22);
                        Image_GoldIconList[i].gameObject.SetActive(true);

                        // Amounts are grouped with the current culture's separator, so 12500
                        // becomes "12,500" where that separator is a comma; zero or a negative
                        // count shows "0".
                        string getGoldCount = (_rewardInfo.Count <= 0) ? "0" : string.Format("{0:0,0}", _rewardInfo.Count);
                        GUIText_RankGoldList[i].SetText(getGoldCount);
                        GUIText_RankGoldList[i].SetVisible(true);

                    }
                    else if (_rewardInfo.RewardID == 10002)
                    {
                        // The diamond icon and amount appear only for a positive count; otherwise
                        // both are hidden for this row.
                        bool isActive = false;

                        if (_rewardInfo.Count > 0)
                        {
                            isActive = true;

                            Image_DiamondIconList[i].SetItemID((int)EveryPlayFriendTypeIconSpriteIndex.Diamond);
                            Image_DiamondIconList[i].SetSize(22, 22);

                            string getDiamondCount = (_rewardInfo.Count <= 0) ? "0" : string.Format("{0:0,0}", _rewardInfo.Count);
                            GUIText_RankDiamondList[i].SetText(getDiamondCount);
                        }

                        Image_DiamondIconList[i].gameObject.SetActive(isActive);
                        GUIText_RankDiamondList[i].SetVisible(isActive);
                    }
                }


                GUIText_RankList[i].SetText(_info.Description);
                GUIText_RankList[i].SetVisible(true);


                // The record is read from the Diamond difficulty on every row, but only the first
                // qualifying row is kept because of the myRank check below.
                UserInfinityRecordInfo userInfinityRankInfo = UserDataManager.Instance.GetInfinityRecordByDifficulty(GameDifficulty.Diamond);

                if (userInfinityRankInfo.Score > 0 && myRank < 0)
                {
                    float currRank = 0;
                    string rank = _info.Rank;

                    // A rank without 'p' is an absolute position, so "3" parses to 3. A rank with
                    // 'p' is a percentage: the text before the first 'p' is divided by 100, so
                    // "10p" gives 0.1. The lowercase p is searched first.
                    if (rank.IndexOf('p') < 0 && rank.IndexOf('P') < 0)
                    {
                        currRank = int.Parse(rank);
                    }
                    else
                    {
                        int i2 = rank.IndexOf('p');
                        if (i2 < 0)
                        {
                            i2 = rank.IndexOf('P');
                        }
                        currRank = float.Parse(rank.Remove(i2), CultureInfo.InvariantCulture) / 100f;
                    }

                    // Percent is scaled the same way, so a Percent of 7 becomes 0.07 and qualifies
                    // for a "10p" row because 0.07 <= 0.1. An absolute row of 3 qualifies a
                    // Ranking of 1, 2 or 3.
                    float myPercent = userInfinityRankInfo.Percent * 0.01f;

                    if ((currRank >= 1.0f && userInfinityRankInfo.Ranking <= currRank) ||
                        (currRank < 1.0f && myPercent <= currRank))
                    {
                        myRank = i;
                    }
                }
            }
        }

        for (int i = 0; i < scoreRewardList.Count; i++)
        {
            if (i < GUIText_ScoreList.Length)
            {
                InfinityRewardInfo _score = scoreRewardList[i];

                // Only the first reward of each score row is shown, so RewardList must hold at
                // least one entry.
                RewardInfo _rewardScore = _score.RewardList[ 0 ];

                // Reward IDs other than 10001, 10002 and 10004 leave the amount text empty.
                string sReward = string.Empty;
                if (_rewardScore.RewardID == 10001)
                {
                    sReward = ((_rewardScore.Count <= 0) ? "0" : string.Format("{0:0,0}", _rewardScore.Count)) + " G";
                }
                else if (_rewardScore.RewardID == 10002)
                {
                    sReward = ((_rewardScore.Count <= 0) ? "0" : string.Format("{0:0,0}", _rewardScore.Count)) + " D";
                }
                else if (_rewardScore.RewardID == 10004)
                {
                    sReward = ((_rewardScore.Count <= 0) ? "0" : string.Format("{0:0,0}", _rewardScore.Count)) + " Friend Point";
                }

                GUIText_ScoreGoldList[ i ].SetText( sReward );
                GUIText_ScoreGoldList[ i ].SetVisible( true );

                // The row's Rank holds an integer score threshold. Once the accumulated infinity
                // score reaches it, the check is enabled and selected; for example, a threshold of
                // 5000 with an accumulated 5200 is checked.
                if (int.Parse(_score.Rank) <= UserDataManager.Instance.GetAccumulateScoreByInfinity())
                {
                    RadioButton_CheckList[i].SetEnable(true);
                    RadioButton_CheckList[i].SetSelected(true);
                }

                GUIText_ScoreList[i].SetText(_score.Description);
                GUIText_ScoreList[i].SetVisible(true);
            }
        }

        if (myRank < 0)
        {
            Image_MyRankTag.gameObject.SetActive(false);
        }
        else
        {
            // Only y changes: the tag keeps its own x and takes the height of the matched row's
            // gold icon.
            Vector3 pos = Image_MyRankTag.transform.localPosition;
            pos.y = Image_GoldIconList[myRank].transform.localPosition.y;
            Image_MyRankTag.transform.localPosition = pos;

            Image_MyRankTag.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 사라짐이 시작됐을 때.
    /// </summary>
    protected override void dismissStart()
    {
        // Resets before base.dismissStart so the next appearance starts from hidden, unchecked
        // rows.
        disableUIs();

        base.dismissStart();
    }



    /// <summary>
    /// UI 비활성화 처리 함수.
    /// </summary>
    private void disableUIs()
    {
        GUIText_Desc.SetVisible(false);
        GUIText_AccumCompensation.SetVisible(false);

        for (int ix = 0; ix < RadioButton_CheckList.Length; ix++)
        {
            // Deselects and disables together so that checks reached during an earlier showing do
            // not carry over.
            RadioButton_CheckList[ix].SetSelected(false);
            RadioButton_CheckList[ix].SetEnable(false);
        }

        foreach (FriendTypeImage Image_DiamondIcon in Image_DiamondIconList)
        {
            Image_DiamondIcon.gameObject.SetActive(false);
        }

        foreach (FriendTypeImage Image_GoldIcon in Image_GoldIconList)
        {
            Image_GoldIcon.gameObject.SetActive(false);
        }

        foreach (GUITextDelegator GUIText_Rank in GUIText_RankList)
        {
            GUIText_Rank.SetVisible(false);
        }

        foreach (GUITextDelegator GUIText_RankDiamond in GUIText_RankDiamondList)
        {
            GUIText_RankDiamond.SetVisible(false);
        }

        foreach (GUITextDelegator GUIText_RankGold in GUIText_RankGoldList)
        {
            GUIText_RankGold.SetVisible(false);
        }

        foreach (GUITextDelegator GUIText_Score in GUIText_ScoreList)
        {
            GUIText_Score.SetVisible(false);
        }

        foreach (GUITextDelegator GUIText_ScoreGold in GUIText_ScoreGoldList)
        {
            GUIText_ScoreGold.SetVisible(false);
        }


    }
}
