/*
 * Holds an integer voxel coordinate that converts to world space through the shared static Scale,
 * with value equality so it can key dictionaries; every arithmetic method returns a new vector.
 */
using UnityEngine;

public class IntVector3 {
	// ボクセルの大きさ(mm)
	public static float Scale = 1.0f;
	
	private int x;
	private int y;
	private int z;
	
	
	public IntVector3( int x, int y, int z ) {
		this.x = x;
		this.y = y;
		this.z = z;
	}
	// 点を含むボクセル
	public IntVector3( Vector3 p ) {
		// Rounds to the nearest voxel with halves going up: with Scale 1, 2.4 gives 2, 2.5 gives 3
		// and -0.5 gives 0.
		x = Mathf.FloorToInt( p.x/Scale + 0.5f );
		y = Mathf.FloorToInt( p.y/Scale + 0.5f );
		z = Mathf.FloorToInt( p.z/Scale + 0.5f );
	}
	
	
	public static IntVector3 Zero {
		get {
			return new IntVector3(0, 0, 0);
		}
	}
	public int X {
		get {
			return x;
		}
	}
	public int Y {
		get {
			return y;
		}
	}
	public int Z {
		get {
			return z;
		}
	}
	
	
	public IntVector3 plus( IntVector3 v ) {
		return new IntVector3( x+v.X, y+v.Y, z+v.Z );
	}
	public IntVector3 getXPlus( int n ) {
		return new IntVector3( x+n, y, z );
	}
	public IntVector3 getYPlus( int n ) {
		return new IntVector3( x, y+n, z );
	}
	public IntVector3 getZPlus( int n ) {
		return new IntVector3( x, y, z+n );
	}
	
	public Vector3 ToVector3() {
		return new Vector3( x*Scale, y*Scale, z*Scale );
	}
	
	
	public override bool Equals( object obj ) {
		IntVector3 v = obj as IntVector3;
		return v != null && x == v.X && y == v.Y && z == v.Z;
	}
	public override int GetHashCode() {
		// Each coordinate is multiplied by a large constant and the results are XORed; overflow
		// wraps in the default unchecked context.
		return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
	}
	public override string ToString() {
		return x + ", " + y + ", " + z;
	}
}
