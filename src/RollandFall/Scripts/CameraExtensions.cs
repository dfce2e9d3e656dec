/*
 * Frames a set of points for an orthographic camera: it builds the box around the points plus
 * padding, uses the box centre as the camera position, and picks a size that fits the box at the
 * camera's aspect.
 */
using UnityEngine;

public static class CameraExtensions {
	public static Rect CalculateTargetsBoundingBox(float left, float right, float top, float bottom, params Vector2[] targets){
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach(Vector2 target in targets){
			minX = Mathf.Min(minX, target.x);
			minY = Mathf.Min(minY, target.y);
			maxX = Mathf.Max(maxX, target.x);
			maxY = Mathf.Max(maxY, target.y);
		}
		return Rect.MinMaxRect(minX - left, minY - bottom, maxX + right, maxY + top);
	}

	public static Vector3 CalculateCameraPosition(Rect bounds, float z){
		return new Vector3(bounds.center.x, bounds.center.y, z);
	}

	public static float CalculateOrthographicSize(Rect bounds, Camera camera, float minSize, float margin){
		// For example, a 32×4 box at 16:9 with a margin of 5 gives max(2, 16/1.78 = 9) × 1.05 =
		// 9.45.
		float size = Mathf.Max(bounds.height / 2f, bounds.width / 2f / camera.aspect) * (1f + margin / 100f);
		return Mathf.Max(size, minSize);
	}
}
