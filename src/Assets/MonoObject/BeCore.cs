/*
 * Runs a voxel editor each frame. It tracks the mouse, raycasts against one of three physics
 * layers chosen by the current mode to place the selection cursor, and turns clicks and Ctrl,
 * Shift and key combinations into edits on VoxelsController. The messages each edit returns go to
 * UndoRedoController, and undo and redo replay them through doAsMultiMessages. In the X, Y and Z
 * modes the hit plane marks the slice being edited, and it moves to each clicked cell. Start must
 * run before Update or any public method, because it fetches the sibling components and creates
 * the cursor, the hit plane and the gizmos.
 */
using UnityEngine;
using System.Collections.Generic;


public struct MouseButton
{
    /// <summary>
    /// Button indices as passed to Unity's Input.GetMouseButton calls.
    /// </summary>
    static public int LEFT = 0;
    static public int RIGHT = 1;
    static public int CENTER = 2;
}



public class BeCore : MonoBehaviour {
	
	
	private BeMode mode;
	private SliceShowOption sliceOption;
	private GUIController gui;
	private ColorPalletModel colorPallet;
	private VoxelsController voxelsController;
	private UndoRedoController UndoRedo;
	
	
	public GameObject prefabOfSelectOne;
	private VoxelModel selectOne;
	private SelectRectModel selectRect;
	/// <summary>
	/// Stays null until the first copy; paste hands it to VoxelsController as it is.
	/// </summary>
	private Dictionary<IntVector3,int> copyClipBoard;
	/// <summary>
	/// Last mouse position seen, so raycasts run only on frames where the mouse has moved.
	/// </summary>
	private Vector3 mousePotision;
	/// <summary>
	/// Screen position at right-button press; release compares against it so that a drag does not
	/// pick a colour.
	/// </summary>
	private Vector3 rightClickPosition;
	
	
	public GameObject prefabOfHitPlane;
	private HitPlane hitPlane;
	
	/// <summary>
	/// Single-bit layer masks (256 = 1&lt;&lt;8, 512 = 1&lt;&lt;9, 1024 = 1&lt;&lt;10), so each
	/// raycast tests exactly one layer.
	/// </summary>
	private int maskOfHitPlaneLayer = 256;
	private int maskOfVoxelLayer = 512;
	private int maskOfSpaceLayer = 1024;
	
	public GameObject prefabOfAxisX;
	public GameObject prefabOfAxisY;
	public GameObject prefabOfAxisZ;
	private GameObject objectOfAxisX;
	private GameObject objectOfAxisY;
	private GameObject objectOfAxisZ;
	
	public GameObject prefabOfRuler;
	private GameObject objectOfRulerXY;
	private GameObject objectOfRulerXZ;
	private GameObject objectOfRulerZY;
	
	
	
	
	// プロパティ //
	public BeMode Mode {
		get {
			return mode;
		}
		// Unlike setMode, this setter neither moves the hit plane nor redraws the view.
		set {
			if( mode != value ) {
				mode = value;
			}
		}
	}
	public SliceShowOption SliceOption {
		get {
			return sliceOption;
		}
		// Redraws only on an actual change, using the current mode and slice position.
		set {
			if( sliceOption != value ) {
				sliceOption = value;
				voxelsController.resetView( mode, sliceOption, hitPlane.Position );
			}
		}
	}
	public IntVector3 SlicePosition {
		get {
			return hitPlane.Position;
		}
	}
	public IntVector3 SelectPosition {
		get {
			return selectOne.Position;
		}
	}
	public bool IsSelectedShow {
		get {
			return selectOne.Visible;
		}
	}
	
	
	
