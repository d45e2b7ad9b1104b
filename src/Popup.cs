/*
 * Draws a drop-down list with Unity's immediate-mode GUI; the caller keeps showList and listEntry
 * and passes them by ref on every GUI pass.
 */
using UnityEngine;

public class Popup
{
	private static int popupListHash = "PopupList".GetHashCode();
	public static bool List(Rect position, ref bool showList, ref int listEntry, string buttonContent, string[] listContent, GUIStyle listStyle)
	{
		// The strings become the skin's button and box styles.
		return List(position, ref showList, ref listEntry, buttonContent, listContent, "button", "box", listStyle);
	}
	public static bool List(Rect position, ref bool showList, ref int listEntry, string buttonContent, string[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
	{
		int controlID = GUIUtility.GetControlID(popupListHash, FocusType.Passive);
		bool done = false;
		switch (Event.current.GetTypeForControl(controlID))
		{
		case EventType.MouseDown:
			if (position.Contains(Event.current.mousePosition))
			{
				// Hot control routes the later mouse-up to this control.
				GUIUtility.hotControl = controlID;
				showList = true;
			}
			break;
		case EventType.MouseUp:
			// Any mouse-up while the list is open reports a choice and closes the list.
			if (showList)
			{
				done = true;
			}
			break;
		}
		GUI.Label(position, buttonContent, buttonStyle);
		if (showList)
		{
			// Four entries 20 px tall give a list 80 px high.
			Rect listRect = new Rect(position.x, position.y, position.width, listContent.Length * listStyle.CalcHeight(new GUIContent(listContent[0]), 1f));
			GUI.Box(listRect, "", boxStyle);
			listEntry = GUI.SelectionGrid(listRect, listEntry, listContent, 1, listStyle);
		}
		// The list closes only after the grid is drawn, so the grid still handles this mouse-up.
		if (done)
		{
			showList = false;
		}
		return done;
	}
}
