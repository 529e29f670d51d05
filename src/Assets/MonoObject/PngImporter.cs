/*
 * Turns each fully opaque pixel of an image file into a voxel of its colour, in the plane chosen
 * by mode and moved by offset; failures are only logged, and the voxels gathered so far are
 * returned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;




public class PngImporter {
	
	public static Dictionary<IntVector3,IntColor> loadFromPNG( string path, BeMode mode, IntVector3 offset ) {
		Dictionary<IntVector3,IntColor> voxels = new Dictionary<IntVector3,IntColor>();
		
		
		Texture2D texture = new Texture2D( 1, 1 );
        try
        {
			if( !texture.LoadImage( File.ReadAllBytes( path ) ) ) {
				throw new IOException( "not a picture: " + path );
			}
			for( int u=0; u<texture.width; ++u ) {
				for( int v=0; v<texture.height; ++v ) {
					Color c = texture.GetPixel( u, v );
					if( c.a == 1.0f ) {
						// Mode Y with offset (10, 0, 5) puts pixel (2, 3) at (12, 0, 8); X uses
						// (0, v, u) and other modes (u, v, 0).
						if( mode == BeMode.X ) {
							voxels.Add( offset.plus( new IntVector3(0, v, u) ), new IntColor(c) );
						} else if( mode == BeMode.Y ) {
							voxels.Add( offset.plus( new IntVector3(u, 0, v) ), new IntColor(c) );
						} else {
							voxels.Add( offset.plus( new IntVector3(u, v, 0) ), new IntColor(c) );
						}
					}
				}
			}
        }
        catch(System.Exception exception)
        {
			Debug.Log("Exception :" + exception.ToString());
        }
		
		return voxels;
	}
	
}
