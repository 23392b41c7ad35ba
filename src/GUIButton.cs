/*
 * Turns a GUITexture into a clickable button that is polled through UpdateState, which tests the
 * mouse against a screen-space box built from m_Position, m_width and m_height and returns the
 * button's ID, m_FocusID, CLICKDISABLE or -1. SetState swaps the texture from m_ButtonSkin by
 * state index and rebuilds the size and pixel inset, so the skin array needs one texture per state
 * from NORMAL to DISABLE. A freeze disables the button for m_FreezeTime seconds and draws the
 * countdown on a second texture. A turn-out animation grows the button from zero size after a
 * delay, and the button accepts no input until it finishes. The position setters and
 * MoveToTargetPos keep the viewport transform and the screen-space m_Position in step.
 */
using UnityEngine;

public class GUIButton : MonoBehaviour
{
    /// <summary>
    /// Returned by UpdateState when the cursor is over the button but no click counted this frame;
    /// it is negative so callers can tell it apart from click IDs of zero or above.
    /// </summary>
    public const int m_FocusID = -2;
    /// <summary>
    /// Returned when a click lands on a button whose m_Activ is false.
    /// </summary>
    public const int CLICKDISABLE = -3;    //disable button.
    /// <summary>
    /// The values double as indices into m_ButtonSkin in SetState. NULL is the starting value, so
    /// the first SetState(NORMAL) in Awake is never skipped as a repeat.
    /// </summary>
    protected enum StateID
    {
        ///buttons state.
        NULL = -1,
        NORMAL = 0,
        FOCUS = 1,
        ACTIV = 2,
        DISABLE = 3,
    };


    /// <summary>
    /// Holds one texture per StateID from NORMAL (0) to DISABLE (3); Awake, SetScale and the
    /// turn-out animation size the button from element 0.
    /// </summary>
    public Texture[] m_ButtonSkin;
    public Texture m_TimerSkinPrefab;

    protected GUITexture m_TimerSkin;

    public int m_ID = 0;
    public bool m_Activ = true;
    public bool m_CenterAlign = false;
    public bool m_IsRealsedButton = false;    //if true button will active no matter mouse down or up,but pressed button have more priority.
    public bool m_PressedButton = false;      //this button will activ while you press down the mouse button, not after up.
    public bool m_CanFreeze = false;
    public bool m_IsFreeze = false;
    /// <summary>
    /// Seconds left in the current freeze; it counts down in UpdateState and drives the fill of the
    /// timer skin.
    /// </summary>
    protected float m_FreezeTimer = 0.0f;
    public float m_FreezeTime = 5.0f;

    /// <summary>
    /// Set through SetOnActiv; it keeps the button drawn as ACTIV after the cursor leaves and stops
    /// hovering from switching it to FOCUS.
    /// </summary>
    protected bool m_OnActiv = false;
    internal bool m_IsShow = true;
    internal float m_Scale = 1.0f;
    internal Transform m_transform;
    /// <summary>
    /// Viewport z of the button, stored so MoveToTargetPos can restore the draw depth after it
    /// moves the transform.
    /// </summary>
    protected float m_layer = 0;

    public bool m_TurnOutAnimation = false;
    /// <summary>
    /// Current size of the turn-out growth, rising from 0 up to m_Scale.
    /// </summary>
    protected float m_TurnOutStartScale = 0.0f;
    public float m_TurnOutDelay = 0.0f;  //in seconds;
    protected float m_TurnOutDelayTimer = 0.0f;
    ///speed of a second to complete the turn out.
    public float m_TurnOutSpeed = 1.0f;

    /// <summary>
    /// Screen-space pixel position of the transform, used as the origin of the hit test in
    /// UpdateState.
    /// </summary>
    protected Vector3 m_Position;
    internal Vector3 m_TargetPos;
    protected Vector3 m_OldPos;
    /// <summary>
    /// Flat x-y distance from the start point to the target, set by SetScreenTargetPos; the move
    /// ends once the button has covered about this much.
    /// </summary>
    protected float m_OldDist = 0.0f;
    ///it will move to target like a lerp, the speed will reduce when closer to target.

