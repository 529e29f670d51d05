/*
 * Draws and edits blocks through Be.Run and Be.Voxels, checking blocks as position plus colour, or
 * labels such as the slice and the size. Shared command lists like Row are spread into longer runs
 * so tests build on the same starting strokes.
 */
using Xunit;
using static Be;

// Jobs 2-7, 13 and 17: drawing and editing blocks. At the start the pointer at (640 + 6 i, 400) is over the cell (i, 0, 0).
public class EditTests
{
	/// <summary>
	/// Colours as the screen dump prints them; palette #3 draws Red.
	/// </summary>
	const string White = "(1.00, 1.00, 1.00, 1.00)", Red = "(1.00, 0.00, 0.00, 1.00)";
	/// <summary>
	/// Three clicks that place white blocks at cells (0, 0, 0), (1, 0, 0) and (2, 0, 0); Row[..4]
	/// keeps the first two.
	/// </summary>
	static readonly string[] Row = { "move 640 400", "click", "move 646 400", "click", "move 652 400", "click" };

	[Fact]
	public void ClickAddsRecoloursAndRemovesBlocks()
	{
		// Clicking an empty cell adds a block in the current colour, clicking it in another colour
		// recolours it, and clicking it again in the same colour removes it.
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + White }, Voxels("move 640 400", "click"));
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + Red }, Voxels("move 640 400", "click", "gui #3", "click"));
		Assert.Empty(Voxels("move 640 400", "click", "click"));
	}

	[Fact]
	public void KeysAndButtonsTurnThenMoveTheSlice()
	{
		// Trace: d moves the Y slice to 1 then 2; e turns it to X at 0 keeping the point (0, 2,
		// 0); w moves X to -1; the first z+ turns to Z at 0, the second moves it to 1; x moves it
		// back to 0.
		string output = Run("key d", "screen", "key d", "screen", "key e", "screen", "key w", "screen", "gui z+", "screen", "gui z+", "screen", "key x", "screen");
		Assert.Equal(new[] { "Y=1 (0, 1, 0)", "Y=2 (0, 2, 0)", "X=0 (0, 2, 0)", "X=-1 (-1, 2, 0)", "Z=0 (-1, 2, 0)", "Z=1 (-1, 2, 1)", "Z=0 (-1, 2, 0)" },
			Lines(output, "label Slice:"));
	}

	[Fact]
	public void AddModeFillsTheCellBesideABlockAndDelModeRemovesOne()
	{
		// After key f, the click at (640, 401) fills (0, 0, -1), the cell beside the origin block.
		string[] added = Voxels("move 640 400", "click", "key f", "move 640 401", "click");
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + White, "(0.0, 0.0, -1.0) " + White }, added);
		// In DEL mode the click at (640, 400) removes (0, 0, -1) and leaves the origin block.
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + White }, Voxels("move 640 400", "click", "key f", "move 640 401", "click", "gui DEL", "move 640 400", "click"));
	}

	[Fact]
	public void SliceViewShowsOtherSlicesSeeThroughOrHides()
	{
		// Draws at the origin, raises the slice to Y=2, then draws at (10, 2, -3).
		string[] draw = { "move 640 400", "click", "key d", "key d", "move 700 400", "click" };
		// Blocks outside the current slice show at alpha 0.30.
		string seeThrough = "(0.0, 0.0, 0.0) (1.00, 1.00, 1.00, 0.30)", other = "(10.0, 2.0, -3.0) " + White;
		Assert.Equal(new[] { seeThrough, other }, Voxels(draw));
		// ASIDE slices hides the blocks of other slices.
		Assert.Equal(new[] { other }, Voxels([.. draw, "gui ASIDE slices"]));
		// Key s takes the slice off Y=2, so both blocks turn see-through.
		Assert.Equal(new[] { seeThrough, "(10.0, 2.0, -3.0) (1.00, 1.00, 1.00, 0.30)" }, Voxels([.. draw, "gui ASIDE slices", "key s"]));
		// With only the slice shown and the slice away from both blocks, nothing is drawn.
		Assert.Empty(Voxels([.. draw, "gui only the slice", "key s"]));
	}

	[Fact]
	public void UndoAndRedoAClick()
	{
		Assert.Empty(Voxels("move 640 400", "click", "key ctrl+z"));
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + White }, Voxels("move 640 400", "click", "key ctrl+z", "key ctrl+y"));
	}

	[Fact]
	public void ANewEditDropsTheRedoSteps()
	{
		// Undo removes the origin block; the new click at (1, 0, 0) clears the redo step, so
		// ctrl+y brings nothing back.
		Assert.Equal(new[] { "(1.0, 0.0, 0.0) " + White }, Voxels("move 640 400", "click", "key ctrl+z", "move 646 400", "click", "key ctrl+y"));
	}

	[Fact]
	public void NewRemovesEveryBlockUndoably()
	{
		// New clears all three blocks as one step, so a single undo returns them.
		Assert.Empty(Voxels([.. Row, "gui New"]));
		Assert.Equal(3, Voxels([.. Row, "gui New", "key ctrl+z"]).Length);
	}

	[Fact]
	public void VoxelSizeResizesBlocksCursorAndGizmos()
	{
		string output = Run([.. Row[..4], "slider 4 2.7", "screen"]);
		// Slider 4 set to 2.7 reads 2.5mm, and block and cursor positions scale with it: cell 1
		// sits at x = 2.5.
		Assert.Equal(new[] { "2.5mm" }, Lines(output, "label size: "));
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + White, "(2.5, 0.0, 0.0) " + White }, Lines(output, "object Voxel(Clone) "));
		Assert.StartsWith("(2.5, 0.0, 0.0)", Lines(output, "object SelectOne(Clone) ")[0]);
		Assert.StartsWith("(73.8, 73.8, -2.2)", Lines(output, "object Ruler(Clone) ")[0]);
	}

	// Selected from its high corner to its low one, cut, then pasted where the pointer is while ctrl is held.
	[Fact]
	public void BoxIsCutAndPastedWhereCtrlShowsIt()
	{
		// Shift-click at (652, 400) marks cell 2 and the plain click at (640, 400) marks cell 0;
		// ctrl+x cuts the three blocks, and holding ctrl at (640, 424) shows where they would go.
		string[] cut = [.. Row, "hold shift", "click", "release shift", "move 640 400", "click", "key ctrl+x", "key escape", "move 640 424", "hold ctrl"];
		string output = Run([.. cut, "screen"]);
		Assert.Empty(Lines(output, "object Voxel"));
		// The shown box reports (1.0, 0.0, 8.0), the middle of the three cells the paste then
		// fills at z = 8.
		Assert.StartsWith("(1.0, 0.0, 8.0)", Lines(output, "object SelectRect(Clone) ")[0]);
		Assert.Equal(new[] { "(0.0, 0.0, 8.0) " + White, "(1.0, 0.0, 8.0) " + White, "(2.0, 0.0, 8.0) " + White }, Voxels([.. cut, "key ctrl+v"]));
	}

	[Fact]
	public void UndoAndRedoACut()
	{
		// Here the box runs from cell 0 to cell 1, low corner first, and delete removes it,
		// leaving cell 2.
		string[] cut = [.. Row, "move 640 400", "hold shift", "click", "release shift", "move 646 400", "click", "key delete"];
		Assert.Equal(new[] { "(2.0, 0.0, 0.0) " + White }, Voxels(cut));
		Assert.Equal(3, Voxels([.. cut, "key ctrl+z"]).Length);
		Assert.Equal(new[] { "(2.0, 0.0, 0.0) " + White }, Voxels([.. cut, "key ctrl+z", "key ctrl+y"]));
	}

	[Fact]
	public void UndoAndRedoAFill()
	{
		// The box spans cells 0 to 3 although cell 3 is empty; key g fills all four in red.
		string[] fill = [.. Row, "move 640 400", "hold shift", "click", "release shift", "move 658 400", "click", "gui #3", "key g"];
		string[] red = { "(0.0, 0.0, 0.0) " + Red, "(1.0, 0.0, 0.0) " + Red, "(2.0, 0.0, 0.0) " + Red, "(3.0, 0.0, 0.0) " + Red };
		Assert.Equal(red, Voxels(fill));
		// Undo restores the three white blocks and empties cell 3 again.
		Assert.Equal(new[] { "(0.0, 0.0, 0.0) " + White, "(1.0, 0.0, 0.0) " + White, "(2.0, 0.0, 0.0) " + White }, Voxels([.. fill, "key ctrl+z"]));
		Assert.Equal(red, Voxels([.. fill, "key ctrl+z", "key ctrl+y"]));
	}
}
