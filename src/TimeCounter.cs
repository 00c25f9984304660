/*
 * Keeps the in-game score, wave counter and star indicator in step with the game mode read from
 * GameDataManager. Initialize resets fonts and visibility per mode. SetScore animates the score
 * text from its previous value to the new one through an iTween value tween whose callbacks
 * rewrite the text each frame. SetStar passes earned stars to the indicator with its reveal
 * effect. m_prevScore and m_nextRankerScore persist between calls.
 */
using System.Collections;
using UnityEngine;

public class TimeCounter : BaseUIButton
{
    private const float SECOND_PER_MINUTE = 60.0f;

    #region public Variable
    public SimpleSprite Image_Wave;
    public SpriteText Text_WaveCount;
    public SpriteText Text_Score;

    public StageStarIndicator Indicator_Star;

    public Texture2D Image_RedFont;
    public Texture2D Image_GreenFont;
    #endregion

    #region private Variable
    bool m_isGreen;
    bool m_isAlarm;

    int m_prevScore;
    int m_nextRankerScore;
    #endregion

    public override void Awake()
    {
        base.Awake();

        // -1 marks that nothing has been shown yet; the first SetScore call with 0 or more then
        // tweens from -1 to its value.
        m_prevScore = -1;
        m_nextRankerScore = -1;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        Text_Score.renderer.material.SetTexture(0, Image_GreenFont);
        m_isGreen = true;

        Text_Score.gameObject.SetActive(false);
        Text_WaveCount.gameObject.SetActive(false);
        Image_Wave.gameObject.SetActive(false);

        int maxStarCount = GameDataManager.Instance.StageIDList.Length;

        if (GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite)
        {
            // Infinite mode shows score and wave instead of stars; 0 slots makes the indicator
            // fall back to a single slot, which stays hidden because only Stage mode shows it.
            maxStarCount = 0;

            Text_Score.gameObject.SetActive(true);
            Text_WaveCount.gameObject.SetActive(true);
            Image_Wave.gameObject.SetActive(true);
        }

        Indicator_Star.SetStarCount(0, maxStarCount);
        Indicator_Star.SetVisible(GameDataManager.Instance.Mode == SelveLin.GameMode.Stage);

        appliedScoreText(m_prevScore);
        appliedRemainScoreText(m_nextRankerScore);

        SetScore(m_prevScore, m_nextRankerScore);
    }

    /// <summary>
    /// 経過時間更新
    /// </summary>
    public void UpdateWaveCount()
    {
        if (GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite)
        {
            // The wave index is shown 1-based, so wave 0 displays "1".
            Text_WaveCount.Text = (GameManager.Instance.GetCurrentWave() + 1).ToString();
        }
    }

    public void SetScore(int _score, int _nextRankerScore)
    {
        int score = 0;
        if (_score > 0)
        {
            score = _score;
        }

        int currHighScore = 0;

        if (GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite)
        {
            currHighScore = UserDataManager.Instance.GetInfinityRecordByHighScore().Score;
        }

        // ハイスコア更新したら 文字 赤色
        if (currHighScore > 0 && currHighScore < score && m_isGreen)
        {
            // Only a positive stored high score can be beaten; m_isGreen limits the red font and
            // punch to once, until Initialize sets the green font again.
            Text_Score.renderer.material.SetTexture(0, Image_RedFont);
            m_isGreen = false;

            iTween.PunchScale(Text_Score.gameObject, new Vector3(1.35f, 1.35f, 1.0f), 1.2f);
        }

        // 順位 更新
        if (m_nextRankerScore < _nextRankerScore)
        {
            // The ranking score only moves upward; a lower value passed in is ignored.
            m_nextRankerScore = _nextRankerScore;
        }

        // 得点 変化
        if (m_prevScore < score)
        {   
            // The running tween is stopped and the text snapped to the previous target, so the new
            // count starts from there; m_prevScore takes the new target at once, so with 1000
            // shown, SetScore(1500, ...) counts from 1000 to 1500 over 0.5 s.
            iTween.Stop(gameObject);
            appliedScoreText(m_prevScore);

            Hashtable param = new Hashtable();
            param.Add("from", m_prevScore);
            param.Add("to", score);
            param.Add("time", 0.5f);
            param.Add("onupdate", "onUpdateChangeScore");
            param.Add("oncomplete", "onCompleteChangeScore");

            iTween.ValueTo(gameObject, param);

            m_prevScore = score;
        }
    }

    public void SetStar(int _starCount)
    {
        int maxStarCount = GameDataManager.Instance.EnemyIDList.Length;

        if (GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite)
        {
            maxStarCount = 0;
            _starCount = 0;
        }

        Indicator_Star.SetStarCount(_starCount, maxStarCount, true);
        Indicator_Star.SetVisible(true);
    }

    private void appliedScoreText(int _score)
    {
        // Scores of 0 or less read "0"; others get thousands separators, so 1234567 shows
        // "1,234,567".
        Text_Score.Text = _score <= 0 ? ("0") : string.Format("{0:0,0}", _score);
    }

    private void appliedRemainScoreText(int _remainScore)
    {
    }

    private void onUpdateChangeScore(float _value)
    {
        int score = Mathf.FloorToInt(_value);

        int remainScore = -1;
        // The remainder to the next ranking is computed only in Infinite mode, and only while the
        // next ranking score has not been passed.
        if (GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite && m_nextRankerScore >= score)
        {
            remainScore = m_nextRankerScore - score;
        }

        appliedScoreText(score);
        appliedRemainScoreText(remainScore);
    }

    private void onCompleteChangeScore()
    {
        int remainScore = -1;
        if (m_nextRankerScore > 0 && m_nextRankerScore >= m_prevScore)
        {
            remainScore = m_nextRankerScore - m_prevScore;
        }

        appliedScoreText(m_prevScore);
        appliedRemainScoreText(remainScore);
    }
}
