using System.Collections;
#if UNITY_5_4_OR_NEWER
using UnityEngine.SceneManagement;
#endif
using UnityEngine;

public class TouchControls : MonoBehaviour
{
    private static TouchControls s_instance = null;

    public static TouchControls Instance { get { return s_instance; } }

    public bool IsLookAllowed { get; set; }

    public float minPitch = -45.0f;
    public float maxPitch = 45.0f;
    public float sensYaw = 1.0f;
    public float sensPitch = 1.0f;
    public bool useGyroLook = false;
    private float pitch;
    private float yaw;

    // Press/Touch
    private float pressStartTime = float.MaxValue;
    private Vector3 m_tapCoordinates = new Vector3(0.0f, 0.0f, 0.0f);

    // Track a single touch as a direction control.
    private bool m_hasMoved = false;
    private float m_touchPressDelay = 0.15f;
    private float m_touchDistanceSqr;
    private Crosshair3D m_crosshair;
    private Coroutine inputCoroutine;

    void Start()
    {
        yaw = this.transform.localEulerAngles.y;
        pitch = this.transform.localEulerAngles.x;
        inputCoroutine = StartCoroutine(UpdateInput());
        s_instance = this;

        m_crosshair = GameObject.FindObjectOfType<Crosshair3D>();

        IsLookAllowed = true;
    }

    private IEnumerator UpdateInput()
    {
        if (!Input.touchSupported)
        {
            yield break;
        }

        while (true)
        {
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    m_hasMoved = false;
                    pressStartTime = Time.time;

                    m_tapCoordinates = new Vector3(touch.position.x, touch.position.y, Camera.main.nearClipPlane);

                    if (m_crosshair != null)
                        m_crosshair.UpdateCameraRay();
                }
                else if (touch.phase == TouchPhase.Moved && (touch.deltaPosition.sqrMagnitude > 16f || Time.time - pressStartTime > m_touchPressDelay))
                {
                    if (!useGyroLook && IsLookAllowed)
                    {
                        m_hasMoved = true;

                        m_tapCoordinates = new Vector3(touch.position.x, touch.position.y, Camera.main.nearClipPlane);

                        if (m_crosshair == null || !m_crosshair.IsGrabbed)
                        {
                            float fovScale = Camera.main.fieldOfView / 60f;
                            float deltaYaw = -touch.deltaPosition.x * sensYaw * Time.unscaledDeltaTime * fovScale;
                            float deltaPitch = (Game.instance.InvertControls ? 1 : -1) * touch.deltaPosition.y * sensPitch * Time.unscaledDeltaTime * fovScale;
                            yaw = MathEsc.WrapAngle180(yaw + deltaYaw);
                            pitch = Mathf.Clamp(pitch - deltaPitch, minPitch, maxPitch);
                            transform.localEulerAngles = new Vector3(-pitch, yaw, 0.0f);
                        }
                    }
                }
            }
            else if (Input.touchCount> 1)
            {
                if (SceneManager.GetActiveScene().name != "title")
                {
                    Touch touch1 = Input.GetTouch(0);
                    Touch touch2 = Input.GetTouch(1);

                    if (touch2.phase == TouchPhase.Began)
                    {
                        m_touchDistanceSqr = (touch2.position - touch1.position).sqrMagnitude;
                    }
                    else if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
                    {
                        float currTouchDistance = (touch2.position - touch1.position).sqrMagnitude;
                        float touchDistanceDelta = currTouchDistance - m_touchDistanceSqr;
                        Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView - touchDistanceDelta * .00005f, 10, 60);
                        m_touchDistanceSqr = currTouchDistance;
                    }
                }
            }
            else
            {
                pressStartTime = float.MaxValue;
                if (m_crosshair != null)
                    m_crosshair.SetCrosshairGrabbed(false);
            }

            if (useGyroLook)
            {
                transform.Rotate(-Input.gyro.rotationRateUnbiased.x * 1.5f, -Input.gyro.rotationRateUnbiased.y * 1.5f, Input.gyro.rotationRateUnbiased.z * 1.5f);
            }

            yield return Util.WaitForEndOfFrame;
        }
    }

    public bool IsPress
    {
        get { return !m_hasMoved && Input.touchCount == 1; }
    }

    public Vector3 ScreenTapPosition
    {
        get { return m_tapCoordinates; }
    }

    public void ToggleInvertControls()
    {
        Game.instance.InvertControls = !Game.instance.InvertControls;
    }

    void OnDestroy()
    {
        if (inputCoroutine != null)
        {
            StopCoroutine(inputCoroutine);
            inputCoroutine = null;
        }
        s_instance = null;
    }
}
