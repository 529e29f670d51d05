/*
 * Drives open, save, import and export through Be.Run and reads the files it leaves, or calls
 * PngImporter and BepImporter directly on files in tests/data. Relative names such as save.bed and
 * export.wrl resolve in the working folder that the last Run set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using static Be;

// Jobs 8-11 and 18: files, through the file browser. tests/data/two.png is 2 x 2: red at (0, 1), green at (1, 0), the rest not opaque.
public class FileTests
{
	const string Red = "(1.00, 0.00, 0.00, 1.00)", Green = "(0.00, 1.00, 0.00, 1.00)";

	// A line with alpha below 255 and comment lines load nothing.
	[Fact]
	public void OpenLoadsABedFileAndSaveWritesOneThatOpensAgain()
	{
		string[] open = { "key ctrl+o", "gui in.bed", "gui Select" };
		string[] loaded = { "(1.0, 2.0, 3.0) " + Red, "(-1.0, 0.0, 2.0) (0.00, 0.00, 0.50, 1.00)" };
		Assert.Equal(loaded, Voxels(open));
		Run([.. open, "key ctrl+s"]);
		// Save writes each block as x, y, z r, g, b alpha; lines starting with # are skipped here.
		Assert.Equal(new[] { "1, 2, 3 255, 0, 0 255", "-1, 0, 2 0, 0, 128 255" }, File.ReadAllLines("save.bed").Where(l => l[0] != '#'));
		// In a fresh folder save.bed can only come from the Save button, so reopening it after New
		// shows the round trip.
		Assert.Equal(loaded, Voxels([.. open, "gui Save", "gui New", "gui Open", "gui save.bed", "gui Select"]));
	}

	[Fact]
	public void ImportPngPutsThePictureInTheSlice()
	{
		// Three d presses put the Y slice at 3; pixel (x, y) goes to cell (x, 3, y), so red (0, 1)
		// lands at (0, 3, 1) and green (1, 0) at (1, 3, 0); pixels that are not opaque add
		// nothing.
		Assert.Equal(new[] { "(0.0, 3.0, 1.0) " + Red, "(1.0, 3.0, 0.0) " + Green },
			Voxels("key d", "key d", "key d", "key ctrl+i", "gui two.png", "gui Select"));
	}

	[Theory]
	[InlineData(BeMode.X, "1, 3, 3 255, 0, 0", "1, 2, 4 0, 255, 0")]
	[InlineData(BeMode.Y, "1, 2, 4 255, 0, 0", "2, 2, 3 0, 255, 0")]
	[InlineData(BeMode.Z, "1, 3, 3 255, 0, 0", "2, 2, 3 0, 255, 0")]
	public void PicturePixelsLandInTheirCells(BeMode mode, string red, string green)
	{
		// From origin (1, 2, 3), X mode adds px to z and py to y, so red (0, 1) gives (1, 3, 3); Y
		// mode adds px to x and py to z; Z mode adds px to x and py to y.
		Dictionary<IntVector3, IntColor> blocks = PngImporter.loadFromPNG(Path.Combine(AppContext.BaseDirectory, "data", "two.png"), mode, new IntVector3(1, 2, 3));
		Assert.Equal(new[] { red, green }, blocks.Select(b => b.Key + " " + b.Value));
	}

	[Fact]
	public void ImportBepPlacesEachPictureAsASlice()
	{
		Assert.Equal(new[] { "(0.0, 0.0, 1.0) " + Red, "(1.0, 0.0, 0.0) " + Green, "(5.0, 0.0, 0.0) (0.04, 0.08, 0.12, 1.00)" },
			Voxels("gui IMPORT(.bep)", "gui slices.bep", "gui Select"));
	}

	[Fact]
	public void ABepLineThatIsNotAxisXYZFileEndsTheReading()
	{
		Dictionary<IntVector3, IntColor> blocks = BepImporter.loadFromBEP(Path.Combine(AppContext.BaseDirectory, "data", "broken.bep"));
		// Only two cells, both at z 9, come back: reading stops at the first line not in the axis,
		// x, y, z, file form.
		Assert.Equal(new[] { "0, 1, 9", "1, 0, 9" }, blocks.Keys.Select(k => k.ToString()));
	}

	// Two neighbouring blocks: one shape without the side they share, or a shape for each block.
	// Under a comma-decimal locale the obj is still read, and the numbers written, with a decimal point.
	[Fact]
	public void ExportWritesOneShapeWithoutHiddenSidesOrAShapeABlock()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A comma-decimal culture prints one half as 0,5, so the checks below show that reading
		// and writing use a decimal point; finally restores the culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			string[] two = { "move 640 400", "click", "move 646 400", "click", "key ctrl+e" };
			Run(two);
			string wrl = File.ReadAllText("export.wrl");
			// Between takes the text after a header up to the next ], giving the point list and
			// the index list split at each -1 end marker.
			string[] points = Between(wrl, "point [").Split(',', StringSplitOptions.RemoveEmptyEntries);
			string[][] triangles = Between(wrl, "coordIndex [").Split("-1", StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).Select(t => t.Split(' ')).ToArray();
			// Two cubes have 12 triangles each; dropping the shared side's 2 triangles from each
			// gives 24 - 4 = 20.
			Assert.Equal(20, triangles.Length);
			Assert.Equal("0.500000 -0.500000 0.500000", points[0]);
			Assert.StartsWith(" 1.000 1.000 1.000,", Between(wrl, "color ["));
			// With unit blocks at x 0 and x 1, the shared side lies at x = 0.5, so no triangle may
			// have all three corners there.
			Assert.DoesNotContain(triangles, t => t.All(i => points[int.Parse(i)].Trim().StartsWith("0.500000 ")));
			Run([.. two[..4], "gui Multi Shape", "key ctrl+e"]);
			wrl = File.ReadAllText("export.wrl");
			// Multi Shape writes one Shape per block and keeps every side: 2 shapes, 24 triangle
			// end markers.
			Assert.Equal(2, wrl.Split("Shape {").Length - 1);
			Assert.Equal(24, wrl.Split(" -1 ").Length - 1);
			Assert.Contains("point [ 0.500000 -0.500000 0.500000,", wrl);
			Assert.Contains("color [ 1.000 1.000 1.000,", wrl);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	static string Between(string text, string start) => text.Substring(text.IndexOf(start) + start.Length).Split(']')[0];

	[Fact]
	public void FileBrowserEntersFoldersFiltersFilesAndCancels()
	{
		// The Open browser lists the sub folder and in.bed but not two.png, so it filters by file
		// type.
		string[] shown = Lines(Run("key ctrl+o", "screen"), "button ");
		Assert.Contains("sub/", shown);
		Assert.Contains("in.bed", shown);
		Assert.DoesNotContain("two.png", shown);
		string output = Run("key ctrl+o", "gui sub/", "screen");
		// The browser draws its title and then its folder, so the second label is the folder, now
		// ending in sub.
		Assert.EndsWith(Path.DirectorySeparatorChar + "sub", Lines(output, "label ")[1]);
		Assert.DoesNotContain("in.bed", Lines(output, "button "));
		// Going back up with .., picking in.bed and cancelling closes the browser and loads
		// nothing.
		output = Run("key ctrl+o", "gui sub/", "gui ..", "gui in.bed", "gui Cancel", "screen");
		Assert.DoesNotContain("Cancel", Lines(output, "button "));
		Assert.Empty(Lines(output, "object Voxel"));
	}
}
