/*
 * Turns the GameObject this component is on into a free-flying viewer camera and toggles the
 * visibility of scene objects found by tag. Each frame, Update runs mouse handling, then keyboard
 * movement, then the floor and object visibility checks, and finally quits on Escape. Mouse drags
 * are measured from the position saved on the button-down frame, so rotation and panning rely on
 * that capture happening first. The floor and tagged-object arrays are looked up on first use and
 * then cached, so objects tagged after that lookup are never included.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    protected Transform _camTransform;
    protected float _keyAdjust = 0.05f;
    protected float _mouseSensitive = 90; // マウス操作のスピードに関わる

    /// <summary>
    /// Mouse position and camera pitch/yaw saved when the right button goes down; each drag frame
    /// recomputes the rotation from these values instead of adding up per-frame changes.
    /// </summary>
    private Vector3 _startMousePosRotation;
    private Vector3 _presentCamRotation;

    protected float _mouseScrollAdjust = 0.03f;
    
    protected float _mouseMoveAdjust = 0.3f;
    private Vector3 _startMousePosMove;
    
    protected GameObject[] _floors;

    protected GameObject[] _3d_data;
    /// <summary>
    /// Index of the only visible entry in _3d_data; -1 means every entry is shown.
    /// </summary>
    protected int _3d_data_now = -1;

    // Start is called before the first frame update
    void Start()
    {
        _camTransform = gameObject.transform;
        
        // Scales step sizes by screen width relative to 1980 pixels; at 990 pixels wide,
        // _keyAdjust becomes 0.05 * 990 / 1980 = 0.025.
        _keyAdjust = 0.05f * Screen.width / 1980;
        _mouseScrollAdjust = 0.03f * Screen.width / 1980;
        _mouseMoveAdjust = 0.3f * Screen.width / 1980;
    }

    void Update()
    {
        cameraMoveByMouse();
        cameraMoveByKey();
        floorShow();
        objectShow();
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    protected void cameraMoveByMouse()
    {
        // 右クリックをした瞬間
        if (Input.GetMouseButtonDown(1))
        {
            _startMousePosRotation = Input.mousePosition;
            _presentCamRotation.x = this._camTransform.transform.eulerAngles.x;
            _presentCamRotation.y = this._camTransform.transform.eulerAngles.y;
        }

        // 右クリックをしている間
        if (Input.GetMouseButton(1))
        {
            // Drag is a fraction of the screen, and the axes cross over: vertical drag changes
            // pitch (x) and horizontal drag changes yaw (y). Dragging right by half the width
            // gives -0.5, which at sensitivity 90 turns yaw by -45 degrees from its start. Roll is
            // forced to 0.
            float horizonDir = (_startMousePosRotation.x - Input.mousePosition.x) / Screen.width;
            float verticalDir = (_startMousePosRotation.y - Input.mousePosition.y) / Screen.height;
            float horizonRotationDir = _presentCamRotation.x + verticalDir * this._mouseSensitive;
            float verticalRotationDir = _presentCamRotation.y + horizonDir * this._mouseSensitive;
            this._camTransform.rotation = Quaternion.Euler(horizonRotationDir, verticalRotationDir, 0);
        }

        // 左クリックをした瞬間
        if (Input.GetMouseButtonDown(0))
        {
            _startMousePosMove = Input.mousePosition;
        }

        // 左クリックをしている間
        if (Input.GetMouseButton(0))
        {
            // Panning uses the offset from the press point on every frame, not a per-frame delta,
            // so holding the mouse still away from that point keeps the camera drifting. Vertical
            // mouse motion moves along forward, not up.
            float horizonDir = (_startMousePosMove.x - Input.mousePosition.x) / Screen.width;
            float verticalDir = (_startMousePosMove.y - Input.mousePosition.y) / Screen.height;
            _camTransform.position -= this._camTransform.right * horizonDir * _mouseMoveAdjust;
            _camTransform.position -= this._camTransform.forward * verticalDir * _mouseMoveAdjust;
        }

        // マウスホイールの回転量に応じてカメラを上下に動かす
        float scroll = Input.mouseScrollDelta.y;
        // The double negation moves the camera along its own up axis in the scroll direction; one
        // scroll notch at 1980 width raises it by 0.03.
        _camTransform.position -= - this._camTransform.up * scroll * _mouseScrollAdjust;
    }

    protected void cameraMoveByKey()
    {
        // Movement adds up in a copy that is written back once. Letter keys move five times
        // farther per frame than arrow or page keys, and opposing keys held together cancel out.
        Vector3 cam_pos = _camTransform.position;
        
        // ＋ & − ボタン
        if (Input.GetKey(KeyCode.D))
        {
            cam_pos += _camTransform.right * _keyAdjust * 5;
        }
        if (Input.GetKey(KeyCode.A))
        {
            cam_pos -= _camTransform.right * _keyAdjust * 5;
        }
        if (Input.GetKey(KeyCode.E))
        {
            cam_pos += _camTransform.up * _keyAdjust * 5;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            cam_pos -= _camTransform.up * _keyAdjust * 5;
        }
        if (Input.GetKey(KeyCode.W))
        {
            cam_pos += _camTransform.forward * _keyAdjust * 5;
        }
        if (Input.GetKey(KeyCode.S))
        {
            cam_pos -= _camTransform.forward * _keyAdjust * 5;
        }

        // 矢印ボタン
        if (Input.GetKey(KeyCode.RightArrow))
        {
            cam_pos += _camTransform.right * _keyAdjust;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            cam_pos -= _camTransform.right * _keyAdjust;
        }
        if (Input.GetKey(KeyCode.PageUp))
        {
            cam_pos += _camTransform.up * _keyAdjust;
        }
        if (Input.GetKey(KeyCode.PageDown))
        {
            cam_pos -= _camTransform.up * _keyAdjust;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            cam_pos += _camTransform.forward * _keyAdjust;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            cam_pos -= _camTransform.forward * _keyAdjust;
        }
        
        // 位置に反映
        _camTransform.position = cam_pos;
    }

    protected void floorShow()
    {
        if (_floors == null)
        {
            _floors = GameObject.FindGameObjectsWithTag("floor");
        }
        
        // H and F act on every frame the key is held; if both are held, F wins because it runs
        // second.
        if (Input.GetKey(KeyCode.H))
        {
            foreach (var obj in _floors) obj.SetActive(false);
        }
        if (Input.GetKey(KeyCode.F))
        {
            foreach (var obj in _floors) obj.SetActive(true);
        }
    }
    
    /// <summary>
    /// Edge flags so that holding N or B steps only once per press; each flag clears on a frame
    /// when its key is up.
    /// </summary>
    private bool n_pushflag;
    private bool b_pushflag;
    protected void objectShow()
    {
        if (Input.GetKey(KeyCode.N))
        {
            if(!n_pushflag)
            {
                n_pushflag = true;
                
                objectShowSub(true);
            }
        }
        else
        {
            n_pushflag = false;
        }
        if (Input.GetKey(KeyCode.B))
        {
            if(!b_pushflag)
            {
                b_pushflag = true;
                
                objectShowSub(false);
            }
        }
        else
        {
            b_pushflag = false;
        }
    }

    /// <summary>
    /// Cycles a state through -1 (all shown) and 0 to Length-1 (only that entry shown), with
    /// wraparound. With 3 objects, N steps -1,0,1,2,-1 and B steps -1,2,1,0,-1.
    /// </summary>
    protected void objectShowSub(bool bNext)
    {
        if (_3d_data == null)
        {
            _3d_data = GameObject.FindGameObjectsWithTag("3d_data");
        }

        // With no tagged objects the index stays unchanged and nothing is toggled.
        if (_3d_data.Length == 0)
        {
            return;
        }
        
        //作っているすべての物表示
        if (bNext)
        {
            _3d_data_now++;
            if (_3d_data_now >= _3d_data.Length)
            {
                _3d_data_now = -1;
            }
        }
        else
        {
            _3d_data_now--;
            if (_3d_data_now < -1)
            {
                _3d_data_now = _3d_data.Length - 1;
            }
        }
        
        if (_3d_data_now == -1)
        {
            foreach (var obj in _3d_data) obj.SetActive(true);
            return;
        }
        
        //一個だけ表示
        for (int i = 0; i < _3d_data.Length; i++)
        {
            if (i != _3d_data_now)
            {
                _3d_data[i].SetActive(false);
            }
        }

        // The chosen entry is activated after the loop, which skipped it, so it ends up visible
        // even if it had been hidden.
        _3d_data[_3d_data_now].SetActive(true);
    }
}
