/*
 * Moves the player object under one touch or mouse pointer each frame and runs a slow-motion
 * effect: lifting the finger eases Time.timeScale toward 0.1 and enables the UI raycasters, and
 * touching again restores normal speed and disables them. The saved "controltype" picks the
 * scheme. With 0, the object steers toward the pointer. With 1, the object is dragged by the
 * offset captured at touch-down. Positions are clamped to the GeneralData ranges, with x widened
 * by limitCameraPositionX, and in arena mode the camera pans sideways within that same limit. PVP
 * and arena skip slow motion and hide the pause button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PlayerTouchControl : MonoBehaviour
{
    /// <summary>
    /// Selects mouse input instead of touch input in Update; OnEnable resets it to false.
    /// </summary>
    private bool isTest;
    /// <summary>
    /// Pointer-to-object offset for the drag scheme; it is recomputed after each clamp, so the
    /// object stays pinned at an edge and moves back as soon as the finger turns.
    /// </summary>
    private Vector2 DistanceToFinger;

    private Vector2 touchPos;
    private Transform m_transform;
    private Camera m_camera;

    /// <summary>
    /// True while threadSlowMotion holds normal speed after an item use; it makes OnSlowMotion
    /// return early.
    /// </summary>
    bool useItems;

    public static PlayerTouchControl instance;

    [HideInInspector]
    public bool stopSlowMotion;

    public Image bt_shied,bt_bomb,bt_helpbox,bt_skillRankA;
    public GameObject bt_pause;
    public GraphicRaycaster graphicRaycaster;

    private Transform tfCamera;
    private float cameraPosX;
    private const float cameraPosY = 0;
    private Vector3 posCamera;

    private float speedMove = 0.5f;

    /// <summary>
    /// The steering target sits half a unit above the pointer; speedMove above caps the step at 0.5
    /// units per frame, not scaled by deltaTime.
    /// </summary>
    private Vector2 delta_position = Vector2.up * 0.5f;

    private WaitForSeconds wait4effect = new WaitForSeconds(1.5f);
    
    private float speedFollow = 0.05f;

    /// <summary>
    /// Overwritten in Start; it widens the horizontal clamp and bounds the arena camera pan.
    /// </summary>
    private float limitCameraPositionX = 0.8f;

    private void Awake()
    {
        instance = this;

        m_transform = transform;
        m_camera = Camera.main;

        // Needs CameraShake.instance assigned before this Awake runs; arena mode moves that
        // object's transform.
        tfCamera = CameraShake.instance.transform;
    }

    void Start()
    {
        if (StaticVariable.playmode == PlayMode.ARENA) GeneralData.ScreenRangeX = GeneralData.ScreenRangeY * 0.75f;

        // Example: ScreenRangeY 5 and aspect 0.5625 in arena give ScreenRangeX 3.75 and a limit of
        // 3.75 - 2.8125 = 0.9375.
        limitCameraPositionX = GeneralData.ScreenRangeX - GeneralData.ScreenRangeY * Camera.main.aspect;

        if (StaticVariable.playmode != PlayMode.PVP_MODE && StaticVariable.playmode != PlayMode.ARENA) bt_pause.SetActive(true);
        else bt_pause.SetActive(false);
    }

    private void OnEnable()
    {
        StaticVariable.isPause = false;
        isTest = false;

        // A missing key gives 0, the steering scheme.
        StaticVariable.TouchControlType = PlayerPrefs.GetInt("controltype");

        if (StaticVariable.TouchControlType == 1)
        {
            touchPos = m_camera.ScreenToWorldPoint(Input.mousePosition);
            DistanceToFinger = m_transform.position - (Vector3)touchPos;
        }

        if (StaticVariable.TouchControlType == 1)
        {
            touchPos = m_camera.ScreenToWorldPoint(Input.mousePosition);
            DistanceToFinger = m_transform.position - (Vector3)touchPos;
        }

        if(StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA) 
        {
            bt_pause.SetActive(false);
        }
    }

    void DisableItems()
    {
        // With the raycasters off, UI on those canvases takes no pointer hits while the player is
        // moving.
        graphicRaycaster.enabled = false;

        if (VELDANIA.PVP.RealTimePVPManager.instance != null) VELDANIA.PVP.RealTimePVPManager.instance.graphicRaycaster.enabled = false;
    }

    void LoadStatusItems()
    {
        graphicRaycaster.enabled = true;
        if (VELDANIA.PVP.RealTimePVPManager.instance != null) VELDANIA.PVP.RealTimePVPManager.instance.graphicRaycaster.enabled = true;
    }

    void Update()
    {
        if(StaticVariable.playmode == PlayMode.ARENA)
        {
            // The target x is the object's x scaled by limit/ScreenRangeX, so an object at the
            // range edge pulls the camera to the limit; a Lerp factor of 0.05 closes 5% of the gap
            // each frame.
            tfCamera.position = Vector3.Lerp(tfCamera.position, new Vector3(m_transform.position.x / (GeneralData.ScreenRangeX / limitCameraPositionX), 0, tfCamera.position.z), speedFollow);

            posCamera = tfCamera.position;
            cameraPosX = posCamera.x;
            cameraPosX = Mathf.Clamp(cameraPosX, -limitCameraPositionX, limitCameraPositionX);
            posCamera.x = cameraPosX;
            tfCamera.position = posCamera;
        }

        if (StaticVariable.TouchControlType == 0)
        {
            if (isTest)
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    if (Input.GetMouseButtonDown(0) && StaticVariable.isPause == false)
                    {
                        OffSlowMotion();
                    }

                    if (Input.GetMouseButtonUp(0) && StaticVariable.isPause == false)
                    {
                        OnSlowMotion();
                    }

                    if (Input.GetMouseButton(0) && StaticVariable.isPause == false)
                    {
                        if (Time.timeScale != 1)
                        {
                            OffSlowMotion();
                        }

                        touchPos = m_camera.ScreenToWorldPoint(Input.mousePosition);
                        // x may reach the screen range plus the camera limit; y is held to the
                        // plain range.
                        touchPos.x = Mathf.Clamp(touchPos.x, -GeneralData.ScreenRangeX - limitCameraPositionX, GeneralData.ScreenRangeX + limitCameraPositionX);
                        touchPos.y = Mathf.Clamp(touchPos.y, -GeneralData.ScreenRangeY, GeneralData.ScreenRangeY);

                        m_transform.position = Vector3.MoveTowards(m_transform.position, ((Vector2)touchPos + delta_position), speedMove);
                    }
                }
            }
            else
            {
                // Only the first touch is read; other fingers are ignored.
                if (Input.touchCount == 0) return;

                Touch finger = Input.GetTouch(0);

                // A touch over UI neither moves the object nor changes slow motion.
                if (!EventSystem.current.IsPointerOverGameObject(finger.fingerId))
                {
                    if (finger.phase == TouchPhase.Began && StaticVariable.isPause == false)
                    {
                        OffSlowMotion();
                    }

                    if (finger.phase == TouchPhase.Ended && StaticVariable.isPause == false)
                    {
                        OnSlowMotion();
                    }

                    if (finger.phase == TouchPhase.Moved && StaticVariable.isPause == false)
                    {
                        if (Time.timeScale != 1)
                        {
                            OffSlowMotion();
                        }
                    }

                    // Unlike the mouse path, this runs in every phase, Stationary and Ended
                    // included.
                    touchPos = m_camera.ScreenToWorldPoint(finger.position);
                    touchPos.x = Mathf.Clamp(touchPos.x, -GeneralData.ScreenRangeX - limitCameraPositionX, GeneralData.ScreenRangeX + limitCameraPositionX);
                    touchPos.y = Mathf.Clamp(touchPos.y, -GeneralData.ScreenRangeY, GeneralData.ScreenRangeY);

                    m_transform.position = Vector3.MoveTowards(m_transform.position, ((Vector2)touchPos + delta_position), speedMove);
                }
            }
        }
        else
        {
            if (isTest)
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    if (Input.GetMouseButtonDown(0) && StaticVariable.isPause == false)
                    {
                        OffSlowMotion();

                        touchPos = m_camera.ScreenToWorldPoint(Input.mousePosition);
                        DistanceToFinger = m_transform.position - (Vector3)touchPos;
                    }

                    if (Input.GetMouseButtonUp(0) && StaticVariable.isPause == false)
                    {
                        OnSlowMotion();
                    }

                    if (Input.GetMouseButton(0) && StaticVariable.isPause == false)
                    {
                        if (Time.timeScale != 1)
                        {
                            OffSlowMotion();
                        }

                        touchPos = m_camera.ScreenToWorldPoint(Input.mousePosition);

                        // Example: with ScreenRangeY 5, pointer y 4.6 and offset 0.8, y clamps to
                        // 5; the next line then shrinks the offset to 0.4, so moving down responds
                        // at once.
                        m_transform.position = new Vector2(Mathf.Clamp(touchPos.x + DistanceToFinger.x, -GeneralData.ScreenRangeX - limitCameraPositionX, GeneralData.ScreenRangeX + limitCameraPositionX), Mathf.Clamp(touchPos.y + DistanceToFinger.y, -GeneralData.ScreenRangeY, GeneralData.ScreenRangeY));

                        DistanceToFinger = m_transform.position - (Vector3)touchPos;
                    }
                }
            }
            else
            {
                if (Input.touchCount == 0) return;

                Touch finger = Input.GetTouch(0);

                if (!EventSystem.current.IsPointerOverGameObject(finger.fingerId))
                {
                    // Touch-down restores normal speed and captures a new offset, so the object
                    // keeps its distance from wherever the finger lands.
                    if (finger.phase == TouchPhase.Began && StaticVariable.isPause == false)
                    {
                        OffSlowMotion();

                        touchPos = m_camera.ScreenToWorldPoint(finger.position);
                        DistanceToFinger = m_transform.position - (Vector3)touchPos;
                    }

                    if (finger.phase == TouchPhase.Ended && StaticVariable.isPause == false)
                    {
                        OnSlowMotion();
                    }

                    if (finger.phase == TouchPhase.Moved && StaticVariable.isPause == false)
                    {
                        if (Time.timeScale != 1)
                        {
                            OffSlowMotion();
                        }

                        touchPos = m_camera.ScreenToWorldPoint(finger.position);

                        m_transform.position = new Vector2(Mathf.Clamp(touchPos.x + DistanceToFinger.x, -GeneralData.ScreenRangeX - limitCameraPositionX, GeneralData.ScreenRangeX + limitCameraPositionX), Mathf.Clamp(touchPos.y + DistanceToFinger.y, -GeneralData.ScreenRangeY, GeneralData.ScreenRangeY));

                        DistanceToFinger = m_transform.position - (Vector3)touchPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Update calls this on release with false; passing true first holds normal speed for
    /// wait4effect. In PVP and arena only the raycasters are re-enabled and time scale is left
    /// unchanged.
    /// </summary>
    public void OnSlowMotion(bool value = false)
    {
        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            LoadStatusItems();
            return;
        }

        if (stopSlowMotion) return;
        if (useItems) return;
        // Stopping any running slowdown keeps two coroutines from writing timeScale at once.
        StopAllCoroutines();

        LoadStatusItems();

        StartCoroutine(threadSlowMotion(value));
    }

    public void OffSlowMotion()
    {
        StopAllCoroutines();
        useItems = false;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;

        DisableItems();
    }

    IEnumerator threadSlowMotion(bool bUseItems)
    {
        if (bUseItems)
        {
            // OffSlowMotion clears this flag and stops the coroutine, so a touch cuts the hold
            // short.
            useItems = bUseItems;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            // WaitForSeconds runs on scaled time; since timeScale was just set to 1, this lasts
            // 1.5 s.
            yield return wait4effect;
            useItems = !bUseItems;
        }

        while (Time.timeScale > 0.1f)
        {
            // Each frame closes 3.5% of the gap to 0.1, so 1.0 becomes 0.9685. fixedDeltaTime
            // shrinks with it, keeping physics at 50 steps per real second.
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0.1f, 0.035f);
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            yield return null;
        }
    }
}