    internal float m_width;
    internal float m_height;
    /// <summary>
    /// While false, UpdateState ignores input; the turn-out animation clears it until the growth
    /// completes.
    /// </summary>
    protected bool m_IsLive = true;
    protected StateID m_state = StateID.NULL;

    public Vector3 Postion
    {
        get { return m_Position; }
    }

    // Use this for initialization
    void Awake()
    {
        SetState(StateID.NORMAL);
        m_transform = transform;
        // A GUITexture's transform position is in viewport units from 0 to 1, so it is converted
        // to pixels to match Input.mousePosition.
        m_Position = Camera.main.ViewportToScreenPoint(m_transform.position);
        m_width = m_ButtonSkin[0].width;
        m_height = m_ButtonSkin[0].height;
    }
    // Use this for initialization
    void Start()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Arms the turn-out delay; with the animation on, the button stays unresponsive until
    /// UpdateTurnOutAnimation finishes growing it.
    /// </summary>
    public virtual void Ini()
    {
        m_TurnOutDelayTimer = m_TurnOutDelay;
        if (m_TurnOutAnimation)
        {
            m_IsLive = false;
        }
    }

    /// <summary>
    /// Only freezable buttons that have a prefab get the countdown overlay. The overlay is placed
    /// one unit of z above the button so it draws on top, and it is sized at once.
    /// </summary>
    public virtual void CreateTimerSkin()
    {
        if (m_TimerSkinPrefab == null || !m_CanFreeze)
            return;
        m_TimerSkin = Core.CreateGUITexture(m_TimerSkinPrefab,m_Scale,false).GetComponent<GUITexture>();
        Vector3 pos = m_transform.position;
        pos.z += 1;
        m_TimerSkin.transform.position = pos;

        UpdateTimerSkin();
    }
    public virtual void UpdateTimerSkin()
    {
        if (m_TimerSkinPrefab == null || !m_CanFreeze)
            return;
        if (m_FreezeTime > 0)
        {
            // Fraction of the freeze still remaining; for example, 2.5 of 5 seconds gives 0.5. The
            // inset starts at the top edge with a negative height, so the overlay covers the top
            // half and shrinks toward the top as time runs out.
            float persent = m_FreezeTimer / m_FreezeTime;
            if (!m_CenterAlign)
            {
                m_TimerSkin.pixelInset = new Rect(0, 0 + m_height, m_width, -m_height * persent);
            }
            else
            {
                m_TimerSkin.pixelInset = new Rect(0 - m_width * 0.5f, 0 + m_height * 0.5f, m_width, -m_height * persent);
            }

        }
    }

