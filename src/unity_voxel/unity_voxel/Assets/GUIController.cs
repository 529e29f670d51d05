/*
 * Runs the voxel editor's on-screen menus and keyboard shortcuts, passing edit, file, slice and
 * voxel-size actions to a BeCore component and colour choices to a ColorPalletModel, both found on
 * the same GameObject. Update polls keys each frame and calls the same handler methods the window
 * buttons call, and camera keys go to the main camera's CameraControllerEx. OnGUI draws the file
 * browser, an FPS label, a coordinate tag beside the selected voxel, four windows stacked in a
 * 160-pixel left column, and a tooltip. At most one FileBrowser is held in m_fileBrowser; a new
 * one is built only when that field is null, and each selection callback clears it before using
 * the path. Start must have run before Update or OnGUI, since both use be and colorPallet without
 * checks.
 */
using System;
using System.Text;
using UnityEngine;

public class GUIController : MonoBehaviour {
	/*---- const ----*/
	private enum WindowId { FILE=0, COLOR=1, VOXEL, CONTROL, VIEW }
	public enum VoxelSelected { CUBE, FILLET_CUBE, LARGE_FILLET_CUBE }

	/*---- private fields ----*/

	private BeCore be;

	/// <summary>
	/// Set from GUI.tooltip during the Repaint event in DrawColorWindow and drawn beside the mouse
	/// in OnGUI while non-empty.
	/// </summary>
	private string toolTip = string.Empty;
	/// <summary>
	/// Seconds added up in OnGUI; once it passes 3, the FPS text is rebuilt and the timer goes back
	/// to zero.
	/// </summary>
	private float timer = 0;
	/// <summary>
	/// Stays empty until the first refresh, so the FPS label shows nothing during the first three
	/// seconds.
	/// </summary>
	private string sysStatText = string.Empty;
	/// <summary>
	/// Non-null exactly while a file dialog is open; isFileBrowserOn and the Open and Import
	/// methods test it.
	/// </summary>
	public FileBrowser m_fileBrowser = null;
	/// <summary>
	/// Path handed to the most recent selection callback; null means no file was chosen, and
	/// nothing is loaded.
	/// </summary>
	private string m_textPath;
	public GUISkin GUISkinOfFileBrowser;
	[SerializeField]
	protected Texture2D m_ImageOfDirectory;
	[SerializeField]
	protected Texture2D m_ImageOfFile;

	/// <summary>
	/// Bound to the "Multi Shape" toggle, and read by OnGUIExportWRL to choose between multi-shape
	/// and single-shape export.
	/// </summary>
	protected bool isMultiVoxelExport = false;

	private string textOfSliceModeLabel = string.Empty;
	/// <summary>
	/// Pushed to be.IsRulersShow on every draw of the View window.
	/// </summary>
	private bool isShowRuler = true;

	private ColorPalletModel colorPallet;

	private GUIStyle GUIStyleOfSelectColorView;
	/// <summary>
	/// Re-read from the palette on each draw, then edited by the RGB sliders and buttons.
	/// </summary>
	private IntColor colorOfCurrent;
	/// <summary>
	/// Last colour sent to the palette, so setSelectColor runs only when the sliders actually
	/// change something.
	/// </summary>
	private IntColor colorOfPrevious;
	private Vector2 positionOfColorPalletScroll = new Vector2();
	
	// select mode selector style
	private int selGridInt = 0;
	/// <summary>
	/// Order matters: index 0, 1 and 2 map to WITH_ALL, WITH_ASIDE and WITHOUT_OTHER in
	/// DrawControlWindow.
	/// </summary>
	private string[] selCaptions = new string[]
	{
		"ALL slices",
		"ASIDE slices",
		"only the slice",
	};

	/// <summary>
	/// Both start at IntVector3.Scale; changeVoxelSize is sent only when the snapped slider value
	/// differs from the previous one.
	/// </summary>
	private float sizeOfVoxelCurrent = IntVector3.Scale;
	private float sizeOfVoxelPrevious = IntVector3.Scale;

