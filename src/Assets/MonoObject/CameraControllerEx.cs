/*
 * Orbit camera around the pivot m_lookAt at distance m_distance. Each frame it takes the mouse
 * delta since the previous frame: a right drag rotates, a middle drag pans and the wheel zooms.
 * Yaw and pitch are kept in [-180,180] and rebuilt into rotation and position.
 */
using UnityEngine;


public class CameraControllerEx : MonoBehaviour {
	
	/// <summary>
	/// Distance from camera to pivot along the view direction.
	/// </summary>
	private float m_distance;
	private float m_cameraAngleX;
	private float m_cameraAngleY;
	
	private Vector3 m_lookAt = new Vector3( 0, 0, 0 );
	private Vector3 m_mousePosition;
	
	private enum MouseButtonState
	{
		Normal = 0,
		LeftButtonDown,
		RightButtonDown,
		CenterButtonDown,
	}
	private MouseButtonState m_mouseButtonState;
	
	private GUIController gui;
	
	/// <summary>
	/// Reads the Euler angles back after aiming, so later rotations continue from this orientation.
	/// eulerAngles runs 0..360, so pitch is wrapped, e.g. 350 becomes -10. The distance is
	/// unchanged.
	/// </summary>
	public void LookAt( Vector3 pos ) {
		m_lookAt = pos;
		transform.LookAt( pos );
		Vector3 euler = transform.eulerAngles;
		m_cameraAngleX = euler.y;
		m_cameraAngleY = euler.x;
		if( 180.0f < m_cameraAngleY ) {
			m_cameraAngleY -= 360.0f;
		} else if( m_cameraAngleY < -180.0f ) {
			m_cameraAngleY += 360.0f;
		}
	}
	
	
	
	void Start () 
	{
		// The distance is the pivot's projection on the forward axis, e.g. a camera at (0,0,-10)
		// facing +z gives 10. The pivot is then reset to the point straight ahead at that
		// distance.
		Vector3 v = m_lookAt - transform.position;
		m_distance = Mathf.Abs( Vector3.Dot( v, transform.forward ) );
		LookAt( transform.position + transform.forward*m_distance );
		
		m_mouseButtonState = MouseButtonState.Normal;
		m_mousePosition = Input.mousePosition;
		
		
		
		gui = gameObject.GetComponent<GUIController>();
	}

	void Update () {
		// ボタン判定
		if( m_mouseButtonState == MouseButtonState.Normal ) {
			// While no button is held, the baseline tracks the pointer so the first drag frame has
			// no jump.
			m_mousePosition = Input.mousePosition;
		}
		
		if( Input.GetMouseButton(MouseButton.LEFT) ) {
			m_mouseButtonState = MouseButtonState.LeftButtonDown;
		} else if(Input.GetMouseButton(MouseButton.RIGHT) ) {
			m_mouseButtonState = MouseButtonState.RightButtonDown;
		} else if(Input.GetMouseButton(MouseButton.CENTER) ) {
			m_mouseButtonState = MouseButtonState.CenterButtonDown;
		} else {
			m_mouseButtonState = MouseButtonState.Normal;
		}
		
		// Shift with any button forces rotation; three touches rotate and two touches cancel.
		if( m_mouseButtonState != MouseButtonState.Normal ) {
			if( Input.GetKey(KeyCode.LeftShift) ) {
				m_mouseButtonState = MouseButtonState.RightButtonDown;
			}
			
			if( Input.touchCount == 3 ) {
				m_mouseButtonState = MouseButtonState.RightButtonDown;
			} else if ( Input.touchCount == 2 ) {
				m_mouseButtonState = MouseButtonState.Normal;
			}
		}
		
		// GUIが出てる間はマウスによるカメラ操作を無効化 //
		if( gui.isFileBrowserOn ) {
			
		}
		// カメラ制御     //
		else {
			if( m_mouseButtonState == MouseButtonState.CenterButtonDown ) {
				Vector3 v = Input.mousePosition - m_mousePosition;
				cameraMove( v );
			} else if( m_mouseButtonState == MouseButtonState.RightButtonDown ) {
				Vector3 v = Input.mousePosition - m_mousePosition;
				cameraRotate( v.x, v.y );
			}
			float zoom = Input.GetAxis("Mouse ScrollWheel");
			if( zoom != 0.0f ) {
				cameraZoom( zoom );
			}
		}
		m_mousePosition = Input.mousePosition;
	}
	