    /// <summary>
    /// The order of checks matters. A hidden or not-yet-live button returns -1 at once, and a
    /// frozen one counts down and returns -1 until the freeze ends. Only after that is the mouse
    /// tested.
    /// </summary>
    public int UpdateState()
    {
        int result = -1;
        if (!m_IsShow||!m_IsLive)
            return result;

        if (m_IsFreeze)
        {
            // If m_IsFreeze is on with no time left, for example when it was set in the inspector,
            // SetFreeze(true) refills the timer and disables the button. When m_CanFreeze is false
            // that call does nothing, and the mouse is tested on this same frame.
            if (m_FreezeTimer <= 0)
            {
                SetFreeze(true);
            }

            if (m_FreezeTimer > 0)
                m_FreezeTimer -= Time.deltaTime;
            UpdateTimerSkin();
            // When the countdown reaches zero, the button unfreezes and goes on to the mouse test
            // this frame; otherwise it returns -1.
            if (m_FreezeTimer <= 0)
            {
                m_FreezeTimer = 0.0f;
                SetFreeze(false);
            }
            else
                return result;
        }

        float posx = 0;
        float posy = 0;
        bool anyclick = false;
        posx = (int)Input.mousePosition.x;
        posy = (int)Input.mousePosition.y;
        // Chooses which mouse event counts as a click: the button held (true every frame while
        // down), the button released, or by default the button just pressed. m_PressedButton wins
        // if both flags are set.
        if (m_PressedButton)
            anyclick = Input.GetMouseButton(0);
        else if (m_IsRealsedButton)
            anyclick = Input.GetMouseButtonUp(0);
        else
            anyclick = Input.GetMouseButtonDown(0);

        float numx=m_Position.x;
        float numy = m_Position.y;
        float width = m_width;
        float height = m_height;
        // With center alignment, m_Position is the middle of the button, so the box is shifted
        // back by half its size. For example, a button centered at (400,300) with size 100x50
        // spans x 350-450 and y 275-325.
        if (m_CenterAlign)
        {                       
            numx = m_Position.x - m_width*0.5f;
            numy = m_Position.y - m_height*0.5f;
            width = m_width;
            height = m_height;
        }
        if ((posx >= numx) && posx <= numx + width && posy >= numy && posy <= numy + m_height)
        {
            // Hovering shows FOCUS unless SetOnActiv is holding the button in ACTIV.
            if (m_Activ && !m_OnActiv)
                SetState(StateID.FOCUS);

            if (anyclick)
            {

                if (m_Activ)
                {
                    // A click sets ACTIV for display only and leaves m_OnActiv unchanged, so on
                    // the next frame hovering shows FOCUS again and leaving shows NORMAL.
                    SetState(StateID.ACTIV);
                    return m_ID;
                }
                else
                    return CLICKDISABLE;
            }
            // Hovering without a click reports m_FocusID, even for an inactive button.
            return m_FocusID;
        }
        else
        {
            // Leaving the box restores ACTIV or NORMAL; an inactive button keeps its current
            // texture.
            if (m_Activ)
            {
                if (m_OnActiv)
                    SetState(StateID.ACTIV);
                else
                    SetState(StateID.NORMAL);
            }
        }
        return result;
    }

    /// <summary>
    /// Repeated states return early, so the texture and inset are rebuilt only on a change. The
    /// size comes from that state's skin times m_Scale, and a centered button gets an inset shifted
    /// by half its size so the transform position marks its middle.
    /// </summary>
    protected void SetState(StateID state)
    {
        if (m_state == state)
            return;
        m_state = state;
        guiTexture.texture = m_ButtonSkin[(int)m_state];
        m_width = m_ButtonSkin[(int)m_state].width * m_Scale;
        m_height = m_ButtonSkin[(int)m_state].height * m_Scale;
        if (!m_CenterAlign)
            guiTexture.pixelInset = new Rect(0, 0, m_width, m_height);
        else
            guiTexture.pixelInset = new Rect(0-m_width*0.5f, 0-m_height*0.5f, m_width, m_height);
    }

    /// set to freeze, this will make the button disable.
    /// After timmer is not 0, this will turn off the freeze.
    public virtual void SetFreeze(bool isfreeze)
    {
        // Does nothing unless m_CanFreeze is set. Both directions reload m_FreezeTimer with
        // m_FreezeTime; freezing also drops any held ACTIV state, and unfreezing makes the button
        // active again.
        if (!m_CanFreeze)
            return;

        if (isfreeze)
        {
            SetState(StateID.DISABLE);
            m_OnActiv = false;
            m_Activ = false;

        }
        else
        {
            SetState(StateID.NORMAL);
            m_Activ = true;
        }
        m_IsFreeze = isfreeze;
        m_FreezeTimer = m_FreezeTime;
    }

