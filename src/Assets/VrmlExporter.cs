/*
 * Writes voxels as a VRML 2.0 text file, drawing each voxel with one mesh read from an OBJ file
 * under Application.dataPath. importFromObj fills the static vertexs and faces arrays, and both
 * export methods call it first, so the arrays are shared state and are replaced on each export.
 * The multi-shape export writes a separate Shape with the whole mesh for each voxel. The
 * single-shape export merges all voxels into one IndexedFaceSet and leaves out the face pairs that
 * touch a neighboring voxel. Each vertex is placed at its voxel's center and gets that voxel's
 * material color.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// name is the OBJ file name relative to Application.dataPath; the static strings are values a
/// caller can copy into it.
/// </summary>
public struct ObjFileName
{
    public string name;
    public static string CUBE = "1mm_cube.obj";
    public static string FILLET_CUBE = string.Empty;
    public static string LARGE_CUBE = string.Empty;
}

public class VrmlExporter
{
    /// <summary>
    /// Flat x, y, z triples from the OBJ's v lines, with x and z already negated.
    /// </summary>
    static float[] vertexs;
    /// <summary>
    /// Zero-based vertex indices, three per triangle, from the OBJ's f lines.
    /// </summary>
    static int[] faces;

    static VrmlExporter()
    {
    }

    static void importFromObj(ObjFileName objName)
    {
        // Only v and f lines are read. Each f line adds its first three indices, shifted from
        // one-based to zero-based, so "f 1 2 3" becomes 0 1 2. A parse or read error is logged,
        // and whatever was read before it still becomes the arrays.
        string filePath = Application.dataPath + "/" + objName.name;
        string buffer;
        List<float> vl = new List<float>();
        List<int> il = new List<int>();
        FileInfo fi = new FileInfo(filePath);
        try
        {
            using (StreamReader sr = new StreamReader(fi.OpenRead(), Encoding.UTF8))
            {
                while ((buffer = sr.ReadLine()) != null)
                {
                    if (buffer == string.Empty || buffer[0] == '#') continue;
                    string[] words = buffer.Split(' ');

                    if (words[0] == "v")
                    {
                        // Negating both x and z turns the mesh half a turn about the Y axis.
                        float x = -float.Parse(words[1], CultureInfo.InvariantCulture);
                        float y = float.Parse(words[2], CultureInfo.InvariantCulture);
                        float z = -float.Parse(words[3], CultureInfo.InvariantCulture);
                        vl.Add(x);
                        vl.Add(y);
                        vl.Add(z);
                    }
                    else if (words[0] == "f")
                    {
                        int p1 = int.Parse(words[1]) - 1;
                        int p2 = int.Parse(words[2]) - 1;
                        int p3 = int.Parse(words[3]) - 1;
                        il.Add(p1);
                        il.Add(p2);
                        il.Add(p3);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Exception :" + e.ToString());
        }
        vertexs = vl.ToArray();
        faces = il.ToArray();
    }

    static string VoxelToString(VoxelModel voxel)
    {
        // The color comes from the shared material of the voxel's renderer, so every vertex of the
        // shape gets the same color.
        Component c = voxel.GameObjectOfView.transform.GetComponent("MeshFilter");
        MeshFilter mf = (MeshFilter)c;
        Color color = mf.renderer.sharedMaterial.color;
        Vector3 center = voxel.Position.ToVector3();

        StringBuilder builder = new StringBuilder();
        builder.Append("# " + mf.name + " ");
        builder.Append(string.Format("x:{0} y:{1} z:{2},", voxel.Position.X, voxel.Position.Y, voxel.Position.Z));
        // The comment line carries both the grid position and the world center.
        builder.Append(string.Format(CultureInfo.InvariantCulture, "x:{0} y:{1} z:{2}", center.x, center.y, center.z));
        builder.Append("\r\n");
        builder.Append("Shape {\r\n");
        builder.Append("\tgeometry IndexedFaceSet {\r\n\t\tcoord Coordinate {\r\n\t\t\tpoint [ ");
        // Example: for a center of (1, 2, 3), a mesh vertex (x, y, z) is written as (x·Scale + 1,
        // y·Scale + 2, z·Scale − 3).
        for (int i = 0; i < vertexs.Length; i += 3)
        {
            builder.Append(string.Format(CultureInfo.InvariantCulture, "{0:F6} {1:F6} {2:F6},",
                vertexs[i] * IntVector3.Scale + center.x,
                vertexs[i + 1] * IntVector3.Scale + center.y,
                vertexs[i + 2] * IntVector3.Scale - center.z));
        }
        builder.Append("]}\r\n");
        // With colorPerVertex TRUE, VRML needs one color per point, so this loop repeats the same
        // color once per vertex triple.
        builder.Append("\t\tcolorPerVertex TRUE\r\n\t\tcolor Color {\r\n\t\t\tcolor [ ");
        for (int i = 0; i < vertexs.Length; i += 3)
        {
            builder.Append(string.Format(CultureInfo.InvariantCulture, "{0:F3} {1:F3} {2:F3},",
                color.r, color.g, color.b));
        }
        builder.Append("]}\r\n");
        builder.Append("\t\tcoordIndex [ ");
        for (int i = 0; i < faces.Length; i += 3)
        {
            // Each triangle becomes three indices followed by -1, the VRML end-of-face marker. The
            // indices refer to this Shape's own point list.
            builder.Append(string.Format("{0} {1} {2} -1 ",
                faces[i], faces[i + 1], faces[i + 2]));
        }
        builder.Append("]}\r\n}\r\n");
        return builder.ToString();
    }

    /// <summary>
    /// Writes the header and then one Shape per voxel to wrlFilePath, overwriting any existing
    /// file. voxels is only read.
    /// </summary>
    public static void VoxelsToMultiShapeVRMLFile(ObjFileName objName, ref Dictionary<IntVector3, VoxelModel> voxels, string wrlFilePath)
    {
        Debug.Log(objName.name);
        importFromObj(objName);

        StringBuilder builder = new StringBuilder();

        builder.Append(
            "#VRML V2.0 utf8\r\n"
            + "#Exported from be!(Block Editor) by torvotix/GARDENO.\r\n\r\n"
            );


        foreach (VoxelModel voxel in voxels.Values)
        {
            builder.Append(VoxelToString(voxel));
        }

        using (StreamWriter sw = new StreamWriter(wrlFilePath, false))
        {
            sw.Write(builder.ToString());
        }
    }

    public static void VoxelsToSingleShapeVRMLFile(ObjFileName objName, ref Dictionary<IntVector3, VoxelModel> voxels, string wrlFilePath)
    {
        Debug.Log(objName.name);
        importFromObj(objName);

        StringBuilder builder = new StringBuilder();
        builder.Append(
            "#VRML V2.0 utf8\r\n"
            + "#Exported from be! by torvotix/GARDENO.\r\n\r\n");


        // Points, colors and indices are gathered in three separate builders, because the single
        // Shape needs its full point list before the color and index lists.
        builder.Append("Shape {\r\n\tgeometry IndexedFaceSet {\r\n\t\tcoord Coordinate {\r\n\t\t\tpoint [");
        StringBuilder pointBuilder = new StringBuilder();
        StringBuilder colorBuilder = new StringBuilder();
        StringBuilder coordBuilder = new StringBuilder();

        int count = 0;
        foreach (VoxelModel voxel in voxels.Values)
        {
            IntVector3 pos = voxel.Position;
            MeshFilter mf = (voxel.GameObjectOfView.transform.GetComponent("MeshFilter")) as MeshFilter;
            Color color = mf.renderer.sharedMaterial.color;
            Vector3 center = pos.ToVector3();

            for (int i = 0; i < vertexs.Length; i += 3)
            {
                pointBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:F6} {1:F6} {2:F6},",
                    vertexs[i] * IntVector3.Scale + center.x,
                    vertexs[i + 1] * IntVector3.Scale + center.y,
                    vertexs[i + 2] * IntVector3.Scale - center.z));
                colorBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:F3} {1:F3} {2:F3},",
                    color.r, color.g, color.b));
            }
            // shiftNum picks a triangle pair from faces: pair 0-1 when no voxel is at y+1, 2-3 at
            // y-1, 4-5 at z+1, 8-9 at z-1, 6-7 at x+1 and 10-11 at x-1. Faces shared by two voxels
            // are thus left out, while every vertex and color is still written. faces needs at
            // least 12 triangles in this order.
            int shiftNum = 0;
            // plus is the index of this voxel's first point in the shared point list. Each voxel
            // appends vertexs.Length / 3 points, so with an 8-point mesh the third voxel (count 2)
            // starts at 16.
            int plus = count * (vertexs.Length / 3);

            //+y
            if (!voxels.ContainsKey(pos.getYPlus(1)))
            {
                shiftNum = 0;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
                shiftNum = 1;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
            }
            //-y
            if (!voxels.ContainsKey(pos.getYPlus(-1)))
            {
                shiftNum = 2;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
                shiftNum = 3;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
            }
            //+z
            if (!voxels.ContainsKey(pos.getZPlus(1)))
            {
                shiftNum = 4;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
                shiftNum = 5;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
            }
            //-z
            if (!voxels.ContainsKey(pos.getZPlus(-1)))
            {
                shiftNum = 8;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
                shiftNum = 9;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
            }
            //+x
            if (!voxels.ContainsKey(pos.getXPlus(1)))
            {
                shiftNum = 6;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
                shiftNum = 7;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
            }
            //-x
            if (!voxels.ContainsKey(pos.getXPlus(-1)))
            {
                shiftNum = 10;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
                shiftNum = 11;
                coordBuilder.Append(string.Format("{0} {1} {2} -1 ",
                    faces[shiftNum * 3] + plus, faces[shiftNum * 3 + 1] + plus, faces[shiftNum * 3 + 2] + plus));
            }
            // count advances once per voxel, in the same order the points were appended, which
            // keeps plus in step with the point list.
            count++;
        }

        // The three lists are joined in VRML order (points, colors, indices), then the file at
        // wrlFilePath is overwritten.
        builder.Append(pointBuilder.ToString());
        builder.Append("]}\r\n\t\tcolorPerVertex TRUE\r\n\t\tcolor Color {\r\n\t\t\tcolor [ ");
        builder.Append(colorBuilder.ToString());
        builder.Append("]}\r\n\t\tcoordIndex [ ");
        builder.Append(coordBuilder.ToString());
        builder.Append("]}\r\n}\r\n");

        using (StreamWriter sw = new StreamWriter(wrlFilePath, false))
        {
            sw.Write(builder.ToString());
        }
    }
}
