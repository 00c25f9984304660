// Desc		: GUIText 화면 밖으로 나가는 문제를 보정하는 유틸리티 함수들

using UnityEngine;

public class GUITextRevisionUtility
{
	public GUITextRevisionUtility () {
		throw new UnityException("Static class");
	}

	// GUIText 사용 시 2D 게임 좌표를 3D 월드 좌표로 변환해주는 기존 유티리리 사용하면 좌표가 화면 밖으로 벗어나게 되는 문제가 생겨 
	// 이를 보정하는 함수
	public static Vector3 RevisionWorldPosForGUIText(Vector3 _worldPos)
	{
		Vector3 result = new Vector3();
		
		Vector2 resolution = new Vector2(Screen.width, Screen.height);
		// Moves the origin from screen centre to bottom-left, then divides by resolution to get
		// 0..1 viewport coordinates. For example, x = 0 on a 1280-wide screen gives 0.5.
		Vector2 revision = new Vector2(_worldPos.x + resolution.x * 0.5f, _worldPos.y + resolution.y * 0.5f);
		result.x = revision.x / resolution.x;
		result.y = revision.y / resolution.y;
		result.z = 0.0f;
		
		return result;
	}
	
}