	/*---- private methods ----*/

	#region Implementation of Event Handler
	protected void moveLeft() {

	}

	protected void moveDown() {

	}

	protected void moveUp() {

	}

	protected void moveRight() {

	}
	#endregion


	/// <summary>
	/// GetComponent returns null when the component is absent, and every later use of be or
	/// colorPallet would then throw.
	/// </summary>
	private void Start() {
		// 3Dモデル関連を初期化
		be = gameObject.GetComponent<BeCore>();
		// カラーパレットを初期化
		colorPallet = gameObject.GetComponent<ColorPalletModel>();
	}

	/// <summary>
	/// GetKeyDown fires once per press, so slice and mode steps move once per keystroke; GetKey
	/// fires every frame while the key is held, so zoom, move and rotate repeat.
	/// </summary>
	private void Update() {
		// CTRL+Z
		if (Input.GetKeyDown("z")) {
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				be.undo();
			}
		}
		// CTRL+Y
		if (Input.GetKeyDown("y")) {
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				be.redo();
			}
		}

		// Aside + modeUP
		if (Input.GetKeyDown("e")) {
			// Ctrl+E is the WRL export shortcut below; without this guard the slice would also
			// move up on export.
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+e
				upSliceX();
			}
		}
		// Aside + modeDOWN
		if (Input.GetKeyDown("w")) {
			downSliceX();
		}
		// Main + modeUP
		if (Input.GetKeyDown("d")) {
			upSliceY();
		}
		// Main + modeDOWN
		if (Input.GetKeyDown("s")) {
			// Ctrl+S saves below; this guard keeps the save from also stepping the Y slice down.
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+s
				downSliceY();
			}
		}
		// Pane + modeUP
		if (Input.GetKeyDown("c")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+c
				upSliceZ();
			}
		}
		// Pane + modeDOWN
		if (Input.GetKeyDown("x")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+x
				downSliceZ();
			}
		}

		// ADD mode呼び出し
		if (Input.GetKeyDown("f")) {
			changeToADDMode();
		}
		// DEL mode呼び出し
		if (Input.GetKeyDown("v")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+v
				changeToDELMode();
			}
		}
		// View変更
		if (Input.GetKeyDown("1")) {		// Right
			OnGUISetRightView();
		}
		if (Input.GetKeyDown("2")) {		// Front
			OnGUISetFrontView();
		}
		if (Input.GetKeyDown("3")) {		// Left
			OnGUISetLeftView();
		}
		if (Input.GetKeyDown("4")) {		// Rear
			OnGUISetRearView();
		}
		if (Input.GetKeyDown("5")) {		// Top
			OnGUISetTopView();
		}
		if (Input.GetKeyDown("6")) {		// Bottom
			OnGUISetBottomView();
		}
		if (Input.GetKeyDown("7")) {		// Oblique
			OnGUISetObliqueView();
		}

		// ボクセルにfocusを合わせているとき
		if (Input.GetKeyDown("h")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+h
				moveLeft();
			}
		}
		if (Input.GetKeyDown("j")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+j
				moveDown();
			}
		}
		if (Input.GetKeyDown("k")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+k
				moveUp();
			}
		}
		if (Input.GetKeyDown("l")) {
			if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {  // ignore CTRL+l
				moveRight();
			}
		}

		// Camera位置を変更
		if (Input.GetKey(KeyCode.PageUp)) {		// zoomUP
			// Zoom is applied every frame the key is held, 0.05 per frame, so its speed follows
			// the frame rate.
			Camera.main.GetComponent<CameraControllerEx>().cameraZoom(0.05f);
		}
		if (Input.GetKey(KeyCode.PageDown)) {	// zoomDOWN
			Camera.main.GetComponent<CameraControllerEx>().cameraZoom(-0.05f);
		}
		if (Input.GetKey(KeyCode.UpArrow)) {	// rotUP
			// With Alt or Ctrl held, arrows rotate the camera by 2 per frame; otherwise they move
			// it one unit along X or Y.
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				Camera.main.GetComponent<CameraControllerEx>().cameraRotate(0, 2);
			} else {
				Camera.main.GetComponent<CameraControllerEx>().cameraMove(new Vector3(0, 1, 0));
			}
		}
		if (Input.GetKey(KeyCode.DownArrow)) {	// rotDOWN
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				Camera.main.GetComponent<CameraControllerEx>().cameraRotate(0, -2);
			} else {
				Camera.main.GetComponent<CameraControllerEx>().cameraMove(new Vector3(0, -1, 0));
			}
		}
		if (Input.GetKey(KeyCode.LeftArrow)) {	// panL
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				Camera.main.GetComponent<CameraControllerEx>().cameraRotate(-2, 0);
			} else {
				Camera.main.GetComponent<CameraControllerEx>().cameraMove(new Vector3(-1, 0, 0));
			}
		}
		if (Input.GetKey(KeyCode.RightArrow)) {	// panR
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				Camera.main.GetComponent<CameraControllerEx>().cameraRotate(2, 0);
			} else {
				Camera.main.GetComponent<CameraControllerEx>().cameraMove(new Vector3(1, 0, 0));
			}
		}

		// KeyShortCut
		// 途中にスペースなどを入れないように！
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {		// CTRL+
			// Ctrl must already be down when the letter is pressed, because the letter uses
			// GetKeyDown; pressing Ctrl after the letter does nothing.
			if (Input.GetKeyDown(KeyCode.O)) {			// open
				OnGUIOpenBED();
			}
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {		// CTRL+
			if (Input.GetKeyDown(KeyCode.S)) {			// save
				OnGUISaveBED();
			}
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {		// CTRL+
			if (Input.GetKeyDown(KeyCode.I)) {			// import
				OnGUIImportPNG();
			}
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {		// CTRL+
			if (Input.GetKeyDown(KeyCode.E)) {			// export
				OnGUIExportWRL();
			}
		}
			
	}

    /// <summary>
    /// Unity can call this several times per frame, once per GUI event, and each window's draw
    /// method runs on each call.
    /// </summary>
    protected void OnGUI()
    {
		
		GUI.depth = 1;	// for file open/save dialog

        // The browser's skin applies only to its own drawing; setting GUI.skin to null returns the
        // windows below to the default skin.
        GUI.skin = GUISkinOfFileBrowser;
        if (m_fileBrowser != null)
        {
            m_fileBrowser.OnGUI();
        }
		GUI.skin = null;

		// fps and system info display
		timer += Time.deltaTime;
		// The FPS value comes from the single latest deltaTime (0.016 s gives "62.5FPS"), and each
		// refresh also forces a garbage collection and unloads unused assets.
		if(timer > 3) {
			StringBuilder sb = new StringBuilder();
			sb.Append((1/Time.deltaTime).ToString("F1") + "FPS");
			sysStatText = sb.ToString();
			GC.Collect();
			Resources.UnloadUnusedAssets();
			timer = 0;
		}
		// Right-aligned at about 7 pixels per character: "62.5FPS" has 7 characters, so x =
		// Screen.width - 59 and the width is 66.
		GUI.Label(new Rect(Screen.width - sysStatText.Length*7-10, 0, sysStatText.Length*8+10, 30), sysStatText);
		
		// Display selected position above-right (25px up, 15px right) of the selected voxel
		if (be.IsSelectedShow && !isFileBrowserOn) {
			// Shown only when BeCore reports a selection, and hidden while the file browser is
			// open.
			Vector3 mouseOrigin = Input.mousePosition;
			// マウスポインタが左メニュー内にあるときは選択ボックスは表示しない
			if (mouseOrigin.x > 160) {
				// Screen points count y up from the bottom and GUI rects count it down from the
				// top, so Screen.height - y converts between the two.
				Vector3 vectorInView = Camera.main.WorldToScreenPoint(be.SelectPosition.ToVector3());
				string message = be.SelectPosition.ToString();
				GUI.Button(new Rect(vectorInView.x + 15, Screen.height - vectorInView.y - 25, message.Length*8+10, 20), message);
			}
		}

		// Window 
		
		GUILayout.Window((int) WindowId.FILE, new Rect(0, 0 , 160, 10), DrawFileWindow, "File");
		// Every window has a fixed x of 0 and a width of 160, the same column as the mouse.x > 160
		// test and the browser's x of 160; the small heights grow to fit the content.
		GUILayout.Window((int) WindowId.COLOR, new Rect(0, 175 , 160, 140), DrawColorWindow, "Color");
		GUILayout.Window((int) WindowId.CONTROL, new Rect(0, 392, 160, 10), DrawControlWindow, "Control");
		GUILayout.Window((int) WindowId.VIEW, new Rect(0, 631 , 160, 10), DrawViewWindow, "View");


		// ツールチップの表示
		GUI.depth = 0;			// for toolTip
		// Tooltip text from the previous Repaint; the label width is about 8 pixels per character.
		if (toolTip != string.Empty) {
			Vector3 mouseOrigin = Input.mousePosition;
			GUI.Label(new Rect(mouseOrigin.x + 15, Screen.height - Input.mousePosition.y - 20, toolTip.Length*8, 20), toolTip);
		}

		// ファイルブラウザを背面にもち込む
		GUI.depth = 1;			// 最初に戻す
	}

    public bool isFileBrowserOn { get { return (m_fileBrowser != null); } }

    /// <summary>
    /// Repeated Ctrl+O presses or Open clicks while a dialog is up keep the existing browser, and
    /// OpenBEDFileSelectedCallback is called once a file is picked.
    /// </summary>
    protected void OnGUIOpenBED() {
        if (m_fileBrowser == null)
        {            
            // Create the file browser and name it
			m_fileBrowser = new FileBrowser(
                new Rect(160, 0, 600, 700), 
                "Select BED File",
                OpenBEDFileSelectedCallback
            );

            // Set the file browser patterns
            m_fileBrowser.SelectionPattern = "*.bed";
            // Set the loaded images
            m_fileBrowser.DirectoryImage = m_ImageOfDirectory;
            m_fileBrowser.FileImage = m_ImageOfFile;
        }
    }
    /// <summary>
    /// The field is cleared first, so the dialog closes even when the path is null and another
    /// dialog can be opened; the PNG and BEP callbacks follow the same order.
    /// </summary>
    protected void OpenBEDFileSelectedCallback(string path) {
        //Destroy the open file UI
        m_fileBrowser = null;
        //Save the path... or do something else cool
        m_textPath = path;
        Debug.Log(m_textPath); // for test
		if (m_textPath == null ) return;
		// build
		be.importBED(m_textPath);
    }

    /// <summary>
    /// Same pattern as the BED dialog, with a *.png filter and ImportPNGFileSelectedCallback.
    /// </summary>
    protected void OnGUIImportPNG()
    {
        if (m_fileBrowser == null)
        {            
            // Create the file browser and name it
			m_fileBrowser = new FileBrowser(
                new Rect(160, 0, 600, 700), 
                "Select PNG File",
                ImportPNGFileSelectedCallback
            );
            // Set the file browser patterns
            m_fileBrowser.SelectionPattern = "*.png";
            // Set the loaded images
            m_fileBrowser.DirectoryImage = m_ImageOfDirectory;
            m_fileBrowser.FileImage = m_ImageOfFile;
        }
    }
	
    protected void ImportPNGFileSelectedCallback(string path)
    {
        //Destroy the open file UI
        m_fileBrowser = null;
        //Save the path... or do something else cool
        m_textPath = path;
        Debug.Log(m_textPath); // for test
		if (m_textPath == null ) return;
		// build
		be.importPNG(m_textPath);
    }
	
	/// <summary>
	/// Same pattern, with a *.bep filter and ImportBEPFileSelectedCallback.
	/// </summary>
	protected void OnGUIImportBEP()
    {
        if (m_fileBrowser == null)
        {            
            // Create the file browser and name it
			m_fileBrowser = new FileBrowser(
                new Rect(160, 0, 600, 700), 
                "Select BEP File",
                ImportBEPFileSelectedCallback
            );
            // Set the file browser patterns
            m_fileBrowser.SelectionPattern = "*.bep";
            // Set the loaded images
            m_fileBrowser.DirectoryImage = m_ImageOfDirectory;
            m_fileBrowser.FileImage = m_ImageOfFile;
        }
    }

    protected void ImportBEPFileSelectedCallback(string path)
    {
        //Destroy the open file UI
        m_fileBrowser = null;
        //Save the path... or do something else cool
        m_textPath = path;
        Debug.Log(m_textPath); // for test
		if (m_textPath == null ) return;
		// build
		be.importBEP(m_textPath);
    }
	
	/// <summary>
	/// Opens no dialog; the save goes straight to be.exportBED.
	/// </summary>
	protected void OnGUISaveBED() {
		be.exportBED();
	}
	
	protected void OnGUIExportWRL() {
		if (isMultiVoxelExport) {
			be.exportMultiShapeWRL();
		} else {
			be.exportSingleShapeWRL();
		}
	}


	/// <summary>
	/// GUILayout.Button returns true only on the click event, so each action runs once per click
	/// although this method is drawn many times.
	/// </summary>
	public void DrawFileWindow(int id) {
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("New")) {
			be.newField();
		}
		if (GUILayout.Button("Open")) {
			OnGUIOpenBED();
		}
		GUILayout.EndHorizontal();
		if (GUILayout.Button("Save")) {
			OnGUISaveBED();
		}
		if (GUILayout.Button("IMPORT(.bep)")) {
			OnGUIImportBEP();
		}
		if (GUILayout.Button("IMPORT(.png)")) {
			OnGUIImportPNG();
		}
		if (GUILayout.Button("EXPORT(.wrl)")) {
			OnGUIExportWRL();
		}
		// The toggle only stores state; it takes effect at the next export.
		isMultiVoxelExport = GUILayout.Toggle(isMultiVoxelExport, "Multi Shape");
	}

	public void DrawColorWindow(int id) {
		// 一番最初にGUI.Button()をcall不可
		if (GUIStyleOfSelectColorView == null) {
			// GUI.skin can be used only during an OnGUI call, so the style is built on the first
			// draw; colorOfPrevious is seeded at the same point so the first comparison below does
			// not write back an unchanged colour.
			GUIStyleOfSelectColorView = new GUIStyle(GUI.skin.box);
			colorOfPrevious = colorPallet.getSelectIntColor();
		}

		// Reading the palette on every draw keeps the sliders in step when a swatch is clicked.
		colorOfCurrent = colorPallet.getSelectIntColor();
		Texture2D textureOfSelectColor = null;
		colorPallet.getSelectTexture(out textureOfSelectColor);
		GUIStyleOfSelectColorView.normal.background = textureOfSelectColor;

		GUILayout.Box(string.Empty, GUIStyleOfSelectColorView);
		GUILayout.Label("RGB: " + colorOfCurrent);

        GUILayout.BeginHorizontal();
			// Each channel row uses a 0–255 slider rounded to an int, followed by - and + buttons
			// that step by one.
			colorOfCurrent.R = Mathf.RoundToInt(GUILayout.HorizontalSlider(colorOfCurrent.R, 0, 255));
			if (GUILayout.Button("-", GUILayout.MaxWidth(18), GUILayout.MaxHeight(16))) {
				colorOfCurrent.R -= 1;
			}
			if (GUILayout.Button("+", GUILayout.MaxWidth(18), GUILayout.MaxHeight(16))) {
				colorOfCurrent.R += 1;
			}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
			colorOfCurrent.G = Mathf.RoundToInt(GUILayout.HorizontalSlider(colorOfCurrent.G, 0, 255));
			if (GUILayout.Button("-", GUILayout.MaxWidth(18), GUILayout.MaxHeight(16))) {
				colorOfCurrent.G -= 1;
			}
			if (GUILayout.Button("+", GUILayout.MaxWidth(18), GUILayout.MaxHeight(16))) {
				colorOfCurrent.G += 1;
			}
        GUILayout.EndHorizontal();

       	GUILayout.BeginHorizontal();
			colorOfCurrent.B = Mathf.RoundToInt(GUILayout.HorizontalSlider(colorOfCurrent.B, 0, 255));
			if (GUILayout.Button("-", GUILayout.MaxWidth(18), GUILayout.MaxHeight(16))) {
				colorOfCurrent.B -= 1;
			}
			if (GUILayout.Button("+", GUILayout.MaxWidth(18), GUILayout.MaxHeight(16))) {
				colorOfCurrent.B += 1;
			}
        GUILayout.EndHorizontal();

		// Only a change since the last write is passed to setSelectColor.
		if (!colorOfCurrent.Equals(colorOfPrevious)) {
			colorPallet.setSelectColor(colorOfCurrent);
			colorOfPrevious = colorOfCurrent;
		}

		// The area is 48 pixels tall with its vertical scrollbar always visible, and holds
		// 14-pixel swatches.
		positionOfColorPalletScroll = GUILayout.BeginScrollView(positionOfColorPalletScroll, false, true, GUILayout.Height(48));
			GUILayout.BeginHorizontal();
			for(int index = 0; index < colorPallet.Count; index++) 
			{
				GUIStyle guiStyleOfColor;
				colorPallet.getStyle(out guiStyleOfColor, index);

				if (GUILayout.Button(string.Empty, guiStyleOfColor, GUILayout.Width(14), GUILayout.Height(14))) {
					colorPallet.NumberOfSelectColor = index;
					Debug.Log(index);
				}

				// A row closes after every 8th swatch (index 7, 15, ...); 10 colours give rows of
				// 8 and 2, and the EndHorizontal after the loop closes the last row.
				if (((index + 1) % 8) == 0) {
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
				}
			}
			GUILayout.EndHorizontal();
		GUILayout.EndScrollView();

		if(GUILayout.Button("New Color")) {
			colorPallet.appendSelectColorAsNewColor();
		}

		// ツールチップを取得
		if (Event.current.type == EventType.Repaint) {
			// GUI.tooltip is read in the Repaint event, after the controls above have been drawn,
			// and OnGUI shows it on its next pass.
			toolTip = GUI.tooltip;
		}
	}

	public void DrawVoxelWindow(int id) {
	}
	
	/*---------------------------*/
    /*          Control          */
	/*---------------------------*/
	
	/// <summary>
	/// ラベルで表示するスライス位置の文字列
	/// </summary>
	private void updateSliceModeLabel() {
		StringBuilder sb = new StringBuilder();
		// For example, in mode Y with a slice Y of 3 the label reads "Slice:Y=3" plus the full
		// position in brackets; ADD and DEL get a fixed label, and any other mode leaves an empty
		// string.
		switch(be.Mode) {
		case BeMode.X:
			sb.Append("Slice:X=");
			sb.Append(be.SlicePosition.X);
			sb.Append(" (" + be.SlicePosition.ToString() + ")");
			break;
		case BeMode.Y:
			sb.Append("Slice:Y=");
			sb.Append(be.SlicePosition.Y);
			sb.Append(" (" + be.SlicePosition.ToString() + ")");
			break;
		case BeMode.Z:
			sb.Append("Slice:Z=");
			sb.Append(be.SlicePosition.Z);
			sb.Append(" (" + be.SlicePosition.ToString() + ")");
			break;
		case BeMode.ADD:
			sb.Append("ADD MODE");
			break;
		case BeMode.DEL:
			sb.Append("DEL MODE");
			break;
		}
		textOfSliceModeLabel = sb.ToString();
	}
	


	/// <summary>
	/// The slice methods send setMode a unit step on their axis, while ADD and DEL send
	/// IntVector3.Zero; each method then rebuilds the label so it shows the new state.
	/// </summary>
	private void upSliceX() {
		be.setMode(BeMode.X, new IntVector3(1, 0, 0));
		updateSliceModeLabel();
	}
	
	private void downSliceX() {
		be.setMode(BeMode.X, new IntVector3(-1, 0, 0));
		updateSliceModeLabel();
	}
	
	private void upSliceY() {
		be.setMode(BeMode.Y, new IntVector3(0, 1, 0));
		updateSliceModeLabel();
	}
	
	private void downSliceY() {
		be.setMode(BeMode.Y, new IntVector3(0, -1, 0));
		updateSliceModeLabel();
	}
	
	private void upSliceZ() {
		be.setMode(BeMode.Z, new IntVector3(0, 0, 1));
		updateSliceModeLabel();
	}
	
	private void downSliceZ() {
		be.setMode(BeMode.Z, new IntVector3(0, 0, -1));
		updateSliceModeLabel();
	}
	
	private void changeToADDMode() {
		be.setMode(BeMode.ADD, IntVector3.Zero);
		updateSliceModeLabel();
	}
	
	private void changeToDELMode() {
		be.setMode(BeMode.DEL, IntVector3.Zero);
		updateSliceModeLabel();
	}

	public void DrawControlWindow(int id) {
		// Rebuilt on every draw so the label also follows mode changes made by keys or undo.
		updateSliceModeLabel();
		GUILayout.Label(textOfSliceModeLabel);
        GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
		        if (GUILayout.Button("x-")) {   // modeDOWN
					downSliceX();
				}
		        if (GUILayout.Button("y-")) {   // modeDOWN
					downSliceY();
				}
		        if (GUILayout.Button("z-")) {   // modeDOWN
					downSliceZ();
				}
	    	GUILayout.EndVertical();
			
			GUILayout.BeginVertical();
		        if (GUILayout.Button("x+")) {   // modeUP
					upSliceX();
				}
		        if (GUILayout.Button("y+")) {   // modeUP
					upSliceY();
				}
		        if (GUILayout.Button("z+")) {   // modeUP
					upSliceZ();
				}
	    	GUILayout.EndVertical();

			GUILayout.BeginVertical();
				// The 29-pixel gap moves ADD and DEL down beside the y and z rows of the other
				// columns.
				GUILayout.Space(29f);
		        if (GUILayout.Button("ADD")) {
					changeToADDMode();
				}
		        if (GUILayout.Button("DEL")) {
					changeToDELMode();
				}
	    	GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();

		// One-column grid in Toggle style; SliceOption is set again on every draw, whether or not
		// the choice changed.
		selGridInt = GUILayout.SelectionGrid (selGridInt, selCaptions, 1, "Toggle");
		switch (selGridInt) {
			case 0:
				be.SliceOption = SliceShowOption.WITH_ALL;
				break;
			case 1:
				be.SliceOption = SliceShowOption.WITH_ASIDE;
				break;
			case 2:
				be.SliceOption = SliceShowOption.WITHOUT_OTHER;
				break;
		}

		GUILayout.Label("size: " + sizeOfVoxelCurrent.ToString("F1") + "mm");
		// The slider runs from 1 to 10 and is then floored to steps of 0.5: 3.74 / 0.5 = 7.48,
		// floored to 7, gives 3.5.
		sizeOfVoxelCurrent = GUILayout.HorizontalSlider(sizeOfVoxelCurrent, 1, 10);
		// 0.5刻みに調整
		sizeOfVoxelCurrent = (Mathf.Floor(sizeOfVoxelCurrent/0.5f)) * 0.5f;
		// Dragging within one 0.5 band keeps the snapped value the same, so changeVoxelSize is not
		// called again.
		if (sizeOfVoxelPrevious != sizeOfVoxelCurrent) {
			be.changeVoxelSize(sizeOfVoxelCurrent);
		    sizeOfVoxelPrevious = sizeOfVoxelCurrent;
		}
	}
	
	
	
	/*---------------------------*/
    /*          View             */
	/*---------------------------*/
	protected void changeView(Vector3 rotate) {
		// The presets below put front at 0, right at 90, rear at 180 and left at 270 in the first
		// value, and top at 90 and bottom at -90 in the second.
		Camera.main.GetComponent<CameraControllerEx>().cameraAngle(rotate.x, rotate.y, rotate.z);
	}

	protected void OnGUISetRightView() {
		changeView(new Vector3(90, 0, 0));
	}

	protected void OnGUISetFrontView() {
		changeView(new Vector3(0, 0, 0));
	}
	
	protected void OnGUISetLeftView() {
		changeView(new Vector3(270, 0, 0));
	}
	
	protected void OnGUISetRearView() {
		changeView(new Vector3(180, 0, 0));
	}
	
	protected void OnGUISetTopView() {
		changeView(new Vector3(0, 90, 0));
	}
	
	protected void OnGUISetBottomView() {
		changeView(new Vector3(0, -90, 0));
	}
	
	protected void OnGUISetObliqueView() {
		changeView(new Vector3(320, 15, 0));
	}

	public void DrawViewWindow(int id) {
		// The columns form a cross: the two 14.5-pixel spaces (29 in all) lower R, L and the
		// second R to the row of F; the first R sets the right view and the last R the rear view.
		GUILayout.BeginHorizontal();     // Aside top
			GUILayout.BeginVertical();     // left
				GUILayout.Space(14.5f);
				GUILayout.Space(14.5f);
		        if (GUILayout.Button("R", GUILayout.Width(32))) {
					OnGUISetRightView();
				}
	    	GUILayout.EndVertical();

			GUILayout.BeginVertical();     // Main
				if (GUILayout.Button("T", GUILayout.Width(32))) {
					OnGUISetTopView();
				}
		        if (GUILayout.Button("F", GUILayout.Width(32))) {
					OnGUISetFrontView();
				}
				if (GUILayout.Button("B", GUILayout.Width(32))) {
					OnGUISetBottomView();
				}
	    	GUILayout.EndVertical();

			GUILayout.BeginVertical();     // right
				GUILayout.Space(14.5f);
				GUILayout.Space(14.5f);
		        if (GUILayout.Button("L", GUILayout.Width(32))) {
					OnGUISetLeftView();
				}
	    	GUILayout.EndVertical();

			GUILayout.BeginVertical();     // Pane
				GUILayout.Space(14.5f);
				GUILayout.Space(14.5f);
		        if (GUILayout.Button("R", GUILayout.Width(32))) {
					OnGUISetRearView();
				}
	    	GUILayout.EndVertical();
         GUILayout.EndHorizontal();
		 GUILayout.Space(4);

        if (GUILayout.Button("Oblique")) {   // main
			OnGUISetObliqueView();
		}
		// Bound straight to the main camera's projection flag, so nothing is stored in this class.
		Camera.main.isOrthoGraphic = GUILayout.Toggle(Camera.main.isOrthoGraphic, "Orthographic");
		isShowRuler = GUILayout.Toggle(isShowRuler, "Show ruler");
		be.IsRulersShow = isShowRuler;
	}
}
