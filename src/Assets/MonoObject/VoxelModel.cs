/*
 * Ties a voxel's grid position and colour number to its instantiated view object; the constructor
 * places the view through reflesh.
 */
using UnityEngine;

public class VoxelModel {
	private GameObject gameObjectOfView;
	private IntVector3 position;
	private int numberOfColor;
	
	
	public VoxelModel( IntVector3 position, GameObject prefab ) {
		gameObjectOfView = Object.Instantiate( prefab ) as GameObject;
		this.position = position;
		reflesh();
	}
	
	
	public IntVector3 Position {
		get {
			return position;
		}
		set {
			// Only stores the value; the view moves at the next reflesh.
			position = value;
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
	public bool Clickable {
		get {
			return gameObjectOfView.collider.enabled;
		}
		set {
			gameObjectOfView.collider.enabled = value;
		}
	}
	public int NumberOfColor {
		get {
			return numberOfColor;
		}
	}
	public GameObject GameObjectOfView {
		get {
			return gameObjectOfView;
		}
	}
	
	
	// 位置と大きさを現在のScaleに合わせる
	public void reflesh() {
		gameObjectOfView.transform.position = position.ToVector3();
		gameObjectOfView.transform.localScale = Vector3.one * IntVector3.Scale;
	}
	
	public void setLayer( ObjectLayer l ) {
		gameObjectOfView.layer = (int)l;
	}
	
	public void setMaterial( ref Material m, int number ) {
		// Assigns this Material object itself, so later changes to its colour show on the voxel,
		// and records the colour number with it.
		gameObjectOfView.renderer.sharedMaterial = m;
		numberOfColor = number;
	}
}
