/*
 * Tracks a box selection between two corner voxels and shows it with one box instantiated in
 * Start. setStartPosition puts both corners on one voxel, updateEndPosition moves the second
 * corner while it is unfixed, and setEndPosition fixes it; showRectZone draws a box of the
 * selection's size elsewhere. Corners are kept as given, so StartPosition and EndPosition take the
 * per-axis min and max.
 */
using UnityEngine;

public class SelectRectModel : MonoBehaviour {
	
	public GameObject prefabOfSelectRect;
	private GameObject objectOfSelectRect;
	
	private IntVector3 startCorner = IntVector3.Zero;
	private IntVector3 endCorner = IntVector3.Zero;
	private bool isSelectRectMode = false;
	private bool isEndFixed = false;
	
	
	void Start () {
		objectOfSelectRect = Instantiate( prefabOfSelectRect ) as GameObject;
		objectOfSelectRect.renderer.enabled = false;
	}
	
	
	// プロパティ //
	public bool IsSelectRectMode {
		get {
			return isSelectRectMode;
		}
		set {
			isSelectRectMode = value;
			// Turning the mode off hides the box; turning it on shows nothing.
			if( !value ) {
				Visible = false;
			}
		}
	}
	public bool Visible {
		get {
			return objectOfSelectRect.renderer.enabled;
		}
		set {
			objectOfSelectRect.renderer.enabled = value;
		}
	}
	// 各軸の小さい方の角
	public IntVector3 StartPosition {
		get {
			return new IntVector3( Mathf.Min(startCorner.X, endCorner.X), Mathf.Min(startCorner.Y, endCorner.Y), Mathf.Min(startCorner.Z, endCorner.Z) );
		}
	}
	// 各軸の大きい方の角
	public IntVector3 EndPosition {
		get {
			return new IntVector3( Mathf.Max(startCorner.X, endCorner.X), Mathf.Max(startCorner.Y, endCorner.Y), Mathf.Max(startCorner.Z, endCorner.Z) );
		}
	}
	
	
	public void setStartPosition( IntVector3 p ) {
		startCorner = p;
		endCorner = p;
		isEndFixed = false;
		isSelectRectMode = true;
		resetBox( StartPosition, EndPosition );
		Visible = true;
	}
	
	public void updateEndPosition( IntVector3 p ) {
		// Ignored outside a selection or after the end is fixed.
		if( isSelectRectMode && !isEndFixed ) {
			endCorner = p;
			resetBox( StartPosition, EndPosition );
		}
	}
	
	public void setEndPosition( IntVector3 p ) {
		endCorner = p;
		isEndFixed = true;
		resetBox( StartPosition, EndPosition );
	}
	
	// 貼り付け先に選択範囲の大きさの箱を表示する
	public void showRectZone( IntVector3 p ) {
		resetBox( p, p.plus( new IntVector3(EndPosition.X-StartPosition.X, EndPosition.Y-StartPosition.Y, EndPosition.Z-StartPosition.Z) ) );
		Visible = true;
	}
	
	
	/// <summary>
	/// Low (0,0,0) and high (2,0,1) give a 3 by 1 by 2 box times Scale, centred at (1, 0, 0.5)
	/// times Scale; sizes count both end voxels.
	/// </summary>
	private void resetBox( IntVector3 low, IntVector3 high ) {
		objectOfSelectRect.transform.position = (low.ToVector3() + high.ToVector3()) / 2.0f;
		objectOfSelectRect.transform.localScale = new Vector3( high.X-low.X+1, high.Y-low.Y+1, high.Z-low.Z+1 ) * IntVector3.Scale;
	}
}