	/// <summary>
	/// Orthographic: each wheel unit changes the size by 30, with a minimum of 5. Perspective: the
	/// distance is divided by e^zoom (0.1 gives /1.105), with a minimum of 10. The camera is then
	/// placed back on its orbit.
	/// </summary>
	public void cameraZoom( float zoom ) {
		if( gameObject.camera.isOrthoGraphic ) {
			float delta = -zoom;
			gameObject.camera.orthographicSize += delta*30.0f;
			if( gameObject.camera.orthographicSize < 5.0f ) {
				gameObject.camera.orthographicSize = 5.0f;
			}
		} else {
			m_distance /= Mathf.Exp(zoom);
			if( m_distance < 10.0f ) {
				m_distance = 10.0f;
			}
		}
		transform.position = transform.rotation*(new Vector3( 0.0f, 0.0f, -m_distance )) + m_lookAt;
	}
	
	
	/// <summary>
	/// A drag across the full screen width turns the camera 180°; both axes are scaled by width. A
	/// single wrap assumes each frame's change is under 360°.
	/// </summary>
	public void cameraRotate( float x, float y ) {
		m_cameraAngleX += x*180.0f/Screen.width;
		m_cameraAngleY -= y*180.0f/Screen.width;
		
		if( 180.0f < m_cameraAngleX ) {
			m_cameraAngleX -= 360.0f;
		} else if( m_cameraAngleX < -180.0f ) {
			m_cameraAngleX += 360.0f;
		}
		
		if( 180.0f < m_cameraAngleY ) {
			m_cameraAngleY -= 360.0f;
		} else if( m_cameraAngleY < -180.0f ) {
			m_cameraAngleY += 360.0f;
		}
		
		transform.rotation = Quaternion.Euler( m_cameraAngleY, m_cameraAngleX, 0.0f );
		transform.position = transform.rotation*(new Vector3( 0.0f, 0.0f, -m_distance )) + m_lookAt;
	}
	
	/// <summary>
	/// Sets absolute yaw x, pitch y and roll z, then places the camera on the orbit.
	/// </summary>
	public void cameraAngle( float x, float y, float z ) {
		m_cameraAngleX = x;
		m_cameraAngleY = y;
		
		if( 180.0f < m_cameraAngleX ) {
			m_cameraAngleX -= 360.0f;
		} else if( m_cameraAngleX < -180.0f ) {
			m_cameraAngleX += 360.0f;
		}
		
		if( 180.0f < m_cameraAngleY ) {
			m_cameraAngleY -= 360.0f;
		} else if( m_cameraAngleY < -180.0f ) {
			m_cameraAngleY += 360.0f;
		}
		
		transform.rotation = Quaternion.Euler( m_cameraAngleY, m_cameraAngleX, z );
		transform.position = transform.rotation*(new Vector3( 0.0f, 0.0f, -m_distance )) + m_lookAt;
	}
	
	
	
	public void cameraMove( Vector3 deltaPos ) {
		float fov = camera.fieldOfView;
		
		// World units per pixel at the pivot's depth is 2·d·tan(fov/2)/pixelHeight; e.g. d=10, fov
		// 60 and 600 px give about 0.019. The negative sign moves the camera opposite to the drag.
		float calcH = -2.0f*m_distance*Mathf.Tan( 0.5f * fov * Mathf.Deg2Rad );
		float calcV = calcH / camera.pixelHeight;
		Vector3 v = (transform.rotation*deltaPos)*calcV;
		m_lookAt += v;
		// The pivot and the camera shift together, so the orientation and the distance are kept.
		transform.position += v;
	}
}
