/*
 * Unit tests of helper types, run without a room: integer grid regions and the order in which they
 * visit cells, HSV colours, the math helpers, and the input library's device binding sources.
 * Indices are row-major in the array size passed in, so the index is x + y * width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using InControl;
using UnityEngine;
using Xunit;

public class UtilityTests
{
	static IntVector2 V(int x, int y) { return new IntVector2(x, y); }

	/// <summary>
	/// Runs an iteration and joins each visited index with its place, as in "6:CornerBottomLeft".
	/// </summary>
	static string Walk(Action<Action<int, int, int, ArrayRegion.PerimeterContext>> iterate)
	{
		var cells = new List<string>();
		iterate((i, x, y, c) => cells.Add(i + ":" + c));
		return string.Join(" ", cells);
	}

	[Fact]
	public void RegionsClipExpandAndIterateRowByRowOrAlongAnAxis()
	{
		var r = ArrayRegion.WithCenterAndSize(V(5, 5), V(3, 3));
		// A 3x3 region centred on (5,5) has min (4,4) and a max of (7,7), which is excluded.
		Assert.Equal("[min=(4, 4) max=(7, 7) size=(3, 3)]", r.ToString());
		// Clipping by the 6x6 region at the origin leaves (4,4) up to (6,6), size 2x2.
		var clipped = r.ClippedBy(ArrayRegion.WithSize(6));
		Assert.Equal(V(2, 2), clipped.size);
		Assert.True(r.Contains(clipped) && r.Contains(6, 6) && !r.Contains(V(7, 6)));
		// Taking in (8,1) moves max x to 9 and min y to 1.
		Assert.Equal("[min=(4, 1) max=(9, 7) size=(5, 6)]", r.ExpandedTo(V(8, 1)).ToString());
		var cells = new List<int>();
		// The 2x2 region at (1,1) in a 4-wide array visits 5, 6, 9 and 10.
		ArrayRegion.WithPosAndSize(V(1, 1), 2).IterateAll(V(4, 4), (i, x, y) => cells.Add(i));
		// Pairs two 2x2 regions cell by cell: source 1, 2, 4, 5 in a 3-wide array with destination
		// 0 to 3 in a 2-wide one, recorded as source * 10 + destination: 10, 21, 42, 53.
		ArrayRegion.MuxIterateAll(ArrayRegion.WithPosAndSize(V(1, 0), V(2, 2)), V(3, 2), ArrayRegion.WithSize(2), V(2, 2), (si, sp, di, dp) => cells.Add(si * 10 + di));
		// A direction of (7,0) steps along +x: from (3,1) the ray visits 8 and 9, then stops at
		// the edge.
		ArrayRegion.WithSize(5).IterateAxisRay(V(3, 1), V(7, 0), 9, (i, x, y) => cells.Add(i));
		// Along -y from (0,2) the ray visits 10, 5 and 0.
		ArrayRegion.WithSize(5).IterateAxisRay(V(0, 2), V(0, -1), 9, (i, x, y) => cells.Add(i));
		Assert.Equal(new[] { 5, 6, 9, 10, 10, 21, 42, 53, 8, 9, 10, 5, 0 }, cells);
		// Regions of different sizes, 3x3 and 2x2, cannot be paired.
		Assert.Throws<InvalidOperationException>(() => ArrayRegion.MuxIterateAll(r, V(9, 9), clipped, V(9, 9), (a, b, c, d) => { }));
		// A diagonal direction is rejected.
		Assert.Throws<ArgumentOutOfRangeException>(() => r.IterateAxisRay(V(0, 0), V(1, 1), 1, (i, x, y) => { }));
		Assert.False(r.Any(V(0, 9), (i, x, y) => true));
		// Moved to the origin, the region's top-right cell in a 3x3 array is index 8.
		Assert.True(r.OffsetBy(V(-4, -4)).Any(V(3, 3), (i, x, y) => i == 8));
		// IntVector2 compares by value, and its hash depends on component order.
		Assert.True(V(1, 2) != V(2, 1) && V(1, 2).Equals((object)V(1, 2)) && V(1, 2).GetHashCode() != V(2, 1).GetHashCode());
	}

	[Fact]
	public void PerimeterBorderAndCornersWalkFromBottomLeft()
	{
		var r = ArrayRegion.WithPosAndSize(V(1, 1), 3);
		// Walks row by row from the bottom left, leaves out the centre 12, and tags each cell with
		// its place.
		Assert.Equal("6:CornerBottomLeft 7:EdgeBottom 8:CornerBottomRight 11:EdgeLeft 13:EdgeRight 16:CornerTopLeft 17:EdgeTop 18:CornerTopRight",
			Walk(f => r.IteratePerimeter(V(5, 5), f)));
		// In a region one cell wide every cell is Single.
		Assert.Equal("1:Single 6:Single", Walk(f => ArrayRegion.WithPosAndSize(V(1, 0), V(1, 2)).IteratePerimeter(V(5, 5), f)));
		// IterateBorder walks the ring just outside the 1x1 region at (1,1): all eight neighbours
		// in a 3x3 array.
		Assert.Equal("0:CornerBottomLeft 1:EdgeBottom 2:CornerBottomRight 3:EdgeLeft 5:EdgeRight 6:CornerTopLeft 7:EdgeTop 8:CornerTopRight",
			Walk(f => ArrayRegion.WithPosAndSize(V(1, 1), 1).IterateBorder(V(3, 3), f)));
		// The border corners lie one cell outside the region: (0,0), (4,0), (0,4) and (4,4).
		Assert.Equal("0:CornerBottomLeft 4:CornerBottomRight 20:CornerTopLeft 24:CornerTopRight", Walk(f => r.IterateBorderCorners(V(5, 5), f)));
		// (3,2) is on the right edge; (2,2) is the centre.
		Assert.True(r.IsOnPerimeter(V(3, 2)) && !r.IsOnPerimeter(V(2, 2)));
	}

	[Fact]
	public void HsvRoundTripsAndHandlesGreyBlackAndHueWrap()
	{
		// Green is the largest channel, so hue = 60 * (2 + (0.4 - 0.2) / 0.4) = 150.
		var hsv = new ColorHsv(new Color(0.2f, 0.6f, 0.4f));
		Assert.Equal(150, hsv.h, 3);
		Assert.Equal(new Color(0.2f, 0.6f, 0.4f).ToString(), hsv.ToColor().ToString());
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), new ColorHsv(new Color(0.5f, 0.5f, 0.5f)).ToColor());
		// Black has no hue and reports -1.
		Assert.Equal(-1, new ColorHsv(Color.black).h);
		Assert.Equal(Color.black, new ColorHsv(Color.black).ToColor());
		// Hue wraps every 360 degrees, so 370 gives the same colour as 10.
		Assert.Equal(new ColorHsv(10, 1, 1).ToColor(), new ColorHsv(370, 1, 1).ToColor());
	}

	[Fact]
	public void MathEscWrapsRepeatsRemapsAndRoundsAtTheEdges()
	{
		// 10 wraps to 0 in [0, 10), and -1 wraps to 9.
		Assert.Equal(new[] { 0f, 9, 3 }, new[] { MathEsc.Wrap(10f, 0, 10), MathEsc.Wrap(-1, 0, 10), MathEsc.Wrap(7, 5, 3) });
		// Repeat keeps the top end, so 10 stays 10. WrapAngle180 maps 190 to -170 and 180 to -180,
		// and WrapAngle360 maps -90 to 270.
		Assert.Equal(new[] { 10f, 9.000001f, -170, -180, 270 }, new[] { MathEsc.Repeat(10, 0, 10), MathEsc.Repeat(-1, 0, 10),
			MathEsc.WrapAngle180(190), MathEsc.WrapAngle180(180), MathEsc.WrapAngle360(-90) });
		// 5 in 0..10 maps to 50 in 0..100. With the input range 2..2 the result is the low output,
		// 7.
		Assert.Equal(new[] { 50f, 50, 7 }, new[] { MathEsc.RemapLerp(5, 0, 10, 0, 100), MathEsc.RemapLerp(15, 0, 10, 0, 100), MathEsc.RemapLerp(3, 2, 2, 7, 9) });
		// Rounds to six decimal places.
		Assert.Equal(0.123457f, MathEsc.Round(0.12345678f));
		Assert.Equal(3, MathEsc.RoundToInt(2.7f));
		Assert.True(MathEsc.Clamp(9L, 1L, 5L) == 5 && MathEsc.Clamp(-3.0, 1.0, 5.0) == 1);
	}

	[Fact]
	public void DeviceBindingSourcesReadTheirControlCompareByItAndSaveIt()
	{
		EngineLoop.Reset();
		var use = new DeviceBindingSource(InputControlType.Action1);
		var device = InControl.InputManager.ActiveDevice;
		// Space held for one frame reads as Action1 on the active device with value 1; a null
		// device reads false.
		Input.SetKey(KeyCode.Space, true);
		EngineLoop.RunFrame();
		Assert.True(use.GetState(device) && use.GetValue(device) == 1 && !use.GetState(null));
		// Action4 is not pressed, so its value is 0.
		Assert.Equal(0, new DeviceBindingSource(InputControlType.Action4).GetValue(device));
		EngineLoop.Reset();
		var same = new DeviceBindingSource(InputControlType.Action1);
		// Two sources with the same control are equal and hash alike.
		Assert.True(use == same && use.Equals((object)same) && use.GetHashCode() == same.GetHashCode());
		Assert.True(use != new DeviceBindingSource(InputControlType.Action2) && use != null && use.Name == "");
		// Binding the source to an action makes it valid.
		use.BoundTo = new PlayerAction();
		Assert.True(use.IsValid);
		var stream = new MemoryStream();
		// Save writes the control, and Load reads it back once the stream is rewound.
		new DeviceBindingSource(InputControlType.Command).Save(new BinaryWriter(stream));
		stream.Position = 0;
		var loaded = new DeviceBindingSource();
		loaded.Load(new BinaryReader(stream));
		Assert.Equal(InputControlType.Command, loaded.Control);
	}
}
