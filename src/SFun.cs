using UnityEngine;

/// <summary>
/// Helpers for finding objects in the hierarchy and measuring UI objects.
/// </summary>
public static class SFun {

	/// <summary>
	/// The descendant of that name at any depth, inactive ones included; null when there is none.
	/// </summary>
	public static GameObject getChildGameObject (GameObject parent, string name) {
		for (int i = 0; i < parent.transform.childCount; i++) {
			GameObject child = parent.transform.GetChild (i).gameObject;
			if (child.name == name) {
				return child;
			}
			GameObject found = getChildGameObject (child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The ancestor that many levels up: 1 is the parent.
	/// </summary>
	public static GameObject getParentGameObject (GameObject child, int levels) {
		Transform t = child.transform;
		for (int i = 0; i < levels; i++) {
			t = t.parent;
		}
		return t.gameObject;
	}

	public static Vector2 getSizeGameObject (GameObject go) {
		Rect rect = go.GetComponent<RectTransform> ().rect;
		return new Vector2 (rect.width, rect.height);
	}

	/// <summary>
	/// The child's width and height in its parent's units, its own scale applied.
	/// </summary>
	public static Vector2 getSizeGameObjectChild (GameObject parent, GameObject child) {
		Vector2 size = getSizeGameObject (child);
		return new Vector2 (size.x * child.transform.localScale.x, size.y * child.transform.localScale.y);
	}
}
