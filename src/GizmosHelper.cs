/*
 * Wraps Unity's Gizmos drawing calls in static methods marked Conditional on UNITY_EDITOR, so the
 * compiler drops calls to them, including the evaluation of their arguments, wherever that symbol
 * is not defined. Each draw method passes its arguments unchanged to the Gizmos method of the same
 * name. The color property keeps its own copy of the last value set through it and also pushes
 * that value to Gizmos.color. The matrix property reads and writes Gizmos.matrix directly.
 */
using System.Diagnostics;
using UnityEngine;

public class GizmosHelper {
	public static Color color {
		// Returns the value last set through this property, not Gizmos.color, so a color set on
		// Gizmos directly is not seen here; before any set this is the default Color with all
		// components zero.
		get { return _color; }
		set { _color = value; Gizmos.color = _color; }
	} static Color _color;

	/// <summary>
	/// Has no backing field, so it always reports the current Gizmos.matrix, and it has no
	/// Conditional attribute, so it is compiled in every build.
	/// </summary>
	public static Matrix4x4 matrix {
		get { return Gizmos.matrix; }
		set { Gizmos.matrix = value; }
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawCube(Vector3 center, Vector3 size) {
		Gizmos.DrawCube(center, size);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) {
		Gizmos.DrawFrustum(center, fov, maxRange, minRange, aspect);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawGUITexture(Rect screenRect, Texture texture) {
		Gizmos.DrawGUITexture(screenRect, texture);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawGUITexture(Rect screenRect, Texture texture, Material mat) {
		Gizmos.DrawGUITexture(screenRect, texture, mat);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawGUITexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder) {
		Gizmos.DrawGUITexture(screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawGUITexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) {
		Gizmos.DrawGUITexture(screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder, mat);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawIcon(Vector3 center, string name) {
		Gizmos.DrawIcon(center, name);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawIcon(Vector3 center, string name, bool allowScaling) {
		Gizmos.DrawIcon(center, name, allowScaling);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawLine(Vector3 from, Vector3 to) {
		Gizmos.DrawLine(from, to);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawRay(Ray r) {
		Gizmos.DrawRay(r);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawRay(Vector3 from, Vector3 direction) {
		Gizmos.DrawRay(from, direction);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawSphere(Vector3 center, float radius) {
		Gizmos.DrawSphere(center, radius);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawWireCube(Vector3 center, Vector3 size) {
		Gizmos.DrawWireCube(center, size);
	}

	// ---------------------------------------------------------------
	[Conditional("UNITY_EDITOR")]
	public static void DrawWireSphere(Vector3 center, float radius) {
		Gizmos.DrawWireSphere(center, radius);
	}
}
