using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	public float updateInterval = 0.5f;
	
	private int nFrames; //@ framecount
	private float fAccum; //@ fps accumulation over the interval
	private float fTimeLeft; //@ left time for current interval
	private float fFPS; //@ FPS
		
	void Start()
	{
		nFrames = 0;
		fAccum = 0.0f;
		fTimeLeft = updateInterval;
	}
	
	void Update()
	{
		fTimeLeft -= Time.deltaTime;
		// Time.deltaTime is scaled by timeScale, so multiplying by timeScale gives a real-time
		// frame rate. The shown value is a mean of per-frame rates, not frames over elapsed time.
		fAccum += Time.timeScale/Time.deltaTime;
		++nFrames;
		// Each interval publishes the mean and restarts. For example, 30 frames summing to 1800
		// show 60.00.
		if( fTimeLeft <= 0.0f )
		{
			fFPS = fAccum/nFrames;
			fTimeLeft = updateInterval;
			nFrames = 0;
			fAccum = 0.0f;
		}
	}
	
	void OnGUI()
	{
		// Redrawn on every GUI pass as a 25-pixel strip at the bottom-left.
		GUI.Box(new Rect(0.0f, Screen.height - 25, 250.0f, 25.0f), "FPS : " + fFPS.ToString("f2") + " | Quality Setting : " + QualitySettings.GetQualityLevel());
	}
}
