/*
 * Static helpers for index wrapping, Transform position tweaks, child removal, centering an NGUI
 * scroll view on a target, and rendering cameras into a Texture2D. The two centering methods share
 * their offset math and differ only in moving instantly or by spring. The capture coroutines must
 * be run through StartCoroutine and pass ownership of the new texture to their callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UtilityTools {

    public const int UI2DGUILayerID = 5;

    public static int GetLoopIndex(int index, int maxCount)
    {
        // C# % keeps the sign of the dividend, so negative results need one more maxCount: index
        // -1 with maxCount 5 gives -1 then 4, and 7 gives 2. A maxCount of zero throws
        // DivideByZeroException.
        index %= maxCount;
        if (index < 0)
        {
            index += maxCount;
        }

        return index;
    }

    public static void SetPositionX(this Transform trans, float x)
    {
        Vector3 pos = trans.position;
        pos.x = x;
        trans.position = pos;
    }

    public static void SetLocalPositionY(this Transform trans, float y)
    {
        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    public static void DestroyChild(Transform trans)
    {
        // Walks backwards so the indices of children not yet handled stay valid even if removal
        // happens immediately.
        for (int i = trans.childCount - 1; i >= 0; --i)
            NGUITools.Destroy(trans.GetChild(i).gameObject);
    }

    public static void ScrollOnCenter(UIScrollView scrollView, Transform target) {
        Transform panelTrans = scrollView.transform;

        Vector3[] scrollSphereCorners = scrollView.panel.worldCorners;
        // Corners 0 and 2 are opposite corners of the panel, so their midpoint is the view center.
        Vector3 scrollViewCenter = (scrollSphereCorners[2] + scrollSphereCorners[0]) * 0.5f;
        // Both points are converted into the panel's local space so the offset is measured in that
        // space.
        Vector3 targetPosition = panelTrans.InverseTransformPoint(target.position);
        Vector3 baseCenterPosition = panelTrans.InverseTransformPoint(scrollViewCenter);

        Vector3 offset = targetPosition - baseCenterPosition;
        if (!scrollView.canMoveHorizontally) offset.x = 0f;
        if (!scrollView.canMoveVertically) offset.y = 0f;

        // Moving by the negative offset brings the target onto the center; axes the view cannot
        // scroll were zeroed above, so they stay put.
        scrollView.MoveRelative(-offset);
    }

    public static void ScrollOnCenterSpring(UIScrollView scrollView, Transform target, float strength=8f) {
        Transform panelTrans = scrollView.transform;

        Vector3[] scrollSphereCorners = scrollView.panel.worldCorners;
        Vector3 scrollViewCenter = (scrollSphereCorners[2] + scrollSphereCorners[0]) * 0.5f;
        Vector3 targetPosition = panelTrans.InverseTransformPoint(target.position);
        Vector3 baseCenterPosition = panelTrans.InverseTransformPoint(scrollViewCenter);

        Vector3 offset = targetPosition - baseCenterPosition;
        if (!scrollView.canMoveHorizontally) offset.x = 0f;
        if (!scrollView.canMoveVertically) offset.y = 0f;

        // Aims at the same end point that ScrollOnCenter jumps to, but reaches it over time at the
        // given strength.
        SpringPanel.Begin(scrollView.gameObject, panelTrans.localPosition - offset, strength);
    }

    public static IEnumerator ScreenCaptureCamera(Camera targetCamera, int targetWidth, int targetHeight, Action<Texture2D> onComplete)
    {
        // Waits until the frame's rendering is complete before rendering and reading pixels.
        yield return new WaitForEndOfFrame();

        RenderTexture _tempRT = new RenderTexture(targetWidth, targetHeight, 24);
        targetCamera.targetTexture = _tempRT;
        targetCamera.Render();
        RenderTexture.active = _tempRT;

        Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);
        // ReadPixels copies from the active RenderTexture, which is why it was set just before.
        screenShot.ReadPixels(new Rect(0, 0, targetWidth, targetHeight), 0, 0);
        screenShot.Apply();

        // Target textures are cleared before the temporary texture is destroyed, so the camera no
        // longer points at it.
        targetCamera.targetTexture = null;
        RenderTexture.active = null; // added to avoid errors
        UnityEngine.Object.Destroy(_tempRT);

        if (onComplete != null) {
            onComplete(screenShot);
        }
    }

    public static IEnumerator ScreenCaptureCamera(List<Camera> cameraList, int targetWidth, int targetHeight, Action<Texture2D> onComplete) {
        yield return new WaitForEndOfFrame();

        RenderTexture _tempRT = new RenderTexture(targetWidth, targetHeight, 24);
        // Every camera renders into the same texture in list order, so later cameras draw over
        // what earlier ones left, subject to their clear flags.
        for (int i = 0; i < cameraList.Count; ++i) {
            cameraList [i].targetTexture = _tempRT;
            cameraList [i].Render();
        }
        RenderTexture.active = _tempRT;

        Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, targetWidth, targetHeight), 0, 0);
        screenShot.Apply();

        for (int i = 0; i < cameraList.Count; ++i) {
            cameraList [i].targetTexture = null;
        }
        RenderTexture.active = null; // added to avoid errors
        UnityEngine.Object.Destroy(_tempRT);

        if (onComplete != null) {
            onComplete(screenShot);
        }
    }
}
