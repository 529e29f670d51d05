/*
 * Stores an RGB colour as integers, read as 0 to 255 by ToColor, with value equality and a hash so
 * that equal colours are one dictionary key.
 */
using UnityEngine;

public class IntColor {
	private int r;
	private int g;
	private int b;
	
	
	public IntColor( int r, int g, int b ) {
		this.r = r;
		this.g = g;
		this.b = b;
	}
	public IntColor( Color c ) {
		// Each channel is scaled and rounded, so 0.2 becomes 51.
		r = Mathf.RoundToInt( c.r*255.0f );
		g = Mathf.RoundToInt( c.g*255.0f );
		b = Mathf.RoundToInt( c.b*255.0f );
	}
	
	
	public int R {
		get {
			return r;
		}
		set {
			r = value;
		}
	}
	public int G {
		get {
			return g;
		}
		set {
			g = value;
		}
	}
	public int B {
		get {
			return b;
		}
		set {
			b = value;
		}
	}
	
	
	public Color ToColor( float alpha ) {
		return new Color( r/255.0f, g/255.0f, b/255.0f, alpha );
	}
	
	public override bool Equals( object obj ) {
		IntColor c = obj as IntColor;
		return c != null && r == c.R && g == c.G && b == c.B;
	}
	public override int GetHashCode() {
		// (255, 0, 0) hashes to 255 << 16 = 16711680.
		return (r << 16) ^ (g << 8) ^ b;
	}
	public override string ToString() {
		return r + ", " + g + ", " + b;
	}
}
