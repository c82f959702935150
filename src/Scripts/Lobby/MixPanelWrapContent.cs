/*
 * Subclass of UIWrapContent that adds no behaviour of its own.
 */
using UnityEngine;

public class MixPanelWrapContent : UIWrapContent {
	
}
