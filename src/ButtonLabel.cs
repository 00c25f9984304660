using UnityEngine;

/// <summary>
/// Adds nothing to BaseLabel; it gives a separate type for labels on buttons.
/// </summary>
public class ButtonLabel : BaseLabel
{   
    #region MonoBehaviour Functions
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {        
        base.Awake();
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {
	
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
	
    }

    #endregion
}
