/*
 * Writes voxels to "save.bed" in the working directory as three '#' header lines followed by one
 * line per voxel: position, colour and a fixed alpha of 255.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;




public class BedExporter {
	public static void exportToSaveBED( Dictionary<IntVector3,IntColor> voxels ) {
		
		FileInfo f = new FileInfo( "save.bed");
		
		using (StreamWriter w = f.CreateText())
        {
            w.WriteLine("#be! data file");
        	w.WriteLine("#(int)x (int)y (int)z (int)r (int)g (int)b (int)a");
			w.WriteLine("#delimiters are space' ', tab'\\t', camma',' and colon':'.");
			
			// A null or empty dictionary still produces a file containing only the header.
			if( voxels == null || voxels.Count == 0 ) {
				
			} else {
				foreach( KeyValuePair<IntVector3,IntColor> voxel in voxels ) {
					// The trailing 255 is the alpha that BedImporter requires in order to keep the
					// line.
					w.WriteLine( voxel.Key.ToString() +" " + voxel.Value.ToString() + " 255" );
				}
			}
        }
	}
}
