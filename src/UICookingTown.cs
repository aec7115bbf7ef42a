/*
 * Holds the state of a cooking-town screen: a serialized camera, cached UI widget references,
 * cook-store data, per-store view components and manager references; nothing here assigns or reads
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICookingTown : MonoBehaviour
{
	[HideInInspector]
	public Transform		trans_cache;

	[SerializeField]
	private Camera			targetCamera;
	private Transform		targetLeftTop;
	private Transform		targetRightBottom;
	
	private UICamera		ui_camera;
	private GameObject		ui_camera_view;
	private Transform		trans_camera;
	private UISprite		ui_menu_shadow;
	private UIButtonEvent	ui_box_event;
	private Transform		trans_content;
	private UIWidget		ui_view_rect;
	private UIGrid			ui_grid_view;
	private List<ExportCookStore> cookStoreDataList; // 조리샵 정보

	/// <summary>
	/// Created with the object, so it is an empty list rather than null before anything fills it.
	/// </summary>
	private List<UICookStore>		cookStoreList  = new List<UICookStore>();

	private AppManager appManager;
	private DataManager dataManager;

}