    ///set the postion by viewport position.
    public virtual void SetPosition(Vector3 viewportpos)
    {
        // Takes viewport coordinates, stores the matching screen point for hit tests, and records
        // the start point and depth used by MoveToTargetPos.
        m_transform.position = viewportpos;
        m_Position = Camera.main.ViewportToScreenPoint(m_transform.position);
        m_OldPos = m_transform.position;
        m_layer = m_transform.position.z;
    }
    //good for the GUITexture. It will change the setting of postion and the gui position.
    public virtual void SetScreenPosition(Vector3 screenpos)
    {
        // The screen point goes to viewport and back, so m_Position ends up as the same pixel
        // point; z passes through unchanged and becomes the stored layer.
        m_transform.position = Camera.main.ScreenToViewportPoint(screenpos);
        m_Position = Camera.main.ViewportToScreenPoint(m_transform.position);
        m_OldPos = m_transform.position;
        m_layer = m_transform.position.z;
    }
    /// <summary>
    /// Stores the target in viewport units along with the x-y distance to it from the current
    /// position, ignoring z; MoveToTargetPos measures progress against that distance.
    /// </summary>
    public void SetScreenTargetPos(Vector3 screenpos)
    {
        ///set the target position with screen postion.
        m_TargetPos = Camera.main.ScreenToViewportPoint(screenpos);
        Vector3 pos1 = m_transform.position;
        pos1.z = 0;
        Vector3 pos2 = m_TargetPos;
        pos2.z = 0;
        m_OldDist = Vector3.Distance(pos1, pos2);
    }
    /// Make the button move to the target position,and it will change all the parameter with the move.
    /// return true if the moving is completed.
    public virtual bool MoveToTargetPos()
    {
        // Meant to be called every frame until it returns true.
        bool iscomplete = false;
        ///preserve the layer.
        Vector3 pos = m_transform.position;
        pos.z = m_layer;
        m_transform.position = pos;

        Vector3 pos1 = m_transform.position;
        pos1.z = 0;
        Vector3 pos2 = m_OldPos;
        pos2.z = 0;
        // Distance travelled so far in viewport x-y, measured from the start point held in
        // m_OldPos.
        float dist = Vector3.Distance(pos1, pos2);

        if (dist >= m_OldDist-0.1f)   //0.1f for a small offset.
        {
            // Snapping sets the exact target and clears m_OldDist, so any further call also snaps
            // and keeps returning true.
            m_transform.position = m_TargetPos;
            m_OldPos = m_transform.position;
            m_OldDist = 0;
            iscomplete = true;
            m_layer = m_transform.position.z;
        }
        else
        {
            // Steps toward the target at 2 viewport units per second by turning to face it, moving
            // along local forward, then clearing the rotation. At 60 frames per second each step
            // is about 0.033.
            m_transform.LookAt(m_TargetPos);
            m_transform.Translate(0, 0, 2.0f * Time.deltaTime);
            m_transform.eulerAngles = new Vector3();

            m_layer = m_transform.position.z;

            // Checked again after the step, this time with z included, so a step that reaches the
            // target distance ends the move on this frame.
            dist = Vector3.Distance(m_transform.position, m_OldPos);
            if (dist >= m_OldDist-0.1f)
            {
                m_transform.position = m_TargetPos;
                m_OldPos = m_transform.position;
                m_OldDist = 0;
                iscomplete = true;
            }
            else
            {
                Vector3 pos3 = m_transform.position;
                // While the button is still moving it is drawn at depth 10; the next call first
                // puts back the stored layer.
                pos3.z = 10;
                m_transform.position = pos3;
            }
        }

        // Keeps the hit-test position in step with the moved transform.
        m_Position = Camera.main.ViewportToScreenPoint(m_transform.position);
        return iscomplete;
    }

    /// <summary>
    /// With the turn-out animation on, the size is set to zero so the button starts invisible and
    /// UpdateTurnOutAnimation grows it toward m_Scale.
    /// </summary>
    public virtual void SetScale(float scale)
    {
        m_Scale = scale;
        if (!m_TurnOutAnimation)
        {
            m_width = m_ButtonSkin[0].width * scale;
            m_height = m_ButtonSkin[0].height * scale;
        }
        else
        {
            m_width = m_ButtonSkin[0].width * 0;
            m_height = m_ButtonSkin[0].height * 0;

        }
        if (!m_CenterAlign)
            guiTexture.pixelInset = new Rect(0, 0, m_width, m_height);
        else
            guiTexture.pixelInset = new Rect(0 - m_width * 0.5f, 0 - m_height * 0.5f, m_width, m_height);
    }

