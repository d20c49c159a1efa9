/*
 * Follows a target from behind a separate pivot object, smoothing the pivot's movement and adding
 * a fading noise shake. Each LateUpdate moves cameraTarget toward the target and places the camera
 * at offset plus any shake. It then aims the camera at the pivot and steps the field of view
 * toward a value chosen from the screen ratio. Cameras.AddShake writes the shake fields, and the
 * static Cameras registry enables or disables this component.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public GameObject target;
    public float lerpFactor;
    public GameObject cameraTarget;

    public Vector3 offset;
    [HideInInspector]
    public Vector3 sourceOffset;

    public Vector3 targetOffset;
    [HideInInspector]
    public Vector3 sourceTargetOffset;
    public float height;

    [Header("Testing")]
    public bool flatten = true;
    public bool useMinMax = true;
    public float[] minMax = {-20f, 12f};

    private Camera camera;
    private float targetFov = 60f;
    private float deltaTime;

    [Header("Shake")]
    public bool shakeLookAt = true;
    [HideInInspector]
    public float shakeMaxTime = 0.3f;
    [HideInInspector]
    public Vector3 shakeOffset = Vector3.zero;
    [HideInInspector]
    public float shakeTimer = 0f;
    [HideInInspector]
    public Vector3 shakeStart = Vector3.zero;
    private float speed = 30f;
    public float shakeMultiplier = 1f;
    

    private void Awake()
    {
        camera = gameObject.GetComponent<Camera>();

        // Every camera creates a pivot with this same name. The camera's localPosition is later
        // set from offset, so after ResetToParent offset is measured from its parent.
        cameraTarget = new GameObject("Camera1Target");
        gameObject.transform.ResetToParent(cameraTarget);

        // About one sixtieth: the pivot covers that fraction of the remaining distance each frame.
        // It is not scaled by frame time, so the follow speed depends on frame rate.
        lerpFactor = 0.01667f;

        offset = sourceOffset = new Vector3(5f, 25f, -12.5f);
        targetOffset = sourceTargetOffset = new Vector3(0f, 0f, 10f);

        SetFieldOfViewOnRatio(true);
        Cameras.Register(this);
        Cameras.Disable(this);
    }

    private void LateUpdate()
    {
        deltaTime = Time.deltaTime;
        UpdateFollow();
    }

    private void UpdateFollow()
    {
        lerpFactor = Mathf.Min(1f, lerpFactor);

        if (target != null)
        {
            Vector3 _targetPosition = flatten ? target.transform.position.SetY(height) : target.transform.position;

            if (useMinMax)
            {   
                // Clamps X into minMax, e.g. a target at x = 30 gives 12 and one at x = -25 gives
                // -20.
                _targetPosition.x = Mathf.Min(minMax[1], Mathf.Max(minMax[0], _targetPosition.x)); 
            }

            cameraTarget.transform.position = Vector3.Lerp(cameraTarget.transform.position, _targetPosition, lerpFactor);
            // Z is overwritten after the lerp, so only X and Y are smoothed. Z sits targetOffset.z
            // ahead of the target on every frame.
            cameraTarget.transform.position = cameraTarget.transform.position.SetZ(target.transform.position.z + targetOffset.z);
        }

        float _offsetX;
        float _offsetY;
        float _offsetZ;
        Vector3 _additionalOffset = Vector3.zero;

        if (Settings.video.screenShake && shakeTimer < shakeMaxTime)
        {
            //First offset
            shakeTimer += deltaTime;
            // Shake progress runs from 0 to 1 over shakeMaxTime, and the amplitude fades as 1 -
            // _lerp. At 0.15 s of a 0.3 s shake, the amplitude is half of shakeOffset.
            float _lerp = Mathf.Min(1f, shakeTimer / shakeMaxTime);
            float _targetOffset = 1f - _lerp;
            float _x = speed * _lerp;

            float _shakeOffsetX1 = shakeStart.x + _x;
            float _shakeOffsetY1 = shakeStart.y + _x;
            float _shakeOffsetZ1 = shakeStart.z + _x;

            // Perlin output near 0..1 is mapped to about -1..1. The random shakeStart gives each
            // shake its own stretch of noise.
            _offsetX = (Mathf.PerlinNoise(_shakeOffsetX1, 0f) * 2f) - 1f;
            _offsetY = (Mathf.PerlinNoise(0f, _shakeOffsetY1) * 2f) - 1f;
            _offsetZ = (Mathf.PerlinNoise(0f, _shakeOffsetZ1) * 2f) - 1f;

            _offsetX *= shakeOffset.x * _targetOffset;
            _offsetY *= shakeOffset.y * _targetOffset;
            _offsetZ *= shakeOffset.z * _targetOffset;
            
            _additionalOffset += gameObject.transform.right * _offsetX;
            _additionalOffset += gameObject.transform.up * _offsetY;
            _additionalOffset += gameObject.transform.forward * _offsetZ;
        }

        gameObject.transform.localPosition = offset + _additionalOffset;

        if (shakeLookAt)
        {
            gameObject.transform.LookAt(cameraTarget.transform.position + _additionalOffset);
        }
        else
        {
            gameObject.transform.LookAt(cameraTarget.transform.position);
        }

        SetFieldOfViewOnRatio(false);
    }

    public void InstaSet()
    {
        InstaSet(Vector3.zero);
    }

    public void InstaSet(Vector3 anAdditionalOffset)
    {
        //Do the LateUpdate once without lerping to move to target without lerping
        float _lerp = lerpFactor;
        lerpFactor = 1f;
        // Runs a full update with a lerp of 1, so the pivot jumps to the target; a running shake
        // also advances by the current frame time. The translate afterwards moves the pivot in its
        // own space, and later frames lerp X and Y back toward the target.
        LateUpdate();
        lerpFactor = _lerp;
        cameraTarget.transform.Translate(anAdditionalOffset);
    }

    private void SetFieldOfViewOnRatio(bool anInstant)
    {
        float _ratio = Screen.width / (float)Screen.height;

        if (_ratio <= 0.6667f)
        {
            targetFov = 70f;
        }
        else
        {
            targetFov = 60f;
        }

        if (anInstant)
        {
            camera.fieldOfView = targetFov;
            return;
        }

        if (camera.fieldOfView != targetFov)
        {
            if (camera.fieldOfView <= targetFov) //Increment
            {
                // Steps 0.7 degrees per frame, so going from 60 to 70 takes 15 frames.
                camera.fieldOfView = Mathf.Min(targetFov, camera.fieldOfView + 0.7f);
            }
            else //Decrement
            {
                camera.fieldOfView = Mathf.Max(targetFov, camera.fieldOfView - 0.7f);
            }
        }
    }

    public void DestroyCamera()
    {
        Destroy(cameraTarget);
        Destroy(gameObject);
    }
}
