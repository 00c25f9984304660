/*
 * Keeps a Unity GUIText in step with this object's transform. On each enable, initialize creates
 * the GUIText from a prefab if none is assigned, parents it to "TextGroup" or to this object, and
 * copies the inspector fields onto it. Position setters write this transform and then call
 * updateGUITextPos. That method maps the position onto the GUIText in a way chosen by scene name:
 * a converted position in "WorldMapScene", a pixel offset in "LoginScene" and "GameScene", and
 * nothing elsewhere.
 */
using UnityEngine;

/// <summary>
/// GUITextを簡単に扱うためのクラス
/// </summary>
public class GUITextDelegator : BaseUIObject {
    /// <summary>
    /// Multiplied by font size to get a downward shift; size 16 gives 4.
    /// </summary>
    private const float                  REVISION_SCALE_BY_FONT_SIZE    = 0.25f;           /// フォントサイズごとの補正（下にずらす）
    public GUIText                       TextObj;                                            ///< GUITextプレハブ
    /// <summary>
    /// When true, a created GUIText is parented under the "TextGroup" object; when false, under
    /// this object.
    /// </summary>
    public bool                          PositioningTextGroup                               = true;
    public TextAnchor                    Anchor                                             = TextAnchor.MiddleCenter;
    public TextAlignment                 Alignment                                          = TextAlignment.Center;
    public int                           FontSize                                           = 16;
    public float                         LineSpacing                                        = 1.0f;
    public Color                         Color                                              = Color.white;
    private Transform                    m_transform;                                         ///< トランスフォームコンポーネント
    private Vector3                      m_scale;
	
	// Use this for initialization
	public override void Awake () {
        base.Awake();
	}

    /// <summary>
    /// Runs on every enable, but a GUIText is created only while TextObj is null, so re-enabling
    /// reuses the existing one.
    /// </summary>
    void OnEnable()
    {
        /// 初期化処理
        initialize();
    }

	// Use this for initialization
	void Start()
    {
        /// GUITextの位置の更新
        updateGUITextPos();
	}
	
    // 更新
    void Update()
    {
    }

    #region > Override Method

    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);
    }

    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);

        // Acts only on a real change, re-placing the GUIText each time it is toggled.
        if (TextObj.gameObject.activeInHierarchy != _value) {
            TextObj.gameObject.SetActive(_value);
            /// GUITextの位置の更新
            updateGUITextPos();
        }
    }
    #endregion


    #region > Public Method

    /// <summary>
    /// テキスト設定
    /// </summary>
    /// <param name="_text">表示するテキスト</param>
    public void SetText(string _text)
    {
        TextObj.text = string.Empty;
        TextObj.text = _text;
    }

    /// <summary>
    /// テキスト取得
    /// </summary>
    /// <returns></returns>
    public string GetText()
    {
        return TextObj.text;
    }

    /// <summary>
    /// フォントサイズ設定
    /// </summary>
    /// <param name="_size">文字サイズ</param>
    public void SetSize(int _size)
    {
        TextObj.fontSize = _size;
    }

    /// <summary>
    /// フォントサイズ取得
    /// </summary>
    /// <returns></returns>
    public int GetSize()
    {
        return TextObj.fontSize;
    }

    /// <summary>
    /// テキスト色設定
    /// </summary>
    /// <param name="_color">文字色</param>
    public void SetColor(Color _color)
    {
        TextObj.color = _color;
    }

    /// <summary>
    /// テキスト色取得
    /// </summary>
    /// <returns></returns>
    public Color GetColor()
    {
        return TextObj.color;
    }

    /// <summary>
    /// ワールド座標設定
    /// </summary>
    /// <param name="_worldPos">描画座標</param>
    public void SetWorldPosition(Vector3 _worldPos)
    {
        // Position setters go through this transform and then refresh the GUIText; writing the
        // transform directly skips that refresh.
        m_transform.position = _worldPos;
        /// GUITextの位置の更新
        updateGUITextPos();
    }

    /// <summary>
    /// ワールド座標取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetWorldPosition()
    {
        return m_transform.position;
    }

    /// <summary>
    /// ローカル座標設定
    /// </summary>
    /// <param name="_localPos">描画座標</param>
    public void SetLocalPosition(Vector3 _localPos)
    {
        m_transform.localPosition = _localPos;
        /// GUITextの位置の更新
        updateGUITextPos();
    }

    /// <summary>
    /// ローカル座標取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetLocalPosition()
    {
        return m_transform.localPosition;
    }

    #endregion

    #region > Initialize

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void initialize()
    {
        /// 宣言
        m_transform = gameObject.transform;

        /// GUIText準備
        if (TextObj == null) {
            GameObject obj = Instantiate(Resources.Load("Prefabs/Prefab_GUIText")) as GameObject;
            TextObj = obj.GetComponent<GUIText>();
            // GUIText places itself from transform.position in viewport coordinates, so (0.5, 0.5)
            // starts it at the screen centre.
            TextObj.transform.position = new Vector3(0.5f, 0.5f, 0f);

            Transform target = gameObject.transform;
            if (PositioningTextGroup) {
                // If no active object named "TextGroup" exists, Find returns null and reading
                // .transform throws.
                target = GameObject.Find("TextGroup").transform;
            }
            TextObj.transform.parent = target;

            TextObj.anchor = Anchor;
            TextObj.alignment = Alignment;
            TextObj.fontSize = FontSize;
            // A spacing of 0 is replaced by 1 and written back to the public field.
            if (LineSpacing == 0f) {
                LineSpacing = 1f;
            }
            TextObj.lineSpacing = LineSpacing;
            TextObj.color = Color;
        }
    }


    #endregion


    #region > Display Update

    /// <summary>
    /// GUITextの位置の更新
    /// </summary>
    private void updateGUITextPos()
    {
        // The scene name picks the placement method; any other scene leaves the GUIText where it
        // was.
        if (Application.loadedLevelName == "WorldMapScene") {
            /// ワールドマップ上なら
            float revisionYVal = TextObj.fontSize * REVISION_SCALE_BY_FONT_SIZE / Screen.height;
            Vector3 tmpPos = GUITextRevisionUtility.RevisionWorldPosForGUIText(m_transform.position);
            tmpPos.y -= revisionYVal;
            TextObj.transform.position = tmpPos;
        } else if (Application.loadedLevelName == "LoginScene") {
            /// ログイン画面なら
            float revisionYVal = m_transform.position.y - (TextObj.fontSize * REVISION_SCALE_BY_FONT_SIZE);
            /// ピクセル指定版
            TextObj.pixelOffset = new Vector2(m_transform.position.x, revisionYVal);
        } else if (Application.loadedLevelName == "GameScene") {
            /// ゲーム画面上なら
            float revisionYVal = m_transform.position.y - (TextObj.fontSize * REVISION_SCALE_BY_FONT_SIZE) - 500;
            /// ピクセル指定版
            TextObj.pixelOffset = new Vector2(m_transform.position.x, revisionYVal);
        }
    }

    #endregion
}
