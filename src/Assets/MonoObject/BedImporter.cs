/*
 * Parses a text voxel file, skipping empty and '#' lines. Each remaining line is split on space,
 * comma, colon or tab into seven integers: x y z r g b a. Any parse failure, short line or
 * duplicate position throws; it is caught and logged, and only the voxels read before it are
 * returned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;




public class BedImporter {
	
	public static Dictionary<IntVector3,IntColor> loadFromBED( string path ) {
		Dictionary<IntVector3,IntColor> voxels = new Dictionary<IntVector3,IntColor>();
		
		
		FileInfo f = new FileInfo( path );
        try
        {
            string line;
            using (StreamReader sr = new StreamReader(f.OpenRead(), System.Text.Encoding.UTF8))
            {
				while ((line = sr.ReadLine()) != null)
				{
					if( line != string.Empty ) {
						if( line[0] != '#' ) {
							char[] separator = new char[]{ ' ', ',', ':', '\t' };
							string[] texts = line.Split( separator, System.StringSplitOptions.RemoveEmptyEntries );
							int x = int.Parse(texts[0]);
							int y = int.Parse(texts[1]);
							int z = int.Parse(texts[2]);
							IntVector3 v = new IntVector3( x,y,z );
							int r = int.Parse(texts[3]);
							int g = int.Parse(texts[4]);
							int b = int.Parse(texts[5]);
							int a = int.Parse(texts[6]);
							IntColor c = new IntColor( r,g,b );
							Debug.Log("block: x="+x+", y="+y+", z="+z+", r="+r+", g="+g+", b="+b+", a="+a);
							// Lines whose alpha is anything other than 255 are dropped.
							if( a == 255 ) {
								// Add throws on a repeated position, which ends the import at that
								// line.
								voxels.Add( v,c );
							}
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
