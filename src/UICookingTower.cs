/*
 * Builds and drives a vertical tower of restaurant views. On Awake it finds its child UI pieces,
 * wires touch and button handlers, and stacks one store prefab for each unlocked store that has
 * menus, with a rooftop above the last. A dedicated orthographic view camera draws into a screen
 * rectangle taken from two marker transforms, and its orthographic size is the zoom scale times
 * that rectangle's height, so zooming, pinching and resizing the view all pass through ZoomScale
 * and SetScreenViewRect. Tweened camera moves are vertical and switch the centering component off
 * until they finish. InitTower needs the references cached in Awake, and is_init makes repeat
 * calls do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UICookingTower : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake by whichever tower woke most recently; CreateCookingTown reuses it before
    /// searching the scene.
    /// </summary>
    public static UICookingTower Instance { get; private set; }

    /// <summary>
    /// Used when focusing a store's menu. It sits below ZoomScaleMin, and the ZoomScale setter
    /// clamps to [ZoomScaleStore, ZoomScaleMax] so that this closer zoom can still be reached.
    /// </summary>
    public const float ZoomScaleStore = 0.95f;
    public const float ZoomScaleMin = 1.15f;
    public const float ZoomScaleMax = 1.50f;
    /// <summary>
    /// Base sorting depth for the rooftop workers. WorkerDepth spaces them 10 apart, so three
    /// workers get 150, 160 and 170.
    /// </summary>
    public const int WorkDepthDefault = 150;
    /// <summary>
    /// Applied to the workers while a new store pops in, then replaced by WorkDepthDefault when the
    /// animation completes.
    /// </summary>
    public const int WorkDepthBackground = -40;

    [Range(ZoomScaleMin, ZoomScaleMax)]
    private float zoomScale = 1f;
    /// <summary>
    /// Setting this clamps the value to [0.95, 1.50], for example a pinch result of 1.7 is stored
    /// as 1.5. It then resizes the camera and recomputes the content height, because the visible
    /// world area depends on the zoom.
    /// </summary>
    public float ZoomScale
    {
        get
        {
            return zoomScale;
        }
        private set
        {
            zoomScale = Mathf.Clamp(value, ZoomScaleStore, ZoomScaleMax);
            SetCameraScale(zoomScale);
            SetScrollContentSize();
        }
    }

    [SerializeField]
    private bool zoomIn = true;
    /// <summary>
    /// True asks for ZoomScaleMin (the closer view) and false for ZoomScaleMax. It records the
    /// requested state, not the value a running tween has reached.
    /// </summary>
    public bool ZoomIn
    {
        get
        {
            return zoomIn;
        }
        set
        {
            zoomIn = value;
        }
    }

    [SerializeField]
    private bool isMenuShadow = false;
    public bool IsMenuShadow
    {
        get
        {
            return isMenuShadow;
        }
        // The setter writes straight to the shadow sprite, so ui_menu_shadow must already be
        // cached; Awake re-applies the serialized value after finding it.
        set
        {
            isMenuShadow = value;
            ui_menu_shadow.enabled = isMenuShadow;
        }
    }

    [SerializeField]
    private int viewIndex = 0;
    public int ViewIndex
    {
        get
        {
            return viewIndex;
        }
        // Clamping keeps the left and right buttons at the ends of the tower: ViewIndex 0 minus 1
        // stays 0.
        private set
        {
            viewIndex = Mathf.Clamp(value, 0, cookStoreList.Count - 1);
        }
    }

    /// <summary>
    /// Compares the highest cleared store with the topmost store. With a non-empty list, the result
    /// is true when the top store is not cleared, including when no store is cleared; with an empty
    /// list both sides are null, so it is false.
    /// </summary>
    public bool IsExistNextRestaurant
    {
        get
        {
            return LastClearCookeStore != CurrentCookeStore;
        }
    }

    /// <summary>
    /// The last list entry is the topmost store, because stores are stacked bottom to top in list
    /// order.
    /// </summary>
    public UICookStore CurrentCookeStore
    {
        get
        {
            if(cookStoreList != null && cookStoreList.Count > 0)
            {
                return cookStoreList[cookStoreList.Count - 1];
            }
            return null;
        }
    }

    public UICookStore LastClearCookeStore
    {
        get
        {
            // Scans from the top down and returns the highest cleared store, or null.
            for (int i = cookStoreList.Count - 1; i >= 0; i--)
            {
                if (cookStoreList[i].cookStoreData.IsClear)
                {
                    return cookStoreList[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Filled in OnAddStoreMenu from the purchasing store's LastClearCookMenu.
    /// </summary>
    public UICookMenu CurrentClearCookeMenu
    {
        get;
        private set;
    }

    public UICookMenu CurrentCookeMenu
    {
        get
        {
            UICookStore cook_store = CurrentCookeStore;
            if(cook_store == null)
            {
                return null;
            }
            return cook_store.CurrentCookMenu;
        }
    }

    private bool isForceMenuBuyFlow = false;
    public bool IsForceMenuBuyFlow
    {
        get
        {
            return isForceMenuBuyFlow;
        }
        // While the forced flow runs, the vertical drag scale is zeroed so the player can't
        // scroll; otherwise it is 0.75. The flag is also copied to every store, so ui_draggable
        // must be cached before the first assignment.
        private set
        {
            isForceMenuBuyFlow = value;
            ui_draggable.scale.y = isForceMenuBuyFlow ? 0 : 0.75f;
            for (int i = 0; i < cookStoreList.Count; i++)
            {
                cookStoreList[i].IsForceMenuBuy = isForceMenuBuyFlow;
            }
        }
    }

    /// <summary>
    /// Set true only when a purchase ends the forced flow in OnAddStoreMenu; UserMenuBuyCheck
    /// clears it again when it exits.
    /// </summary>
    public bool IsForceMenuBuyComplete
    {
        get;
        private set;
    }

    [SerializeField]
    private bool isEnableTouch = true;
    /// <summary>
    /// Cleared during the title animation; OnAppEventMessage ignores events while this is false.
    /// </summary>
    public bool IsEnableTouch
    {
        get
        {
            return isEnableTouch;
        }
        set
        {
            isEnableTouch = value;
        }
    }

    private bool isAppMessage = true;
    public bool IsAppMessage
    {
        get
        {
            return isAppMessage;
        }
        set
        {
            isAppMessage = value;
        }
    }

    /// <summary>
    /// Guards InitTower so that calls from both CreateCookingTown and Start set the camera up only
    /// once.
    /// </summary>
    bool is_init = false;
    UIRoot ui_root;

    [HideInInspector]
    public Transform trans_cache;

    [SerializeField]
    public Camera targetCamera;

    // Capture
    Camera captureCamera;
    /// <summary>
    /// Markers whose world positions mark the top-left and bottom-right of the screen area the view
    /// camera renders into.
    /// </summary>
    Transform targetLeftTop, targetRightBottom;

    /// <summary>
    /// Ordered bottom to top. A list index is both the stacking order and the value ViewIndex
    /// refers to.
    /// </summary>
    List<UICookStore> cookStoreList = new List<UICookStore>();
    List<CookWorker> cookWorkerList = new List<CookWorker>();

    Transform trans_camera;
    UICamera ui_camera;
    [HideInInspector]
    public Camera camera_cache;
    UICameraDraggable ui_draggable;
    UICameraOnCenter ui_camera_center;

    UISprite ui_menu_shadow;

    UIButtonEvent ui_box_event;

    Transform trans_bg, trans_content;
    UIWidget ui_view_rect, ui_content_rect;
    UIGrid ui_grid_view;
    /// <summary>
    /// Extra local height added above the stacked stores when sizing the scroll content.
    /// </summary>
    [SerializeField]
    private float scrollMargin = 200;

    Transform trans_rooftop;
    UILabel ui_rooftop_title;
    UISprite ui_tower_title;
    Transform trans_roofLeft, trans_roofRight;

    /// <summary>
    /// Full store data, locked entries included; SetRooftopTitle reads the first locked entry from
    /// it.
    /// </summary>
    List<ExportCookStore> cookStoreDataList;

    AppManager appManager;
    DataManager dataManager;

    /// <summary>
    /// Returns the existing instance or a tower already in the scene. Otherwise it instantiates the
    /// prefab under a new NGUI UI root and assigns target as its camera. An existing tower keeps
    /// its own targetCamera, because target is used only for a newly created one.
    /// </summary>
    public static UICookingTower CreateCookingTown(Camera target)
    {
        UICookingTower cooking_tower = Instance;
        if (cooking_tower == null)
        {
            cooking_tower = GameObject.FindObjectOfType<UICookingTower>();
            if(cooking_tower == null)
            {
                GameObject cooking_prefab = ResourceHelper.LoadAssetPrefab("Prefab/CookingTown/ui_cookingtower");

                UIPanel ui_panel = NGUITools.CreateUI(false, 5);
                GameObject ui_root = ui_panel.gameObject;
                GameObject go = (GameObject)NGUITools.AddChild(ui_root, cooking_prefab);
                cooking_tower = go.GetComponent<UICookingTower>();
                cooking_tower.name = cooking_prefab.name;
                cooking_tower.targetCamera = target;
            }
        }
        cooking_tower.InitTower();
        return cooking_tower;
    }

    /// <summary>
    /// The order matters here. The shadow sprite is found before IsMenuShadow is re-applied.
    /// ui_draggable is cached before the IsForceMenuBuyFlow setter and LoadCookStore use it. The
    /// saved ViewIndex is restored last, so its clamp uses the real store count.
    /// </summary>
    void Awake()
    {
        Instance = this;

        appManager = UnitySingleton<AppManager>.Instance;
        dataManager = UnitySingleton<DataManager>.Instance;

        trans_cache = transform;
        trans_content = trans_cache.Find("ui_content");
        ui_root = GameObject.FindObjectOfType<UIRoot>();
        ui_view_rect = trans_cache.Find("ui_view_rect").GetComponent<UIWidget>();
        // The markers are looked up only when they aren't already set.
        if (targetLeftTop == null || targetRightBottom == null)
        {
            targetLeftTop = trans_cache.Find("ui_view_rect/top_left");
            targetRightBottom = trans_cache.Find("ui_view_rect/bottom_right");
        }

        ui_content_rect = trans_content.Find("ui_content_rect/ui_view_rect").GetComponent<UIWidget>();

        trans_bg = trans_content.Find("ui_bg");
        // Capture
        captureCamera = trans_content.Find("Camera_Capture").GetComponent<Camera>();
        // Kept disabled so it renders only through the explicit Render calls in
        // ScreenCaptureTower.
        captureCamera.enabled = false;

        trans_camera = trans_content.Find("Camera_View");
        ui_camera = trans_camera.GetComponent<UICamera>();
        camera_cache = trans_camera.GetComponent<Camera>();
        ui_draggable = camera_cache.GetComponent<UICameraDraggable>();
        ui_menu_shadow = trans_camera.Find("ui_menu_shadow").GetComponent<UISprite>();
        IsMenuShadow = isMenuShadow;

        ui_box_event = UIButtonEvent.Get(trans_camera.Find("ui_touchbox").gameObject);
        ui_box_event.onClick = OnClickCameraBox;
        ui_box_event.onPress = OnPressCameraBox;
        ui_box_event.onDrag = OnDragCameraBox;

        ui_grid_view = trans_content.Find("ui_grid_view").GetComponent<UIGrid>();
        ui_camera_center = ui_grid_view.GetComponent<UICameraOnCenter>();
        ui_camera_center.onCenterFinish = OnCameraCenterFinish;

        trans_rooftop = trans_content.Find("ui_grid_view/ui_roof_top");
        ui_rooftop_title = trans_rooftop.Find("ui_roof_title").GetComponent<UILabel>();
        ui_tower_title = trans_rooftop.Find("ui_tower_title").GetComponent<UISprite>();
        trans_roofLeft = trans_rooftop.Find("roof_left");
        trans_roofRight = trans_rooftop.Find("roof_right");

        UIButtonEvent.Get(trans_cache.Find("btn_left").gameObject).onClick = OnClickBtnLeft;
        UIButtonEvent.Get(trans_cache.Find("btn_right").gameObject).onClick = OnClickBtnRight;
        UIButtonEvent.Get(trans_cache.Find("btn_zoom").gameObject).onClick = OnClickBtnZoom;
        // Both callbacks are removed again in OnDestroy.
        AppManager.AddAppEventCallabck(OnAppEventMessage);
        CookingMessage.AddEventCallcak(OnCookingEvent);

        IsForceMenuBuyFlow = false;
        IsForceMenuBuyComplete = false;

        LoadCookStore();

        ViewIndex = PlayerPrefs.GetInt("TownViewIndex", 0);
    }

    /// <summary>
    /// Steps, in order: anchor the view rect to the screen and refresh the markers, turn them into
    /// the camera viewport, size the content, align the view bottom with the content bottom, snap
    /// the zoom, and finally move the camera to the tower title so the view starts at the top. With
    /// immediate set, the duration passed to SetCameraZoomIn has no effect.
    /// </summary>
    public void InitTower()
    {
        if(is_init)
        {
            return;
        }

        SetViewScreenAnchor();
        SetScreenViewRect();
        SetScrollContentSize();
        SetCameraPosition();
        SetCameraZoomIn(zoomIn, true, 0.25f);
        SetCameraPosition(ui_tower_title.transform);

        is_init = true;
    }

    void Start()
    {
        // Does nothing if CreateCookingTown already initialized the tower; the anchor is
        // re-applied afterwards either way.
        InitTower();
        SetViewScreenAnchor();

        InitWorkerList();
    }

    void InitWorkerList()
    {
        // Collects the workers only once. Each one walks between the left and right roof markers,
        // and Random.Range(0,2) on ints returns 0 or 1, so half start facing right.
        if (cookWorkerList == null || cookWorkerList.Count == 0)
        {
            CookWorker[] cam = trans_rooftop.GetComponentsInChildren<CookWorker>();
            foreach (CookWorker worker in cam)
            {
                worker.EnterPosition = trans_roofLeft.position;
                worker.ExitPosition = trans_roofRight.position;
                worker.DirectionRight = UnityEngine.Random.Range(0,2) == 0;
                worker.SetState(CookWorker.WorkerState.Wait);
                cookWorkerList.Add(worker);
            }
        }

        WorkerDepth(WorkDepthDefault);
    }

    void WorkerDepth(int depth)
    {
        for (int i = 0; i < cookWorkerList.Count; i++)
        {
            CookWorker worker = cookWorkerList[i];
            // Later workers draw above earlier ones, in steps of 10.
            worker.OrderDepth = depth + i * 10;
        }
    }

    public void TowerReGameStart()
    {
        // Jumps to the topmost store and turns centering back on after TowerTitleAniamtion left it
        // off.
        UICookStore cook_store = cookStoreList[cookStoreList.Count - 1];
        SetCameraViewStore(cook_store, true);
        ui_camera_center.enabled = true;
    }

    /// <summary>
    /// Lifts the title 1200 units above its resting place and starts the camera there. The camera
    /// then tweens down to the bottom store's height over 2.5 s plus 0.2 s per store, so 5 stores
    /// take 3.5 s. Input comes back at the end, but centering stays off until TowerReGameStart.
    /// </summary>
    public IEnumerator TowerTitleAniamtion()
    {
        IsEnableTouch = false;
        ui_draggable.enabled = false;
        ui_camera_center.enabled = false;

        Transform trans_title = ui_tower_title.transform;
        Vector3 tower_title_pos = trans_title.localPosition;
        trans_title.localPosition += new Vector3(0, 1200f);
        SetCameraPosition(trans_title);

        UICookStore store = cookStoreList[0];
        Vector3 target_pos = store.trans_cache.position;
        Vector3 cameraPivot = ui_camera_center.GetCameraPivot() + ui_camera_center.margin;
        Vector3 offset = target_pos - cameraPivot;
        offset.x = 0;

        float move_duration = 2.5f;
        move_duration += cookStoreList.Count * 0.2f;
        trans_camera.DOMoveY(trans_camera.position.y + offset.y, move_duration).SetEase(Ease.InOutCubic).OnUpdate(() =>
        {
            // Assigning the world position while the camera descends lowers the title's local y.
            // Once that falls to the resting y, the else branch pins the title in place.
            if (trans_title.localPosition.y > tower_title_pos.y)
            {
                trans_title.position = trans_camera.position;
            }
            else
            {
                trans_title.localPosition = tower_title_pos;
            }
        });

        yield return new WaitForSeconds(move_duration);

        IsEnableTouch = true;
        ui_draggable.enabled = true;
    }

    void OnDestroy()
    {
        AppManager.RemoveAppEventCallback(OnAppEventMessage);
        CookingMessage.RemoveEventCallcak(OnCookingEvent);
    }

    void OnAppEventMessage(AppEventType event_type)
    {
        // Events are dropped while app messages or touch are disabled. A font change also rebuilds
        // the rooftop text, because that text combines a store name with localized text.
        if(IsAppMessage == false)
        {
            return;
        }

        if(IsEnableTouch == false)
        {
            return;
        }

        switch (event_type)
        {
            case AppEventType.CoinChange:
                RefreshCookingTown();
                break;
            case AppEventType.FontChange:
                RefreshCookingTown();
                SetRooftopTitle();
                break;
        }
    }

    void OnCookingEvent(CookingEvent event_msg)
    {
        switch(event_msg)
        {
            case CookingEvent.StoreTimeReward:
                break;
        }
    }

    public void RefreshCookingTown()
    {
        for (int i = 0; i < cookStoreList.Count; i++)
        {
            cookStoreList[i].RefreshUIData(false);
        }
    }

    public void RefreshCookStoreTime()
    {
        for (int i = 0; i < cookStoreList.Count; i++)
        {
            cookStoreList[i].RefreshStoreTime();
        }
    }

    /// <summary>
    /// Only the left, right and top edges are anchored to the UI root, so the height stays whatever
    /// UIScreenViewChange sets. NGUI worldCorners are ordered bottom-left, top-left, top-right,
    /// bottom-right, so entries 1 and 3 are the top-left and bottom-right.
    /// </summary>
    public void SetViewScreenAnchor()
    {
        Transform trans_root = ui_view_rect.root.transform;
        ui_view_rect.SetAnchor(ui_view_rect.root.transform);
        ui_view_rect.leftAnchor.Set(trans_root, 0f, 0f);
        ui_view_rect.rightAnchor.Set(trans_root, 1f, 0f);
        ui_view_rect.topAnchor.Set(trans_root, 1f, 0f);
        ui_view_rect.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        ui_view_rect.ResetAndUpdateAnchors();

        Vector3[] corners = ui_view_rect.worldCorners;
        targetLeftTop.position = corners[1];
        targetRightBottom.position = corners[3];
    }

    float GetContentLocalHeight()
    {
        // Sum of the store heights plus scrollMargin; three stores 400 high with a margin of 200
        // give 1400.
        float max_height = 0;
        for (int i = 0; i < cookStoreList.Count; i++)
        {
            max_height += cookStoreList[i].Height;
        }
        float height = max_height + scrollMargin;
        return height;
    }

    void SetScrollContentSize()
    {
        // 하단 스크롤 컨텐츠 갱신
        float height = GetContentLocalHeight();

        // Finds how high one full view would reach above the content origin, in content-local
        // units. If that is taller than the stack, it becomes the content height, so a short tower
        // still fills the scroll area.
        Vector3 content_pos = trans_content.position;
        Vector3 target_pos = camera_cache.ViewportToWorldPoint(new Vector3(1, 1, 0));
        Vector3 target_bottom = camera_cache.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 margin = target_pos - target_bottom;
        content_pos.y += margin.y;

        Vector3 point = trans_content.InverseTransformPoint(content_pos);
        if (point.y > height)
        {
            height = point.y;
        }

        // The content width follows the grid's cell width.
        ui_content_rect.width = (int)ui_grid_view.cellWidth;
        ui_content_rect.height = (int)height;
    }

    // 뷰포트가 지정한 트랜스폼 사이의 사이즈를 갖게한다
    void SetScreenViewRect()
    {
        Vector3 leftTop = targetCamera.WorldToScreenPoint(targetLeftTop.position);
        Vector3 rightBottom = targetCamera.WorldToScreenPoint(targetRightBottom.position);

        // Screen y grows upward, so the rectangle starts at the bottom marker's y and its height
        // is the top marker's y minus the bottom's.
        Rect screen_rect = new Rect(leftTop.x, rightBottom.y, rightBottom.x - leftTop.x, leftTop.y - rightBottom.y);
        SetCameraScreenSize(screen_rect);
    }

    void SetCameraShake(float duration, int shake_count = 5, float strength = 10f)
    {
        // The duration is shared across 1 to 20 sequential shakes; 0.2 s with 3 shakes gives three
        // shakes of about 0.067 s.
        shake_count = Mathf.Clamp(shake_count, 1, 20);
        duration /= shake_count;
        Sequence sequence = DOTween.Sequence();
        for(int i = 0; i < shake_count; i++)
        {
            sequence.Append(camera_cache.DOShakePosition(duration, strength, 0, 90f, false));
        }
    }

    public void SetCameraScreenSize(Rect screen_rect)
    {
        // Turns pixel coordinates into the normalized viewport rect. The orthographic size is the
        // zoom times the normalized height, so a rect 0.6 of the screen tall at zoom 1.15 gives
        // 0.69.
        Rect camRect = new Rect(screen_rect.xMin / Screen.width, screen_rect.yMin / Screen.height, screen_rect.width / Screen.width, screen_rect.height / Screen.height);
        camera_cache.rect = camRect;
        camera_cache.orthographicSize = ZoomScale * camRect.height;
    }

    void SetCameraScale(float zoom_scale)
    {
        // Same formula as SetCameraScreenSize, using the rect already on the camera.
        float cameraSize = camera_cache.rect.height * zoom_scale;
        camera_cache.orthographicSize = cameraSize;
        CameraCenterEnable();
    }

    void CameraCenterEnable()
    {
    }

    void DisableCameraCenter()
    {
        ui_camera_center.enabled = false;
    }

    void OnCameraCenterFinish(GameObject go)
    {
        // Maps the object the centering snapped to back to a store index. Objects not in the list,
        // such as the rooftop, leave ViewIndex unchanged.
        int index = cookStoreList.FindIndex((UICookStore a) =>
        {
            return a.gameObject == go;
        });

        if(index >= 0)
        {
            ViewIndex = index;
        }
    }

    /// <summary>
    /// With a target, only the camera's y moves, to the target's y. Without one, the camera shifts
    /// so the viewport's bottom edge meets the content origin: content at y 0 and a bottom edge at
    /// -2 moves the camera up by 2.
    /// </summary>
    void SetCameraPosition(Transform trans = null)
    {
        Vector3 camera_pos = trans_camera.position;
        if (trans != null)
        {
            camera_pos.y = trans.position.y;
            trans_camera.position = camera_pos;
        }
        else
        {
            Vector3 content_pos = trans_content.position;
            Vector3 offset = camera_cache.ViewportToWorldPoint(Vector3.zero);
            camera_pos.y += content_pos.y - offset.y;
            trans_camera.position = camera_pos;
        }
    }

    void SetCameraBounds(bool immediate = false)
    {
        if (immediate == false)
        {
            // A press followed by a release runs the draggable's release handling without any user
            // input.
            ui_draggable.Press(true);
            ui_draggable.Press(false);

            CameraCenterEnable();
        }
        else
        {
            Vector3 trans_content_pos = trans_content.position;
            Vector3 trans_session_pos = trans_camera.position;
            Vector3 viewport_pos = camera_cache.ViewportToWorldPoint(Vector3.zero);
            // If the content bottom is above the viewport bottom, the camera rises by the gap so
            // the bottoms line up.
            if (trans_content_pos.y >= viewport_pos.y) // 컨텐츠가 아래쪽을 덮는 경우
            {
                trans_session_pos.y += trans_content_pos.y - viewport_pos.y;
                trans_camera.position = trans_session_pos;
            }
            else
            {
                Vector3 content_top = trans_content.TransformPoint(0f, GetContentLocalHeight(), 0f);
                Vector3 viewport_top = camera_cache.ViewportToWorldPoint(new Vector3(1, 1, 0));

                Vector3 content_height = content_top - trans_content_pos;
                Vector3 viewport_height = viewport_top - viewport_pos;

                // Content of height 2 under a view 3 high has its top treated as bottom + 3, so
                // the next check can't pull the view below the content origin.
                if (viewport_height.y > content_height.y) // 컨텐츠 사이즈보다 파노라마 사이즈가 커서 아래쪽이 모두 비워진 경우: 컨텐츠 사이즈를 파노라마 사이즈로 증가시킨다
                {
                    content_top.y = trans_content_pos.y + viewport_height.y;
                }

                // When the content top sits below the view top, the camera is lowered by that gap.
                if (content_top.y < viewport_top.y) // 파노라마 아래위 간격을 맞춰준다
                {
                    trans_session_pos.y -= (viewport_top.y - content_top.y);
                    trans_camera.position = trans_session_pos;
                }
            }

            CameraCenterEnable();
        }
    }

    void DisableCameraSpring()
    {
        SpringPosition spring = trans_camera.GetComponent<SpringPosition>();
        if(spring != null)
        {
            spring.enabled = false;
        }
    }

    public void SetCameraMenuZoomIn()
    {
        float duration = 0.25f;
        // Focuses the store at ViewIndex at the closer store-menu zoom.
        UICookStore store = cookStoreList[ViewIndex];
        SetCameraZoomInFocus(store.trans_cache, duration, ZoomScaleStore);
    }

    public void SetCameraZoomIn(bool zoom_in, bool immediate = false, float duration = 0.25f)
    {
        ZoomIn = zoom_in;

        // Requesting the current scale without immediate does nothing. Otherwise ZoomScale is
        // tweened through its setter, so every step resizes the camera and the content.
        float scale = ZoomScaleMin;
        if (zoom_in == false)
        {
            scale = ZoomScaleMax;
        }

        if (immediate == true)
        {
            ZoomScale = scale;
            return;
        }
        else
        {
            if(ZoomScale == scale)
            {
                return;
            }
            DOTween.To(()=> ZoomScale, x => ZoomScale = x, scale, duration);
        }
    }

    public void SetCameraZoomInFocus(UICookStore target, float duration = 0.25f)
    {
        SetCameraZoomInFocus(target.trans_cache, duration, ZoomScaleMin);
    }

    public void SetCameraZoomInFocus(Transform target, float duration = 0.25f, float zoom_scale = ZoomScaleMin)
    {
        float scale = zoom_scale;
        // scale_size is the target zoom divided by the current one; going from 1.5 to 1.15 gives
        // about 0.767.
        float scale_size = scale / ZoomScale;
        DOTween.To(()=> ZoomScale, x => ZoomScale = x, scale, duration);

        Vector3 target_pos = target.position;
        Vector3 camera_pos = trans_camera.position;
        Vector3 pivot = ui_camera_center.GetCameraPivot() + ui_camera_center.margin;
        // The pivot's offset from the camera is divided by scale_size and then multiplied by (1 -
        // scale_size): an offset of 1 becomes about 1.304 × 0.233 ≈ 0.304. That is added to the
        // target-to-pivot distance, and only y is moved.
        Vector3 camera_margin = (pivot - camera_pos) / scale_size;
        camera_margin -= camera_margin * scale_size;
        Vector3 move_pos = target_pos - pivot + camera_margin;
        move_pos.x = 0;
        if(move_pos.sqrMagnitude > 0)
        {
            // Centering is switched off during the move so it can't fight the tween; it comes back
            // on completion.
            ui_camera_center.enabled = false;
            trans_camera.DOMoveY(trans_camera.position.y + move_pos.y, duration).OnComplete(() =>
            {
                ui_camera_center.enabled = true;
            });
        }
    }

    void LoadCookStore()
    {
        // Only unlocked stores that have at least one menu are built. The bottom store is flagged
        // isGuestScreenOut, and then positions and the rooftop title are set.
        cookStoreList.Clear();
        cookStoreDataList = dataManager.GetCookStoreList();
        for (int i = 0; i < cookStoreDataList.Count; i++)
        {
            ExportCookStore store = cookStoreDataList[i];
            if (store.IsUnlock == true && store.MenuCount > 0)
            {
                AddCookStore(store);
            }
        }

        if(cookStoreList.Count > 0)
        {
            cookStoreList[0].isGuestScreenOut = true;
        }

        ResetStorePosition();
        SetRooftopTitle();
    }

    void ResetStorePosition()
    {
        // With no stores, the rooftop is hidden and nothing is stacked.
        if(cookStoreList.Count == 0)
        {
            trans_rooftop.gameObject.SetActive(false);
            return;
        }

        // Each store sits at the running sum of the heights below it, and the rooftop goes on top:
        // heights 400 and 500 place the stores at 0 and 400 and the rooftop at 900.
        Vector3 temp_pos = Vector3.zero;
        UICookStore cook_store = null;
        for (int i = 0; i < cookStoreList.Count; i++)
        {
            cook_store = cookStoreList[i];
            cook_store.trans_cache.localPosition = temp_pos;
            temp_pos.y += cook_store.Height;
        }

        if(trans_rooftop.gameObject.activeSelf == false)
        {
            trans_rooftop.gameObject.SetActive(true);
        }

        trans_rooftop.localPosition = temp_pos;
    }

    void SetRooftopTitle()
    {
        ExportCookStore last_store = null;
        // The first locked entry in data order supplies the name shown above the coming-soon text.
        // If every entry is unlocked, only the text is shown.
        for (int i = 0; i < cookStoreDataList.Count; i++)
        {
            if (cookStoreDataList[i].IsUnlock == false)
            {
                last_store = cookStoreDataList[i];
                break;
            }
        }

        if(last_store == null)
        {
            ui_rooftop_title.text = dataManager.GetGameText("comingsoon");
        }
        else
        {
            ui_rooftop_title.text = string.Format("{0}\n{1}", last_store.Name, dataManager.GetGameText("comingsoon"));
        }
    }

    /// <summary>
    /// Instantiates the prefab named by res under the grid and adds UICookStore if the prefab lacks
    /// one. Every BoxCollider2D inside gets a UICameraDrag tied to ui_draggable, so drags on store
    /// items scroll the camera. The store is only appended; positioning is left to the caller.
    /// </summary>
    UICookStore AddCookStore(ExportCookStore cookStore)
    {
        string prefab_path = string.Format("Prefab/CookingTown/{0}", cookStore.res);
        GameObject prefab = ResourceHelper.LoadAssetPrefab(prefab_path);
        GameObject go = (GameObject)NGUITools.AddChild(ui_grid_view.gameObject, prefab);
        UICookStore cook_store = go.GetComponent<UICookStore>();
        if (cook_store == null)
        {
            cook_store = go.AddComponent<UICookStore>();
        }
        cook_store.SetCookStoreData(cookStore);
        cook_store.onAddStoreMenu = OnAddStoreMenu;
        cookStoreList.Add(cook_store);

        BoxCollider2D[] box_list = go.GetComponentsInChildren<BoxCollider2D>();
        for(int i = 0; i < box_list.Length; i++)
        {
            UICameraDrag camera_drag = box_list[i].gameObject.AddComponent<UICameraDrag>();
            camera_drag.cameraDraggable = ui_draggable;
        }

        return cook_store;
    }

    public void SetCameraViewStore(UICookStore cook_store, bool immediate, float duration = 0.25f)
    {
        // A store that isn't in the list gives FindIndex -1, which the clamp turns into 0 whenever
        // the list is non-empty.
        ViewIndex = cookStoreList.FindIndex((UICookStore a) =>
        {
            return a == cook_store;
        });
        ConstrainToBounds(cook_store.trans_cache, immediate, duration);
    }

    public void SetSlectViewStore(int index, bool immediate, float duration = 0.25f)
    {
        if(cookStoreList.Count <= 0)
        {
            return;
        }

        // The index is clamped, so an out-of-range step from the buttons just re-centers the end
        // store.
        ViewIndex = index;
        UICookStore cook_store = cookStoreList[ViewIndex];
        ConstrainToBounds(cook_store.trans_cache, immediate, duration);
    }

    public bool ConstrainToBounds(Transform target, bool immediate, float duration = 0.25f)
    {
        if(target != null)
        {
            Vector3 target_pos = target.position;
            // The target is compared with the centering pivot plus margin; only the vertical
            // offset is used.
            Vector3 camera_center = ui_camera_center.GetCameraPivot() + ui_camera_center.margin;
            Vector3 offset = target_pos - camera_center;
            offset.x = 0;
            if (offset.sqrMagnitude > 0)
            {
                if (immediate == true)
                {
                    trans_camera.position += offset;
                }
                else
                {
                    ui_camera_center.enabled = false;
                    trans_camera.DOMoveY(trans_camera.position.y + offset.y, duration).OnComplete(() =>
                    {
                        ui_camera_center.enabled = true;
                    });
                }
                // Returns true only when the camera had to move; a null or already-aligned target
                // returns false.
                return true;
            }
        }
        return false;
    }

    void OnClickCameraBox()
    {
        if (IsForceMenuBuyFlow == true)
        {
            return;
        }
    }

    void OnPressCameraBox(bool is_press)
    {
        if (is_press == false)
        {
            // Releasing clears the pinch state, so the next two-finger drag records fresh starting
            // points.
            is_multi_touch = false;
        }

        if (IsForceMenuBuyFlow == true)
        {
            return;
        }
    }

    float doublic_time = 0f;
    bool doublic_click = false;
    void OnDragCameraBox(Vector2 drag)
    {
        if (IsForceMenuBuyFlow == true)
        {
            return;
        }

        // Only touches pressed on the touch box count, at most two. On the first frame with two of
        // them, the start positions and zoom are saved.
        if (UICamera.dragCount > 1)
        {
            int touch_count = 0;
            Vector2[] touches = new Vector2[2];
            for (int i = 0; i < UICamera.activeTouches.Count; i++)
            {
                UICamera.MouseOrTouch mot = UICamera.activeTouches[i];
                if (mot.pressed == ui_box_event.gameObject)
                {
                    if (touch_count < 2)
                    {
                        touches[touch_count] = mot.pos;
                        touch_count++;
                    }
                }
            }

            if (touch_count == 2)
            {
                if (is_multi_touch == false)
                {
                    is_multi_touch = true;
                    multi_start_pos[0] = touches[0];
                    multi_start_pos[1] = touches[1];
                    multi_start_zoom = ZoomScale;
                }
                float start_dis = Vector2.Distance(multi_start_pos[0], multi_start_pos[1]);
                float now_distance = Vector2.Distance(touches[0], touches[1]);
                // Spreading the fingers from 300 to 400 px gives -100 × 0.005 = -0.5, so a start
                // zoom of 1.5 becomes 1.0; the setter keeps the result within [0.95, 1.5].
                float pos_len = (start_dis - now_distance) * 0.005f;
                ZoomScale = multi_start_zoom + pos_len;
            }
        }
    }

    float multi_start_zoom = 0f;
    Vector2[] multi_start_pos = new Vector2[2];
    bool is_multi_touch = false;

    void OnClickBtnLeft()
    {
        if (IsForceMenuBuyFlow == true)
        {
            return;
        }

        SoundManager sound_manager = UnitySingleton<SoundManager>.Instance;
        sound_manager.PlayButtonClick();
        // Index - 1 is the store below, because the list runs bottom to top.
        SetSlectViewStore((ViewIndex - 1), false, 0.25f);
    }

    void OnClickBtnRight()
    {
        if (IsForceMenuBuyFlow == true)
        {
            return;
        }

        SoundManager sound_manager = UnitySingleton<SoundManager>.Instance;
        sound_manager.PlayButtonClick();
        SetSlectViewStore((ViewIndex + 1), false, 0.25f);
    }

    void OnClickBtnZoom()
    {
        if (IsForceMenuBuyFlow == true)
        {
            return;
        }

        SoundManager sound_manager = UnitySingleton<SoundManager>.Instance;
        sound_manager.PlayButtonClick();
        // Toggles between the close and wide zoom.
        SetCameraZoomIn(!ZoomIn, false, 0.25f);
    }

    void OnAddStoreMenu(UICookStore cook_store)
    {
        // Called by a store after a menu purchase. A fully cleared store spawns the next store
        // hidden, for NewStoreOpenAnimation to reveal; otherwise the camera zooms in on the store.
        // A purchase made during the forced flow ends it and marks it complete.
        CurrentClearCookeMenu = cook_store.LastClearCookMenu;
        if (cook_store.cookStoreData.IsClear == true)
        {
            OnClearStoreMenuAll(cook_store);
        }
        else
        {
            SetCameraZoomIn(true, false);
            SetCameraViewStore(cook_store, false);
        }

        if(IsForceMenuBuyFlow == true)
        {
            IsForceMenuBuyFlow = false;
            IsForceMenuBuyComplete = true;
        }
    }

    public bool IsNewStoreOpen()
    {
        // True when the topmost store is cleared and the store found by its sid through
        // GetCookStoreByUnlockId has no cleared menus yet.
        UICookStore cook_store = cookStoreList[cookStoreList.Count - 1];
        if (cook_store.cookStoreData.IsClear == true)
        {
            ExportCookStore store = dataManager.GetCookStoreByUnlockId(cook_store.cookStoreData.sid);
            if (store != null && store.MenuClearCount == 0)
            {
                return true;
            }
        }
        return false;
    }

    public IEnumerator NewStoreOpenAnimation(Action onComplete)
    {
        // Needs both the previous and the new store; with fewer than two, it just calls
        // onComplete.
        if(cookStoreList.Count < 2)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            yield break;
        }

        // The new store is last in the list and still hidden. It and the rooftop are placed on top
        // of the previous store, so the rooftop can slide up later.
        UICookStore top_store = cookStoreList[cookStoreList.Count - 2];
        UICookStore add_store = cookStoreList[cookStoreList.Count - 1];
        Vector3 top_position = top_store.trans_cache.localPosition;
        top_position.y += top_store.Height;
        add_store.gameObject.SetActive(false);
        add_store.trans_cache.localPosition = top_position;
        trans_rooftop.localPosition = top_position;

        // Steps: zoom out, re-center, push the workers behind, shake, pop the store and rooftop
        // from 0.9 to 1.2 to 1, then slide the rooftop up by the new store's height and restack
        // everything.
        SetCameraZoomIn(false, false, 0.25f);
        yield return new WaitForSeconds(0.25f);

        SetSlectViewStore(ViewIndex, false, 0.25f);
        yield return new WaitForSeconds(0.25f);

        WorkerDepth(WorkDepthBackground);
        SetCameraShake(0.2f, 3, 13);

        add_store.gameObject.SetActive(true);
        add_store.trans_cache.localScale = new Vector3(0.9f, 0.9f, 1.0f);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(add_store.trans_cache.DOScale(new Vector3(1.2f,1.2f), 0.1f).SetEase(Ease.OutCubic));
        // Inside the sequence, SetDelay adds a 0.1 s pause before the shrink back.
        sequence.Append(add_store.trans_cache.DOScale(new Vector3(1,1), 0.1f).SetDelay(0.1f));

        sequence = DOTween.Sequence();
        sequence.Append(trans_rooftop.DOScale(new Vector3(1.2f,1.2f), 0.1f).SetEase(Ease.OutCubic));
        sequence.Append(trans_rooftop.DOScale(new Vector3(1,1), 0.1f).SetDelay(0.1f));

        yield return new WaitForSeconds(0.3f);

        Vector3 rooftop_end = add_store.trans_cache.localPosition;
        rooftop_end.y += add_store.Height;
        trans_rooftop.DOLocalMove(rooftop_end, 0.3f).SetEase(Ease.OutCubic).OnComplete(()=>
        {
            // Restacking resets the exact positions, and the content size is recomputed for the
            // taller tower before onComplete runs.
            ResetStorePosition();
            SetRooftopTitle();
            SetScrollContentSize();
            WorkerDepth(WorkDepthDefault);
            CurrentCookeStore.ShowClerkGreeting(true);

            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    void OnClearStoreMenuAll(UICookStore cook_store)
    {
        UICookStore add_store = null;
        if (cook_store != null && cook_store.cookStoreData.IsClear == true)
        {
            // The next store is added only if it hasn't started yet; it is hidden until
            // NewStoreOpenAnimation shows it.
            ExportCookStore next_store = dataManager.GetCookStoreByUnlockId(cook_store.cookStoreData.sid);
            if (next_store != null && next_store.MenuClearCount == 0)
            {
                add_store = AddCookStore(next_store);
            }
        }

        if (add_store != null)
        {
            add_store.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the bottom marker to pos_bottom's y. The view height is rebuilt from the marker's
    /// local y, which is negative below the rect, and the camera shifts by half the y change in the
    /// opposite direction: raising the bottom by 2 lowers the camera by 1.
    /// </summary>
    public void UIScreenViewChange(Vector3 pos_bottom, bool immediate = false, float duration = 0.4f)
    {
        Transform rect_trans = ui_view_rect.transform;
        Vector3 target_bottom = targetRightBottom.position;
        Vector3 margin = pos_bottom - target_bottom;
        margin.x = 0;
        if (immediate == true)
        {
            Vector3 dest_pos = targetRightBottom.position;
            dest_pos.y = pos_bottom.y;
            targetRightBottom.position = dest_pos;

            Vector3 temp_local = rect_trans.InverseTransformPoint(dest_pos);
            ui_view_rect.height = (int)(-temp_local.y);
            SetScreenViewRect();
            SetScrollContentSize();
            trans_camera.position = trans_camera.position - (margin * 0.5f);
            SetCameraBounds(immediate);
        }
        else
        {
            // The animated path resizes the rect and content on every tween step, then fixes the
            // bounds and turns centering back on at the end.
            ui_camera_center.enabled = false;
            trans_camera.DOMoveY(trans_camera.position.y - (margin.y * 0.5f), duration);
            targetRightBottom.DOMoveY(pos_bottom.y, duration).SetEase(Ease.Linear).OnUpdate(() =>
            {
                Vector3 dest_pos = rect_trans.InverseTransformPoint(targetRightBottom.position);
                ui_view_rect.height = (int)(-dest_pos.y);
                SetScreenViewRect();
                SetScrollContentSize();
            }).OnComplete(() =>
            {
                SetCameraBounds(immediate);
                ui_camera_center.enabled = true;
            });
        }
        return;
    }

    // 마지막 식당의 유저 구매 타입
    public bool IsUserMenuBuyLast()
    {
        if (cookStoreList == null || cookStoreList.Count == 0)
        {
            return false;
        }
        
        // Looks only at the last entry of the top store's menu data: unlocked but not yet cleared.
        UICookStore cook_store = cookStoreList[cookStoreList.Count - 1];
        int count = cook_store.cookStoreData.MenuCount;
        if(count > 0)
        {
            ExportCookMenu cook_menu = cook_store.cookStoreData.menuDataList[count - 1];
            if(cook_menu.IsUnlock == true && cook_menu.IsClear == false)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsUserMenuBuyCheck()
    {
        if (cookStoreList == null || cookStoreList.Count == 0)
        {
            return false;
        }

        // True when the top store's current menu is uncleared and the player's coins cover its
        // FinalCost. When they don't, the menu UI is refreshed instead.
        UICookStore cook_store = cookStoreList[cookStoreList.Count - 1];
        UICookMenu cook_menu = cook_store.CurrentCookMenu;
        if (cook_menu != null && cook_menu.cookMenuData.IsClear == false)
        {
            if (appManager.UserItem.coin >= cook_menu.cookMenuData.FinalCost)
            {
                return true;
            }
            else
            {
                cook_menu.RefreshUI(false);
            }
        }
        return false;
    }

    public void ShowGeustCeremonyAll(bool is_play)
    {
        for (int i = 0; i < cookStoreList.Count; i++)
        {
            // Only stores that are active get the ceremony call.
            if (NGUITools.GetActive(cookStoreList[i]) == true)
            {
                cookStoreList[i].ShowGeustCeremony(is_play);
            }
        }
    }

    public IEnumerator UserMenuBuyCheck()
    {
        UICookStore cook_store = CurrentCookeStore;
        UICookMenu cook_menu = CurrentCookeMenu;
        // cook_menu is captured once. The loop starts a forced purchase when that menu is
        // uncleared and affordable: wait 1 s, focus the store, wait 1 s, show the notice, wait
        // ZoomScaleMax (1.5) seconds, then click the menu. That click reaches OnAddStoreMenu,
        // which clears the flow flag and ends the loop.
        if(cook_store != null && cook_menu != null)
        {
            do
            {
                if (IsForceMenuBuyFlow == false && cook_menu.cookMenuData.IsClear == false && appManager.UserItem.coin >= cook_menu.cookMenuData.FinalCost)
                {
                    IsForceMenuBuyFlow = true;
                    IsForceMenuBuyComplete = false;

                    yield return new WaitForSeconds(1f);
                    SetCameraZoomInFocus(cook_store.trans_cache, 0.25f);

                    yield return new WaitForSeconds(1f);
                    cook_menu.RefreshUI(false);
                    cook_menu.MenuBuyNotiAnimation(true);
                    yield return new WaitForSeconds(ZoomScaleMax);
                    SoundManager sound_manager = UnitySingleton<SoundManager>.Instance;
                    sound_manager.PlayButtonClick();
                    cook_store.OnClickMenu(cook_menu);
                }

                yield return null;
            } while (IsForceMenuBuyFlow == true);
        }

        // Both flags are reset however the coroutine ends.
        IsForceMenuBuyFlow = false;
        IsForceMenuBuyComplete = false;
        yield break;
    }

    public void ScreenCaptureTower(Action<Texture2D> onComplete)
    {
        SoundManager sound_manager = UnitySingleton<SoundManager>.Instance;
        sound_manager.PlayEFT(SoundClip.CAMERA_TAKE, 1.0f);
        // The texture goes to onComplete first, and then a popup showing it is pushed; the popup
        // pops itself on its message.
        StartCoroutine(ScreenCaptureTower(captureCamera, (screen_shot) =>
        {
            if (onComplete != null)
            {
                onComplete(screen_shot);
            }

            UIPopupTowerScreen popup = (UIPopupTowerScreen)UIPopupBase.Push("ui_popup_towerscreen");
            popup.SetTowerScreen(screen_shot);
            popup.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
            };
        }));
    }

    public IEnumerator ScreenCaptureTower(Camera targetCamera, Action<Texture2D> onComplete)
    {
        // The background is moved to the TowerBG layer so it can be rendered in a pass of its own.
        int change_layer = LayerMask.NameToLayer("TowerBG");
        LayerChangeChild(trans_bg, change_layer);

        int targetWidth = 1024;
        int targetHeight = 1024;

        float ScreenX = Screen.width;
        float ScreenY = Screen.height;
        float ScreenResolution = ScreenX / ScreenY;
        int pixelHeight = ui_root.activeHeight;
        // The texture height is the UI root's active height and the width follows the screen
        // aspect: 1920×1080 with height 1280 gives floor(1280 × 1.777…) = 2275.
        int pixelWidth = Mathf.FloorToInt((pixelHeight * ScreenResolution));

        targetWidth = pixelWidth;
        targetHeight = pixelHeight;

        yield return new WaitForEndOfFrame();
        RenderTexture renderTexture = new RenderTexture(targetWidth, targetHeight, 24);
        targetCamera.targetTexture = renderTexture;

        Transform trans_title = ui_tower_title.transform;
        Vector3 world_top = trans_title.TransformPoint(0, ui_tower_title.height + 50, 0);
        Vector3 world_bottom = trans_content.position;
        Vector3 world_height = world_top - world_bottom;

        targetCamera.cullingMask = 1 << LayerMask.NameToLayer("TowerBG");
        // The sizes below are set on the field captureCamera while Render is called on the
        // parameter; the public wrapper passes the same camera for both.
        captureCamera.orthographicSize = (float)targetHeight / (float)ui_root.activeHeight;
        // First pass, background only: with size height/activeHeight (1 here), the camera sits so
        // its bottom edge meets the content origin.
        captureCamera.transform.position = trans_content.position + new Vector3(0, captureCamera.orthographicSize);
        targetCamera.Render();

        // Second pass, UI only: frames from the content origin to 50 units above the title's top,
        // with a minimum half-height of 1.
        captureCamera.orthographicSize = world_height.y * 0.5f;
        if (captureCamera.orthographicSize < 1.0f)
        {
            captureCamera.orthographicSize = 1.0f;
            world_height.y = 2.0f;
        }
        captureCamera.transform.position = trans_content.position + (world_height * 0.5f);
        targetCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
        targetCamera.Render();

        RenderTexture.active = renderTexture;
        // Pixels are read from the active render texture into an RGB24 texture. The camera and the
        // active target are then reset and the render texture destroyed.
        Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new UnityEngine.Rect(0, 0, targetWidth, targetHeight), 0, 0);
        screenShot.Apply();

        targetCamera.targetTexture = null;
        RenderTexture.active = null;

        GameObject.Destroy(renderTexture);

        if (onComplete != null)
        {
            onComplete(screenShot);
        }
    }

    /// <summary>
    /// Recursively sets the layer on the whole subtree; a null parent ends that branch.
    /// </summary>
    void LayerChangeChild(Transform parent, int layer)
    {
        if (parent == null)
        {
            return;
        }

        parent.gameObject.layer = layer;

        for (int i = 0; i < parent.childCount; i++)
        {
            Transform trans = parent.GetChild(i);
            LayerChangeChild(trans, layer);
        }
    }
}
