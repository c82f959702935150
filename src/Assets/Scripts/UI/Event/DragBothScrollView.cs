using UnityEngine;

// The horizontal and vertical scroll views that a drag on this list item scrolls (no drag input headless)
public class DragBothScrollView : MonoBehaviour
{
	public UIScrollView horizonScrollView;
	public UIScrollView verticalScrollView;
}
