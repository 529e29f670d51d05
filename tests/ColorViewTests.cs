/*
 * Drives the editor through Be.Run and checks what the screen dump reports: windows, slice and FPS
 * labels, palette buttons, the cell label under the pointer and which scene objects exist. Each
 * Run starts in a fresh copy of the test data folder.
 */
using Xunit;
using static Be;

// Jobs 1, 12, 14, 15 and 16: the start, the colours, the camera and the views.
public class ColorViewTests
{
	[Fact]
	public void StartShowsTheWindowsTheSliceTheFpsAndTheCursorOutsideTheMenu()
	{
		// Two screens, one with the pointer over the grid at (640, 400) and one over the menu at
		// (100, 400), so each per-screen line is expected twice except the cell label.
		string output = Run("frames 180", "move 640 400", "screen", "move 100 400", "screen");
		Assert.Equal(new[] { "File", "Color", "Control", "View", "File", "Color", "Control", "View" }, Lines(output, "window "));
		Assert.Equal(new[] { "Y=0 (0, 0, 0)", "Y=0 (0, 0, 0)" }, Lines(output, "label Slice:"));
		Assert.Equal(2, Lines(output, "label 60.0FPS").Length);
		// The cell label 0, 0, 0 shows only on the first screen, where the pointer is off the
		// menu.
		Assert.Single(Lines(output, "button 0, 0, 0"));
	}

	[Fact]
	public void ColoursAreEditedSelectedAddedAndPickedFromABlock()
	{
		// Picks palette #3, sets slider 2 to 128, edits the palette, adds the colour as #9, draws
		// with it at cell (1, 0, 0), then right-clicks the white block at the origin to pick its
		// colour.
		string output = Run("move 640 400", "click", "gui #3", "slider 2 128", "gui +#3", "gui -#1", "gui New Color", "move 646 400", "click", "screen", "move 640 400", "click right", "screen");
		// The label's 254, 128, 1 and the button's 1.00, 0.50, 0.00 agree as bytes over 255
		// rounded to two places, e.g. 128 / 255 ≈ 0.502; after the right click the label reads the
		// picked white.
		Assert.Equal(new[] { "254, 128, 1", "255, 255, 255" }, Lines(output, "label RGB: "));
		Assert.Equal(new[] { " (1.00, 0.50, 0.00, 1.00)", " (1.00, 0.50, 0.00, 1.00)" }, Lines(output, "button #9"));
		Assert.Contains("(1.0, 0.0, 0.0) (1.00, 0.50, 0.00, 1.00)", Lines(output, "object Voxel(Clone) "));
	}

	[Fact]
	public void LoadingAddsAPaletteEntryOnlyForANewColour()
	{
		string[] open = { "key ctrl+o", "gui in.bed", "gui Select" };
		// #9 is the first entry past the starting palette, and the file's dark blue is new, so it
		// lands there.
		Assert.Equal(new[] { " (0.00, 0.00, 0.50, 1.00)" }, Lines(Run([.. open, "screen"]), "button #9"));
		// Opening the same file again finds its colour already in the palette, so no #10 appears.
		Assert.Empty(Lines(Run([.. open, .. open, "screen"]), "button #10"));
	}

	// The cell under the pointer at (700, 400) after the commands.
	static string Cursor(params string[] commands) => Lines(Run([.. commands, "move 700 400", "screen"]), "button ")[0];

	[Fact]
	public void CameraTurnsPansZoomsAndLooksAtTheCursor()
	{
		// Untouched, (700, 400) is 60 pixels right of cell 0 at (640, 400), and at 6 pixels a cell
		// that is cell 10.
		Assert.Equal("10, 0, 0", Cursor());
		Assert.Equal("10, 0, -2", Cursor("drag right 100 0"));
		// A middle drag of 60 pixels pans by 10 cells at 6 pixels each, bringing cell 0 under the
		// pointer.
		Assert.Equal("0, 0, 0", Cursor("drag middle 60 0"));
		Assert.Equal("6, 0, 0", Cursor("wheel 0.5"));
		Assert.Equal("13, 0, 0", Cursor("hold pagedown", "frames 4", "release pagedown"));
		// A middle click brings the clicked cell 10 under (640, 401).
		Assert.Equal("10, 0, 0", Lines(Run("move 700 400", "click middle", "move 640 401", "screen"), "button ")[0]);
	}

	[Fact]
	public void ViewsAndOrthographic()
	{
		// Key 5 and the T button give the same view, so both put cell (10, 0, 5) under (700, 430).
		Assert.Equal("10, 0, 5", Lines(Run("key 5", "move 700 430", "screen"), "button ")[0]);
		Assert.Equal("10, 0, 5", Lines(Run("gui T", "move 700 430", "screen"), "button ")[0]);
		// In key 2's view no cell is under the pointer, so the first button line is the New
		// button.
		Assert.Equal("New", Cursor("key 2"));
		Assert.Equal("9, 0, 0", Cursor("gui Orthographic"));
	}

	[Fact]
	public void ShowRulerHidesAndShowsAxesAndRulers()
	{
		string output = Run("gui Show ruler", "screen");
		// Turning the toggle off removes axes and rulers; turning it back on brings three rulers
		// back.
		Assert.Single(Lines(output, "toggle off Show ruler"));
		Assert.Empty(Lines(output, "object Axis"));
		Assert.Empty(Lines(output, "object Ruler"));
		Assert.Equal(3, Lines(Run("gui Show ruler", "gui Show ruler", "screen"), "object Ruler").Length);
	}
}
