/*
 * Builds a shareable image of one menu. SetMenuInfo fills the title, description, detail sprite
 * and a clerk sprite picked by sid. ScreenCapture then renders targetCamera into a 1024×1024
 * texture stored in capture. Each new capture, and OnDestroy, destroys the previous texture.
 */
using System;
using UnityEngine;

public class UICookMenuCapture : MonoBehaviour
{
	[SerializeField]
	private Camera targetCamera;

	[SerializeField]
	private UILabel ui_title;

	[SerializeField]
	private UILabel ui_info;

	[SerializeField]
	private UISprite ui_menu;

	[SerializeField]
	private UISprite ui_clerk;

	public Texture2D capture;

	private ExportCookStore cookStoreData;

	private ExportCookMenu cookMenuData;

	private void CaptrueDestroy()
	{
		if (capture != null)
		{
			UnityEngine.Object.Destroy(capture);
		}
		capture = null;
	}

	private void OnDestroy()
	{
		CaptrueDestroy();
	}

	public void SetMenuInfo(ExportCookMenu data)
	{
		cookMenuData = data;
		if (cookMenuData != null)
		{
			ui_title.text = cookMenuData.Name;
			ui_info.text = cookMenuData.Description;
			ui_menu.spriteName = cookMenuData.res_detail;
			ui_menu.MakePixelPerfect();
			// The sid is padded to two digits, e.g. sid 3 gives "share_clerk03".
			ui_clerk.spriteName = $"share_clerk{cookMenuData.sid:00}";
			ui_clerk.MakePixelPerfect();
		}
	}

	public void ScreenCapture(Action onComplete)
	{
		UIRoot root = ui_menu.root;
		// Ties the camera size to the UI root height, e.g. activeHeight 2048 gives 0.5.
		targetCamera.orthographicSize = 1024f / (float)root.activeHeight;
		// The old texture is freed before rendering so only the latest capture is kept.
		CaptrueDestroy();
		StartCoroutine(UtilityTools.ScreenCaptureCamera(targetCamera, 1024, 1024, delegate(Texture2D screen_shot)
		{
			capture = screen_shot;
			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}
}
