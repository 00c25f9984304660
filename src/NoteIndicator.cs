/*
 * Drives a row of Note objects and a timer bar for one note sequence. ResetNoteList loads the
 * types, disables and parks every note at x 176, and stores the note count and total time. Show
 * then tweens five slots into place at GAP spacing, and when five move tweens have finished,
 * onCompleteTween starts the center pulse and dispatches "complete". SetCheckNoteByIndex marks a
 * result, slides visible notes left and advances the center. Close slides notes out, and Hide
 * stops the tweens and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoteIndicator : DispatcherObject
{
	const int LEFT_COUNT = 4;
	const float WIDTH = 400.0f;
	const float GAP = 44;
	const float TWEEN_TIME = 1.5f;

	public ProgressBar ProgressBar_Timer;
	public Note[] NoteList;

	private bool m_isShow;
	private int m_centerIndex;
	private int m_noteCount;
	private int m_completeCount;
	private float m_totalTimePerSec;

	// Functions
	public override void Awake()
	{
        base.Awake();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// While shown, note tweens run only in the Game state when not paused; otherwise every
		// note's tween is paused, and the check repeats each frame.
		if( m_isShow == true )
		{
			if( GameManager.Instance.GetGameState() != SelveLin.GameState.Game ||
				GameManager.Instance.IsPause() == true )
			{
				foreach( Note iterNote in NoteList )
				{
					iTween.Pause(iterNote.gameObject);
				}
			}
			else
			{
				foreach( Note iterNote in NoteList )
				{
					iTween.Resume(iterNote.gameObject);
				}
			}
		}
	}

	public void Initialize()
	{
		m_centerIndex = 0;
		m_noteCount = 0;
		m_completeCount = 0;
		m_totalTimePerSec = 0.0f;
		m_isShow = false;

		gameObject.SetActive(false);
	}

	public void Show () 
	{
		gameObject.SetActive(true);

		m_isShow = true;
		m_completeCount = 0;
		m_centerIndex = 0;

		// Note.ACTIVE_SCALE is 1.0, so this loop covers slots 0 to 4 whatever m_noteCount is.
		// NoteList needs at least five entries, and unused slots stay at zero scale but still
		// tween.
		for( int i = 0; i < Note.ACTIVE_SCALE + LEFT_COUNT; ++i )
		{
			NoteList[i].SetVisibleCheck(false);
			NoteList[i].SetVisibleX(false);
			NoteList[i].SetEnable(i < m_noteCount);
			if( i < m_noteCount )
			{
				NoteList[i].SetScale(Note.WAITING_SCALE);
			}
			
			Hashtable param = new Hashtable();
			// Slot i lands at i*44, which puts slots 0 to 4 at 0, 44, 88, 132 and 176.
			param.Add("x", i * NoteIndicator.GAP);
			param.Add("islocal", true);
			// The move time reuses WAITING_SCALE, which is 0.75 seconds.
			param.Add("time", Note.WAITING_SCALE);
			param.Add("easetype", iTween.EaseType.easeOutQuart);
			param.Add("oncompletetarget", gameObject);
			param.Add("oncomplete", "onCompleteTween");
			
			iTween.MoveTo(NoteList[i].gameObject, param);
		}
	}

	public void Close ( bool _isSuccess = false) 
	{
		m_completeCount = 0;

		// Every note slides to -176, the mirror of the parked x in ResetNoteList. Resetting
		// m_completeCount lets onCompleteTween count these slides, so with five or more notes
		// "complete" fires again after the fifth one.
		float widthValue = -176.0f;

		for( int i = 0; i < m_noteCount; ++i )
		{
			iTween.Stop(NoteList[i].gameObject);

			Hashtable param = new Hashtable();
			param.Add("x", widthValue);
			param.Add("islocal", true);
			param.Add("time", Note.WAITING_SCALE);
			param.Add("easetype", iTween.EaseType.easeOutQuart);
			param.Add("oncompletetarget", gameObject);
			param.Add("oncomplete", "onCompleteTween");

			iTween.MoveTo(NoteList[i].gameObject, param);

			if( _isSuccess == false )
			{
				NoteList[i].SetVisibleCheck(false);
				NoteList[i].SetVisibleX(true);
			}
		}
	}

	public void Hide()
	{
		m_isShow = false;

		// Every note, disabled ones included, goes back to scale 1.0 before the object is
		// deactivated.
		for( int i = 0; i < NoteList.Length; ++i )
		{
			iTween.Stop(NoteList[i].gameObject);
			NoteList[i].SetScale(Note.ACTIVE_SCALE);
		}

		gameObject.SetActive(false);
	}

	public void SetTime( float _remainTimePerSec )
	{
		// Remaining time is turned into a percent of the total set by ResetNoteList, so 3 of 12
		// seconds gives 25. After Initialize the total is zero, and the float division gives a
		// non-finite value.
		float remainPercentPerSec = (_remainTimePerSec / m_totalTimePerSec) * 100.0f;

		ProgressBar_Timer.SetPercent(remainPercentPerSec);
	}

	public void ResetNoteList( List<SelveLin.NoteType> _noteList, float _totalTimePerSec )
	{
		float startPos = 176.0f;

		for( int i = 0; i < NoteList.Length; ++i )
		{
			NoteList[i].SetVisibleCheck(false);
			NoteList[i].SetVisibleX(false);

			// Slots past the list keep their previous type, but every slot is disabled and parked
			// at x 176.
			if( _noteList.Count > i )
			{
				NoteList[i].SetNoteType(_noteList[i]);
			}
			NoteList[i].SetEnable(false);

			Vector3 pos = NoteList[i].transform.localPosition;

			pos.x = startPos;
			NoteList[i].transform.localPosition = pos;
		}

		m_totalTimePerSec = _totalTimePerSec;
		// Show, Close and SetCheckNoteByIndex use this count to decide which notes are real.
		m_noteCount = _noteList.Count;

		ProgressBar_Timer.SetPercent(100.0f);
	}

	public void SetCheckNoteByIndex(int _index, bool _isCheck)
	{
		// Stops the shrink pulse on the current center note before the result is shown.
		iTween.Stop(NoteList[m_centerIndex].gameObject);

		if( _index < NoteList.Length )
		{
			if( _isCheck == true )
			{
				NoteList[_index].SetVisibleCheck(true);
			}
			else
			{
				NoteList[_index].SetVisibleX(true);
			}
			NoteList[_index].SetScale(Note.WAITING_SCALE);

			// The row shifts only when a later note exists; marking the last note leaves the
			// positions and the center unchanged.
			if( _index < m_noteCount - 1 )
			{
				for( int i = 0; i < m_noteCount; ++i )
				{
					// Visible notes slide left by GAP, while a hidden note at center+5 is made
					// visible at waiting scale without moving. For example, after Show with index
					// 0, notes 0 to 4 move to -44 through 132 and note 5 appears at its parked
					// 176.
					if( NoteList[i].GetScale() != 0.0f )
					{
						Vector3 pos = NoteList[i].transform.localPosition;

						pos.x -= NoteIndicator.GAP;
						NoteList[i].transform.localPosition = pos;
					}
					else if( i == m_centerIndex + 5 )
					{
						NoteList[i].SetScale(Note.WAITING_SCALE);
					}
				}

				// Hides notes more than LEFT_COUNT behind; with _index 6, notes 0 and 1 get zero
				// scale.
				if( _index >= LEFT_COUNT )
				{
					for( int q = 0; q < (_index - LEFT_COUNT); ++ q)	
					{
						NoteList[q].SetEnable(false);
					}
				}

				if( (_index + LEFT_COUNT) < m_noteCount )
				{
					NoteList[_index + LEFT_COUNT].SetEnable(true);
					NoteList[_index + LEFT_COUNT].SetScale(Note.WAITING_SCALE);
				}

				if( _index < m_noteCount - 1 )
				{
					m_centerIndex = _index + 1;
					activeCenterNote();
				}
			}
		}
	}

	void activeCenterNote()
	{
		// Tweens a value from 0 to 1 over 2 seconds on the center note's object, with the
		// callbacks sent to this indicator.
		Hashtable param = new Hashtable();
		param.Add("from", 0);
		param.Add("to", 1);
		param.Add("time", 2.0f);
		param.Add("onupdatetarget", gameObject);
		param.Add("onupdate", "onUpdateActiveToDeactive");
		param.Add("oncompletetarget", gameObject);
		param.Add("oncomplete", "onCompleteActiveToDeactive");
		
		iTween.ValueTo(NoteList[m_centerIndex].gameObject, param);
	}
	// Events
	void onUpdateActiveToDeactive(float _value)
	{
		// Shrinks the note from 1.0 toward WAITING_SCALE; at _value 0.5 the scale is 1 - 0.25*0.5
		// = 0.875.
		float scaleValue = 1 - (Note.ACTIVE_SCALE - Note.WAITING_SCALE) * _value;

		NoteList[m_centerIndex].SetScale(scaleValue);
	}

	void onCompleteActiveToDeactive()
	{
		// These callbacks read m_centerIndex when they run, so a center change during the tween
		// retargets them.
		NoteList[m_centerIndex].SetScale(Note.WAITING_SCALE);
	}

	void onCompleteTween()
	{
		++m_completeCount;

		// This fires only on exactly the fifth completion since the last reset; Show always starts
		// five moves, while Close starts one per note.
		if( m_completeCount == LEFT_COUNT + Note.ACTIVE_SCALE )
		{
			activeCenterNote();

			DispatchEvent(new BaseEvent("complete"));
		}
	}
}
