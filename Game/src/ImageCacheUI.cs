/*
 * Top-layer UI that is loaded once through GUIManager and kept as a static instance, which
 * GetInstance hands to callers. On Awake it indexes the image children of its grid by their names
 * parsed as integers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ImageCacheUI : UIBase
{
	public Dictionary<int, Transform> chatImageList = new Dictionary<int, Transform>();

	private static ImageCacheUI cacheUI;

	public override UIType GetUIType
	{
		get
		{
			return UIType.TOP;
		}
	}

	public static void GetInstance(Action<ImageCacheUI> uiEvent)
	{
		if (cacheUI == null)
		{
			GameManager.Instance.GUIManager.LoadUI("ImageCacheUI", delegate(ImageCacheUI script)
			{
				cacheUI = script;
				if (uiEvent != null)
				{
					uiEvent(cacheUI);
				}
			});
		}
		else if (uiEvent != null)
		{
			uiEvent(cacheUI);
		}
	}

	private void Awake()
	{
		SaveFaceList();
	}

	protected void SaveFaceList()
	{
		Transform grid = base.transform.Find("grid");
		for (int i = 0; i < grid.childCount; i++)
		{
			Transform child = grid.GetChild(i);
			// int.Parse throws on a non-numeric child name, and Add throws on a duplicate number.
			int key = int.Parse(child.name);
			chatImageList.Add(key, child);
		}
	}
}
