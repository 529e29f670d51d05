/*
 * Holds the palette as five parallel lists (colours, opaque materials, materials with alpha 0.3,
 * 1x1 textures and GUI styles), which addColor grows together so one index reaches all of them.
 * Start seeds eight colours. setSelectColor repaints the selected index in place, changing the
 * existing Material objects rather than making new ones. Before a file load, initDictionaryOfColor
 * must run so that searchAndAddColor can map each colour to an index, appending colours it has not
 * seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorPalletModel : MonoBehaviour {
	
	private const float alphaOfTrans = 0.3f;
	
	private List<IntColor> colors = new List<IntColor>();
	private List<Material> materials = new List<Material>();
	private List<Material> transMaterials = new List<Material>();
	private List<Texture2D> textures = new List<Texture2D>();
	private List<GUIStyle> styles = new List<GUIStyle>();
	private Dictionary<IntColor,int> dictionaryOfColor = new Dictionary<IntColor,int>();
	private int numberOfSelectColor = 0;
	
	
	void Start () {
		addColor( new IntColor(255, 255, 255) );
		addColor( new IntColor(0, 0, 0) );
		addColor( new IntColor(255, 0, 0) );
		addColor( new IntColor(0, 255, 0) );
		addColor( new IntColor(0, 0, 255) );
		addColor( new IntColor(255, 255, 0) );
		addColor( new IntColor(0, 255, 255) );
		addColor( new IntColor(255, 0, 255) );
	}
	
	
	// プロパティ //
	public int Count {
		get {
			return colors.Count;
		}
	}
	public int NumberOfSelectColor {
		get {
			return numberOfSelectColor;
		}
		set {
			numberOfSelectColor = value;
		}
	}
	
	
	public void getMaterial( out Material m, int number ) {
		m = materials[number];
	}
	public void getTransMaterial( out Material m, int number ) {
		m = transMaterials[number];
	}
	public void getSelectTexture( out Texture2D t ) {
		t = textures[numberOfSelectColor];
	}
	public void getStyle( out GUIStyle s, int number ) {
		s = styles[number];
	}
	
	/// <summary>
	/// Returns a copy, so changing it leaves the palette as it is.
	/// </summary>
	public IntColor getSelectIntColor() {
		IntColor c = colors[numberOfSelectColor];
		return new IntColor( c.R, c.G, c.B );
	}
	
	// 選択中の色を変える。その色のブロックも変わる
	public void setSelectColor( IntColor c ) {
		colors[numberOfSelectColor] = new IntColor( c.R, c.G, c.B );
		paint( numberOfSelectColor );
	}
	
	public void appendSelectColorAsNewColor() {
		// With eight colours and red (index 2) selected, red is appended at index 8, which becomes
		// the selection.
		numberOfSelectColor = addColor( getSelectIntColor() );
	}
	
	// ファイル読み込み前に、今のパレットから色→番号の表を作る
	public void initDictionaryOfColor() {
		dictionaryOfColor.Clear();
		for( int i = 0; i < colors.Count; i++ ) {
			// If a colour appears twice, the later index wins: white at 0 and 9 maps to 9.
			dictionaryOfColor[colors[i]] = i;
		}
	}
	
	public int searchAndAddColor( IntColor c ) {
		int number;
		if( !dictionaryOfColor.TryGetValue( c, out number ) ) {
			number = addColor( new IntColor( c.R, c.G, c.B ) );
			// Recorded so later pixels of the same colour reuse this index; the lookup relies on
			// IntColor's value equality.
			dictionaryOfColor.Add( colors[number], number );
		}
		return number;
	}
	
	
	private int addColor( IntColor c ) {
		colors.Add( c );
		materials.Add( new Material( Shader.Find("Diffuse") ) );
		transMaterials.Add( new Material( Shader.Find("Transparent/Diffuse") ) );
		textures.Add( new Texture2D(1, 1) );
		GUIStyle style = new GUIStyle();
		style.normal.background = textures[textures.Count-1];
		styles.Add( style );
		paint( colors.Count-1 );
		return colors.Count-1;
	}
	
	private void paint( int number ) {
		materials[number].color = colors[number].ToColor( 1.0f );
		transMaterials[number].color = colors[number].ToColor( alphaOfTrans );
		textures[number].SetPixel( 0, 0, colors[number].ToColor( 1.0f ) );
		textures[number].Apply();
	}
}
