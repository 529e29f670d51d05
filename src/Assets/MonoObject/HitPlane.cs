/*
 * Places a plane instantiated from a prefab through a voxel centre, turned toward the X, Y or Z
 * axis, starting in the Y state.
 */
using UnityEngine;

public class HitPlane {
	private GameObject gameObjectOfView;
	private IntVector3 position;
	
	
	public HitPlane( IntVector3 position, GameObject prefab ) {
		gameObjectOfView = Object.Instantiate( prefab ) as GameObject;
		setPlaneState( BeMode.Y );
		Position = position;
	}
	
	
	// 平面はこのボクセルの中心を通る
	public IntVector3 Position {
		get {
			return position;
		}
		set {
			position = value;
			gameObjectOfView.transform.position = position.ToVector3();
		}
	}
	public bool Visible {
		get {
			return gameObjectOfView.renderer.enabled;
		}
		set {
			gameObjectOfView.renderer.enabled = value;
		}
	}
	
	
	public void setPlaneState( BeMode m ) {
		// X turns the plane 90 degrees about z and Z turns it 90 degrees about x, both from the
		// unrotated Y state; any other mode keeps the current rotation.
		switch( m ) {
		case BeMode.X:
			gameObjectOfView.transform.rotation = Quaternion.Euler( 0.0f, 0.0f, 90.0f );
			break;
		case BeMode.Y:
			gameObjectOfView.transform.rotation = Quaternion.identity;
			break;
		case BeMode.Z:
			gameObjectOfView.transform.rotation = Quaternion.Euler( 90.0f, 0.0f, 0.0f );
			break;
		}
	}
}