    /// Keeping in Update for turn on the button and it will wait the delay to turn on the show.
    public virtual void UpdateTurnOutAnimation()
    {
        // Stops once the growth has reached m_Scale, and pauses while the button is hidden.
        if (!m_TurnOutAnimation || m_TurnOutStartScale >= m_Scale||!m_IsShow)
            return;

        if (m_TurnOutDelayTimer > 0)
        {
            // The delay runs m_TurnOutSpeed times faster than real time; for example, a delay of 1
            // at speed 2 waits 0.5 seconds.
            m_TurnOutDelayTimer -= m_TurnOutSpeed * Time.deltaTime;
            if (m_TurnOutDelayTimer < 0)
                m_TurnOutDelayTimer = 0.0f;
            m_IsLive = false;
            return;
        }

        // Growth happens only while m_IsLive is false, which Ini, the delay or ResetTurnAnimation
        // sets.
        if (m_IsLive)
            return;
        // The scale grows by m_TurnOutSpeed per second, so reaching scale 1 at speed 1 takes one
        // second. The button accepts input only once the scale is clamped to m_Scale.
        m_TurnOutStartScale += m_TurnOutSpeed * Time.deltaTime;
        if (m_TurnOutStartScale >= m_Scale)
        {
            m_TurnOutStartScale = m_Scale;
            m_IsLive = true;
        }
        m_width = m_ButtonSkin[0].width * m_TurnOutStartScale;
        m_height = m_ButtonSkin[0].height * m_TurnOutStartScale;
        if (!m_CenterAlign)
            guiTexture.pixelInset = new Rect(0, 0, m_width, m_height);
        else
            guiTexture.pixelInset = new Rect(0 - m_width * 0.5f, 0 - m_height * 0.5f, m_width, m_height);
    }

    /// <summary>
    /// Rewinds the animation to zero size and restarts the delay; the empty inset hides the button
    /// until growth resumes.
    /// </summary>
    public void ResetTurnAnimation()
    {
        if (!m_TurnOutAnimation)
            return;
        m_TurnOutDelayTimer = m_TurnOutDelay;
        m_TurnOutStartScale = 0 ;
        m_IsLive = false;
        guiTexture.pixelInset = new Rect(0, 0, 0, 0);
        
    }

    /// <summary>
    /// Ignored during a freeze so the freeze keeps control of m_Activ. Enabling redraws NORMAL only
    /// if the button was inactive.
    /// </summary>
    public void SetActiv(bool isactiv)
    {
        if (m_IsFreeze)
            return;

        if (isactiv)
        {
            if (!m_Activ)
                SetState(StateID.NORMAL);
        }
        else
        {
            SetState(StateID.DISABLE);
        }

        m_Activ = isactiv;
    }

    /// <summary>
    /// Holds the ACTIV look; ignored for inactive or frozen buttons. Clearing it returns to NORMAL
    /// only if it was set.
    /// </summary>
    public virtual void SetOnActiv(bool isactiv)
    {
        if (!m_Activ || m_IsFreeze)
            return;
        if (isactiv)
        {

            SetState(StateID.ACTIV);

        }
        else
        {
            if (m_OnActiv)
                SetState(StateID.NORMAL);
        }
        m_OnActiv = isactiv;
    }

    /// <summary>
    /// Besides toggling the textures, m_IsShow stops UpdateState and the turn-out animation while
    /// the button is hidden.
    /// </summary>
    public virtual void Show(bool isshow)
    {
        if (isshow)
        {
            guiTexture.enabled = true;
            if (m_TimerSkin != null)
                m_TimerSkin.enabled = true;
        }
        else
        {
            guiTexture.enabled = false;
            if (m_TimerSkin != null)
                m_TimerSkin.enabled = false;
        }
        m_IsShow = isshow;
    }

    public float GetFreezeTimer()
    {
        return m_FreezeTimer;
    }
    /// <summary>
    /// Sets the countdown directly, with no clamping or check against m_FreezeTime.
    /// </summary>
    public void SetFreezeTimer(float timer)
    {
        m_FreezeTimer = timer;
    }

    public bool IsFreeze()
    {
        return m_IsFreeze;
    }

    /// <summary>
    /// Returns null if the instantiated prefab has no GUIButton component.
    /// </summary>
    public static GUIButton CreateButton(GameObject button_prefab, Vector3 position)
    {
        GameObject new_obj = (GameObject)Instantiate(button_prefab, position, Quaternion.identity);
        GUIButton new_button = new_obj.GetComponent<GUIButton>();
        return new_button;
    }
}
