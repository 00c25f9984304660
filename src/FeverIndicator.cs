/*
 * Wraps an assigned ProgressBar: it shows or hides the bar by toggling the bar's GameObject and
 * passes value reads and writes straight through. Initialize starts it hidden. IsShow reports
 * activeInHierarchy, so it reads false whenever an ancestor is inactive.
 */
using UnityEngine;

public class FeverIndicator : DispatcherObject {
    public ProgressBar ProgressBar_Fever;

	// Use this for initialization
	public override void Awake () {
        base.Awake();
	}

    void Start()
    {
    }
	
    #region > Public Method

    public void Initialize()
    {
        ProgressBar_Fever.gameObject.SetActive(false);
    }

    // バー表示
    public void ShowProgressBar()
    {
        // Uses activeInHierarchy, so under an inactive parent this still sets the bar's own active
        // flag, and the bar stays hidden until the parent is active.
        if (!ProgressBar_Fever.gameObject.activeInHierarchy) {
            ProgressBar_Fever.gameObject.SetActive(true);
        }
    }

    // バー非表示
    public void HideProgressBar()
    {
        if (ProgressBar_Fever.gameObject.activeInHierarchy) {
            ProgressBar_Fever.gameObject.SetActive(false);
        }
    }



    public void SetPercent(float _percent)
    {
        ProgressBar_Fever.SetValue(_percent);
    }

    public float GetPercent()
    {
        return ProgressBar_Fever.GetValue();
    }

    public bool IsShow()
    {
        return ProgressBar_Fever.gameObject.activeInHierarchy;
    }
    #endregion
}