	/// <summary>
	/// In a slice mode the plane is shown; switching axis reorients it, while repeating the same
	/// mode with a delta shifts it, e.g. Y at (0,3,0) with delta (0,1,0) becomes (0,4,0). ADD and
	/// DEL hide the plane. The view is redrawn in every case.
	/// </summary>
	public void setMode( BeMode m, IntVector3 delta=null ) {
		switch( m ) {
		case BeMode.X:
		case BeMode.Y:
		case BeMode.Z:
			hitPlane.Visible = true;
			if( mode != m ) {
				hitPlane.setPlaneState( m );
			} else if( delta != null ) {
				hitPlane.Position = hitPlane.Position.plus(delta);
			}
			break;
		case BeMode.ADD:
		case BeMode.DEL:
			hitPlane.Visible = false;
			break;
		}
		mode = m;
		voxelsController.resetView( mode, sliceOption, hitPlane.Position );
	}
	
	
	
	
	
	/// <summary>
	/// Seconds since the middle button was last pressed.
	/// </summary>
	private float doubleClickOfCenterTimer;
	
	
	
	
	void Start () {
		mode = BeMode.Y;
		gui = gameObject.GetComponent<GUIController>();
		colorPallet = gameObject.GetComponent<ColorPalletModel>();
		voxelsController = gameObject.GetComponent<VoxelsController>();
		
		
		selectOne = new VoxelModel( new IntVector3(0,0,0), prefabOfSelectOne );
		selectOne.Visible = false;
		selectRect = gameObject.GetComponent<SelectRectModel>();
		hitPlane = new HitPlane( new IntVector3(0, 0, 0), prefabOfHitPlane );
		
		objectOfAxisX = Instantiate( prefabOfAxisX ) as GameObject;
		objectOfAxisY = Instantiate( prefabOfAxisY ) as GameObject;
		objectOfAxisZ = Instantiate( prefabOfAxisZ ) as GameObject;
		objectOfRulerXY = Instantiate( prefabOfRuler ) as GameObject;
		objectOfRulerXZ = Instantiate( prefabOfRuler ) as GameObject;
		objectOfRulerZY = Instantiate( prefabOfRuler ) as GameObject;
		// Turns each ruler copy to lie in its own plane: XY unrotated, XZ tipped 90° about X, ZY
		// turned -90° about Y.
		objectOfRulerXY.transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f, 0.0f) );
		objectOfRulerXZ.transform.rotation = Quaternion.Euler(new Vector3(90.0f,0.0f, 0.0f) );
		objectOfRulerZY.transform.rotation = Quaternion.Euler(new Vector3(0.0f,-90.0f, 0.0f) );
		resetGizmosPosition();
		
		
		UndoRedo = new UndoRedoController();
		
		
		
		doubleClickOfCenterTimer = 0.0f;
	}
	
	
	
	void Update () {
		// A pointer within the leftmost 160 pixels hides the cursor and skips picking.
		if( Input.mousePosition.x < 160.0f ) {
			selectOne.Visible = false;
		} else if( mousePotision != Input.mousePosition ) {
			if( mode==BeMode.X || mode==BeMode.Y || mode==BeMode.Z ) {
				selectHitPlane();
			} else if( mode == BeMode.ADD ) {
				selectSpace();
			} else if( mode == BeMode.DEL ) {
				selectVoxel();
			}
			mousePotision = Input.mousePosition;
			
			// While a rectangle selection is active, its end corner follows the cursor.
			if( selectRect.IsSelectRectMode ) {
				selectRect.updateEndPosition( selectOne.Position );
			}
		}
		
		// Escape cancels rectangle selection.
		if( Input.GetKey(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Escape) )
		{
			selectRect.IsSelectRectMode = false;
		}
		
		
		if( selectRect.IsSelectRectMode ) {
			if( Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) )
			{
				// Copies before cutting, so the clipboard holds the voxels that the cut then
				// removes; Ctrl+C copies only.
				if( Input.GetKeyUp(KeyCode.X) ) {
					selectRect.setEndPosition( selectOne.Position );
					copyClipBoard = voxelsController.copy( selectRect.StartPosition, selectRect.EndPosition );
					UndoRedo.addMessages( voxelsController.cut( selectRect.StartPosition, selectRect.EndPosition ) );
				} else if ( Input.GetKeyUp(KeyCode.C) )	{
					selectRect.setEndPosition( selectOne.Position );
					copyClipBoard = voxelsController.copy( selectRect.StartPosition, selectRect.EndPosition );
				}
			} else {
				// G fills the rectangle; Delete or Backspace clears it without touching the
				// clipboard.
				if( Input.GetKeyUp(KeyCode.G) ) {
					UndoRedo.addMessages( voxelsController.fill( selectRect.StartPosition, selectRect.EndPosition ) );
				} else if( Input.GetKeyUp(KeyCode.Delete) || Input.GetKeyUp(KeyCode.Backspace) ) {
					UndoRedo.addMessages( voxelsController.cut( selectRect.StartPosition, selectRect.EndPosition ) );
				}
			}
			
		} else {
			if( Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				// Ctrl+V pastes at the cursor. Holding Ctrl without V previews the rectangle, and
				// releasing Ctrl hides it.
				if( Input.GetKeyUp(KeyCode.V) ) {
					UndoRedo.addMessages( voxelsController.paste( selectOne.Position, copyClipBoard ) );
				} else {
					selectRect.showRectZone( selectOne.Position );
				}
			} else {
				selectRect.Visible = false;
			}
		}
		
		
		
		
		// Runs every frame, so at a middle release it holds the time since the last middle press.
		doubleClickOfCenterTimer += Time.deltaTime;
		
		// Empty branch: no clicks are handled while the file browser is open or the last pointer x
		// is under 160.
		if( gui.isFileBrowserOn || mousePotision.x < 160.0f ) {
		} else if(selectOne.Visible) {
			if( Input.GetMouseButtonUp(MouseButton.LEFT) ) {
				// Shift+left sets the rectangle start; the next plain left click fixes the end and
				// copies; otherwise the click edits the voxel under the cursor.
				if( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) {
					selectRect.setStartPosition( selectOne.Position );
				} else if( selectRect.IsSelectRectMode ) {
					selectRect.setEndPosition( selectOne.Position );
					copyClipBoard = voxelsController.copy( selectRect.StartPosition, selectRect.EndPosition );
				} else {
					clickAndChangeStateOfSelect();
				}
			} else if( Input.GetMouseButtonDown(MouseButton.RIGHT) )
			{
				rightClickPosition = Input.mousePosition;
			} else if( Input.GetMouseButtonUp(MouseButton.RIGHT) )
			{
				// Picks a colour only if the mouse did not move between press and release.
				if( rightClickPosition == Input.mousePosition ) {
					int voxelColorNum = getVoxelColorNumber();
					// -1 means no colour was found, so the palette selection is kept.
					if( voxelColorNum == -1 ) {
						
					} else {
						colorPallet.NumberOfSelectColor = voxelColorNum;
					}
				}
			} else if( Input.GetMouseButtonUp(MouseButton.CENTER) ) {
				// Recentres the camera when the middle button is released within 0.3 s of its
				// press.
				if( doubleClickOfCenterTimer<0.3f ) {
					gameObject.GetComponent<CameraControllerEx>().LookAt( selectOne.Position.ToVector3() );
				}
			} else if( Input.GetMouseButtonDown(MouseButton.CENTER) )
			{
				doubleClickOfCenterTimer = 0.0f;
			}
		}
	}
	
	
	private void selectHitPlane()
	{
		Ray pointer2DimentionalScreen = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;
		if(Physics.Raycast(pointer2DimentionalScreen, out hit, Mathf.Infinity, maskOfHitPlaneLayer))
		{
			selectOne.Visible = true;
			// The cursor goes to the cell that IntVector3 derives from the exact hit point on the
			// plane.
			selectOne.Position = new IntVector3(hit.point);
			selectOne.reflesh();
		} else {
			selectOne.Visible = false;
		}
	}
	
	
	private void selectVoxel() {
		Ray pointer2DimentionalScreen = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;
		if(Physics.Raycast(pointer2DimentionalScreen, out hit, Mathf.Infinity, maskOfVoxelLayer))
		{
			selectOne.Visible = true;
			// Uses the hit object's transform position, so the cursor snaps to that voxel's cell
			// rather than to the surface point.
			selectOne.Position = new IntVector3(hit.transform.position);
			selectOne.reflesh();
		} else {
			selectOne.Visible = false;
		}
	}
	
	/// <summary>
	/// In ADD mode the cursor sits on empty space, so this re-raycasts against the voxel layer to
	/// move the cursor onto a voxel before reading its colour; on a miss it reads at the current
	/// cursor. Any other mode returns -1.
	/// </summary>
	private int getVoxelColorNumber() {
		if( mode==BeMode.X || mode==BeMode.Y || mode==BeMode.Z || mode == BeMode.DEL)
		return voxelsController.getColorAt( selectOne.Position );
		
		else if( mode == BeMode.ADD ) {
			Ray pointer2DimentionalScreen = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(pointer2DimentionalScreen, out hit, Mathf.Infinity, maskOfVoxelLayer))
			{
				selectOne.Visible = true;
				selectOne.Position = new IntVector3(hit.transform.position);
				selectOne.reflesh();
			}
			return voxelsController.getColorAt( selectOne.Position );
		}
		else {
			return -1;
		}
	}
	
	private void selectSpace()
	{
		Ray pointer2DimentionalScreen = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;
		if(Physics.Raycast(pointer2DimentionalScreen, out hit, Mathf.Infinity, maskOfSpaceLayer))
		{
			selectOne.Visible = true;
			selectOne.Position = new IntVector3(hit.transform.position);
			selectOne.reflesh();
		} else {
			selectOne.Visible = false;
		}
	}
	
	
	
	private void clickAndChangeStateOfSelect()
	{
		IntVector3 p = selectOne.Position;
		
		UndoRedo.addMessage( voxelsController.clickVoxel(p) );
		// Moves the slice plane to the clicked cell, so the next slice edit starts there.
		hitPlane.Position = selectOne.Position;
	}
	
	
	
	
	/// <summary>
	/// Does nothing when there is no undo message; redo works the same way.
	/// </summary>
	public void undo() {
		if( UndoRedo.IsExistUndoMessage ) {
			voxelsController.doAsMultiMessages( UndoRedo.getUndoMassages() );
		}
	}
	public void redo() {
		if( UndoRedo.IsExistRedoMessage ) {
			voxelsController.doAsMultiMessages( UndoRedo.getRedoMassages() );
		}
	}
	
	
	public void newField() {
		// Clearing the field is recorded, so it can be undone.
		UndoRedo.addMessages( voxelsController.initBlocks() );
	}
	
	public void importBED( string path ) {
		UndoRedo.addMessages( voxelsController.loadMultiVoxels( BedImporter.loadFromBED(path) ) );
	}
	
	public void importBEP( string path ) {
		UndoRedo.addMessages( voxelsController.loadMultiVoxels( BepImporter.loadFromBEP(path) ) );
	}
	
	public void exportBED() {
		BedExporter.exportToSaveBED( voxelsController.getBlocks() );
	}
	
	/// <summary>
	/// Both VRML exports write "export.wrl" with cube shapes, so each overwrites the other's
	/// output.
	/// </summary>
	public void exportSingleShapeWRL() {
		ObjFileName objFileName = new ObjFileName();
		objFileName.name = ObjFileName.CUBE;
		Dictionary<IntVector3,VoxelModel> voxels;
		voxelsController.getBlocks( out voxels );
		VrmlExporter.VoxelsToSingleShapeVRMLFile( objFileName, ref voxels, "export.wrl" );
	}
	public void exportMultiShapeWRL() {
		ObjFileName objFileName = new ObjFileName();
		objFileName.name = ObjFileName.CUBE;
		Dictionary<IntVector3,VoxelModel> voxels;
		voxelsController.getBlocks( out voxels );
		VrmlExporter.VoxelsToMultiShapeVRMLFile( objFileName, ref voxels, "export.wrl" );
	}
	
	/// <summary>
	/// Works only in slice modes; ADD and DEL do nothing. The offset keeps only the slice-axis
	/// coordinate, e.g. in Y mode a plane at (2,5,7) gives (0,5,0).
	/// </summary>
	public void importPNG( string path ) {
		switch( mode ) {
		case BeMode.X:
		case BeMode.Y:
		case BeMode.Z:
			Dictionary<IntVector3,IntColor> voxelList = new Dictionary<IntVector3,IntColor>();
			
			if( mode == BeMode.X ) {
				voxelList = PngImporter.loadFromPNG( path, mode, new IntVector3(hitPlane.Position.X, 0, 0) );
			} else if( mode == BeMode.Y ) {
				voxelList = PngImporter.loadFromPNG( path, mode, new IntVector3(0, hitPlane.Position.Y, 0) );
			} else if( mode == BeMode.Z ) {
				voxelList = PngImporter.loadFromPNG( path, mode, new IntVector3(0, 0, hitPlane.Position.Z) );
			}
			
			UndoRedo.addMessages( voxelsController.loadMultiVoxels(voxelList) );
			break;
		}
	}
	
	public void changeVoxelSize( float size ) {
		// Scale is static, so it changes every IntVector3 conversion; the cursor, voxels and
		// gizmos are then rebuilt to match.
		IntVector3.Scale = size;
		
		selectOne.reflesh();
		voxelsController.reflesh();
		resetGizmosPosition();	
	}
	
	
	
	
	/// <summary>
	/// The X axis renderer stands for the state of all six gizmos.
	/// </summary>
	public bool IsRulersShow {
		get {
			return objectOfAxisX.renderer.enabled;
		}
		set {
			if( objectOfAxisX.renderer.enabled != value ) {
				objectOfAxisX.renderer.enabled = value;
				objectOfAxisY.renderer.enabled = value;
				objectOfAxisZ.renderer.enabled = value;
				objectOfRulerXY.renderer.enabled = value;
				objectOfRulerXZ.renderer.enabled = value;
				objectOfRulerZY.renderer.enabled = value;
			}
		}
	}
	
	/// <summary>
	/// Each axis starts at -1-Scale/2 on all three coordinates and runs to 1000 along its own axis
	/// (Scale 1 starts at -1.5). Rulers sit at 75-Scale/2 in their two plane axes and at
	/// -(Scale/2+1) on the third, e.g. Scale 1 puts XY at (74.5,74.5,-1.5).
	/// </summary>
	private void resetGizmosPosition() {
		objectOfAxisX.GetComponent<LineRenderer>().SetPosition(0, 
			new Vector3( -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f ) );
		objectOfAxisX.GetComponent<LineRenderer>().SetPosition(1, 
			new Vector3( 1000, -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f ) );
		objectOfAxisY.GetComponent<LineRenderer>().SetPosition(0, 
			new Vector3( -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f ) );
		objectOfAxisY.GetComponent<LineRenderer>().SetPosition(1, 
			new Vector3( -1.0f-IntVector3.Scale/2.0f, 1000, -1.0f-IntVector3.Scale/2.0f ) );
		objectOfAxisZ.GetComponent<LineRenderer>().SetPosition(0, 
			new Vector3( -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f ) );
		objectOfAxisZ.GetComponent<LineRenderer>().SetPosition(1, 
			new Vector3( -1.0f-IntVector3.Scale/2.0f, -1.0f-IntVector3.Scale/2.0f, 1000 ) );
		
		objectOfRulerXY.transform.position = new Vector3( 75.0f-IntVector3.Scale/2.0f, 75.0f-IntVector3.Scale/2.0f, -(IntVector3.Scale/2.0f+1.0f) );
		objectOfRulerXZ.transform.position = new Vector3( 75.0f-IntVector3.Scale/2.0f, -(IntVector3.Scale/2.0f+1.0f), 75.0f-IntVector3.Scale/2.0f );
		objectOfRulerZY.transform.position = new Vector3( -(IntVector3.Scale/2.0f+1.0f), 75.0f-IntVector3.Scale/2.0f, 75.0f-IntVector3.Scale/2.0f );
	}
}
