// Desc		: 수학 관련 유틸리티들 모음
using UnityEngine;

// 수학 관련 유틸리티 모음
public class MathUtility
{
	public MathUtility() {
		throw new UnityException("Static Class");
	}
	
	// Radian to Degree
	public static float Rad2Deg(float _radian)
	{
		float result = 0.0f;
		
		// For example, Mathf.PI radians gives 180.
		result = (180.0f / Mathf.PI) * _radian;
		
		return result;
	}
	
	// Degree to Radian
	public static float Deg2Rad(float _degree)
	{
		float result = 0.0f;
		
		result = (Mathf.PI / 180.0f) * _degree;
		
		return result;
	}
	
	// 두 점 사이의 거리 구하기
	public static float Distance(Vector2 _originPos, Vector2 _targetPos)
	{
		float result = 0;

		// For example, (0,0) to (3,4) gives 5.
		result = Mathf.Sqrt(Mathf.Pow(_targetPos.x - _originPos.x, 2) + Mathf.Pow(_targetPos.y - _originPos.y, 2));
		
		return result;
	}
}
