// Stand-in for FXMaker's NcSpriteAnimation and NcCurveAnimation (effect components): they keep whether they play.
using UnityEngine;

public class NcSpriteAnimation : MonoBehaviour
{
	internal bool m_paused;

	public void ResumeAnimation() { m_paused = false; }
	public void PauseAnimation() { m_paused = true; }
	public void ResetAnimation() { }  // back to the first frame (nothing is drawn)
}

public class NcCurveAnimation : MonoBehaviour
{
	internal bool m_paused;

	public void ResumeAnimation() { m_paused = false; }
	public void PauseAnimation() { m_paused = true; }
	public void ResetAnimation() { }  // back to the start of the curves (nothing is animated)
}
