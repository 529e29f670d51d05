/*
 * Reads a manifest in which each line is "axis x y z file" and names one PNG slice, resolving the
 * file path against the manifest's directory. It then loads each slice through PngImporter and
 * merges them into one dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;




public class BepImporter {
	
	public static Dictionary<IntVector3,IntColor> loadFromBEP( string path ) 
	{
		Dictionary<IntVector3,IntColor> voxels = new Dictionary<IntVector3,IntColor>();
		
		
		FileInfo f = new FileInfo( path );
        DirectoryInfo dir = f.Directory;
		
		string lineOfBEP;
		List<BeMode> modes = new List<BeMode>();
		List<IntVector3> vecs = new List<IntVector3>();
		List<string> paths = new List<string>();
        try
        {
            using (StreamReader sr = new StreamReader(f.OpenRead(), System.Text.Encoding.UTF8))
            {
				while ((lineOfBEP = sr.ReadLine()) != null)
				{
					if( lineOfBEP == string.Empty || lineOfBEP[0] == '#' ) {
					} else {
						char[] separator = new char[]{ ' ', ',', ':', '\t' };
						string[] texts = lineOfBEP.Split( separator, System.StringSplitOptions.RemoveEmptyEntries );
						// A line without exactly five fields, or with an unknown axis letter,
						// stops reading the rest of the file. Both exits come before any list is
						// appended, so the three lists stay the same length.
						if( texts.Length!=5 ) { 
							break;
						}
						
						if( texts[0] == "X" || texts[0] == "x" ) {
							modes.Add( BeMode.X );
						} else if( texts[0] == "Y" || texts[0] == "y" ) {
							modes.Add( BeMode.Y );
						} else if( texts[0] == "Z" || texts[0] == "z" ) {
							modes.Add( BeMode.Z );
						} else {
							break;
						}
						
						int voxelIntX;
						// An unparsable coordinate leaves 0.
						int.TryParse( texts[1], out voxelIntX );
						int voxelIntY;
						int.TryParse( texts[2], out voxelIntY );
						int voxelIntZ;
						int.TryParse( texts[3], out voxelIntZ );
						vecs.Add( new IntVector3(voxelIntX, voxelIntY, voxelIntZ) );
						paths.Add( Path.Combine( dir.FullName, texts[4] ) );
						Debug.Log( Path.Combine( dir.FullName, texts[4] ) );
					}
				}
            }
        }
        catch(System.Exception exception)
        {
			Debug.Log("Exception :" + exception.ToString());
        }
		
		
		// The slice loading runs outside the try block.
		for( int i=0; i<modes.Count; ++i ) {
			Dictionary<IntVector3,IntColor> v = PngImporter.loadFromPNG( paths[i], modes[i], vecs[i] );
			foreach( KeyValuePair<IntVector3,IntColor> t in v ) {
				// A later slice replaces an earlier one at the same cell.
				if( voxels.ContainsKey(t.Key) ) {
					voxels.Remove(t.Key);
				}
				voxels.Add( t.Key, t.Value );
			}
		}
		
		return voxels;
	}
}
