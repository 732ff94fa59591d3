/*
 * On tap runs onClick, or else forwards OnTap to the nearest parent MapObject.
 */
using System;
using UnityEngine;

public class BubbleButton : Bubble
{
	public Action onClick;


	protected void OnTap() {
		if(onClick != null) onClick();
		else {
			MapObject m = GetComponentInParent<MapObject>();
			if(m!=null) m.SendMessage("OnTap");
		}
	}
}
