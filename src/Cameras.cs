/*
 * Static registry of CameraScript instances. The first one registered becomes currentCameraScript,
 * and AddShake and Reset act on every registered camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class Cameras
{
    public static CameraScript currentCameraScript;
    public static List<CameraScript> allCameras;

    static Cameras()
    {
        allCameras = new List<CameraScript>();
    }

    public static CameraScript Create()
    {
        return Create(null);
    }

    public static CameraScript Create(GameObject aTarget)
    {
        GameObject go = Loader.LoadGameObject("Cameras/DefaultCamera_Prefab");
        go.name = "Camera" + (allCameras.Count + 1);

        // Adding the component to an active object runs its Awake at once, which registers the
        // camera and disables it. The name above uses the count from before that registration, so
        // the first camera is Camera1.
        CameraScript cs = go.AddComponent<CameraScript>();
        cs.target = aTarget;
        return cs;
    }

    public static void SetTarget(GameObject aTarget)
    {
        if (currentCameraScript != null)
        {
            currentCameraScript.target = aTarget;
            currentCameraScript.InstaSet(new Vector3(2f, 0f, 0f));
        }
    }

    public static void Enable()
    {
        Enable(currentCameraScript);
    }

    public static void Enable(CameraScript aCameraScript)
    {
        aCameraScript.enabled = true;
    }

    public static  void Disable()
    {
        Disable(currentCameraScript);
    }

    public static void Disable(CameraScript aCameraScript)
    {
        aCameraScript.enabled = false;
    }

    public static void Register(CameraScript aCamera)
    {
        if (allCameras.Count == 0)
        {
            currentCameraScript = aCamera;
        }
        allCameras.Add(aCamera);
    }

    public static void AddShake(float anOffset)
    {
        foreach (CameraScript camera in allCameras)
        {
            float _offset = anOffset * camera.shakeMultiplier;
            camera.shakeTimer = 0f;
            // Y stays zero, so shake moves the camera only along its right and forward axes.
            camera.shakeOffset = new Vector3(1f, 0f, 1f) * _offset;
            camera.shakeStart = new Vector3(UnityEngine.Random.Range(-1000f, 1000f), UnityEngine.Random.Range(-1000f, 1000f), UnityEngine.Random.Range(-1000f, 1000f));
        }
    }

    public static void Reset()
    {
        for (int i = allCameras.Count - 1; i >= 0; i--)
        {
            allCameras[i].DestroyCamera();
        }

        // currentCameraScript keeps pointing at the destroyed camera until another Register runs
        // on the emptied list.
        allCameras.Clear();
    }
}
