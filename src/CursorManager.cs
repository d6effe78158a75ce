using UnityEngine;

/// <summary>
/// Switches the mouse cursor between the crosshair used in play and the pointer used in menus.
/// </summary>
public class CursorManager : MonoBehaviour
{
	public Texture2D shootCursor;
	public Texture2D normalCursor;

	public void SetCursorShoot()
	{
		// The crosshair aims with its centre.
		Cursor.SetCursor(shootCursor, new Vector2(shootCursor.width / 2, shootCursor.height / 2), CursorMode.Auto);
	}

	public void SetCursorNormal()
	{
		Cursor.SetCursor(normalCursor, Vector2.zero, CursorMode.Auto);
	}
}
