/*
 * Describes an axis-aligned rectangle of integer cells and walks the matching slice of a flat,
 * row-major array whose row width is the parent size. Traversals start at the region's first cell
 * index and add one per cell. At the end of each row they skip the parent cells outside the
 * region. Perimeter walks also tag each cell with a PerimeterContext, so callers can tell corners
 * from edges.
 */
using System;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public struct ArrayRegion
{
	public enum PerimeterContext
	{
		EdgeTop,
		EdgeLeft,
		EdgeRight,
		EdgeBottom,
		CornerTopLeft,
		CornerTopRight,
		CornerBottomLeft,
		CornerBottomRight,
		Single,
	}


	/// <summary>
	/// min is inclusive and max is exclusive, as Contains shows. size is worked out once in the
	/// constructor as max minus min, and all three fields are readonly.
	/// </summary>
	public readonly IntVector2 min;
	public readonly IntVector2 max;
	public readonly IntVector2 size;
	public static readonly ArrayRegion Empty = new ArrayRegion(IntVector2.Zero, IntVector2.Zero);
	/// <summary>
	/// Holds the number of PerimeterContext values, currently nine, read once by reflection when
	/// the type is initialised.
	/// </summary>
	public static int PerimeterContextCount = Enum.GetValues(typeof (PerimeterContext)).Length;


	public ArrayRegion(IntVector2 min, IntVector2 max)
	{
		this.min = min;
		this.max = max;
		size = new IntVector2(this.max.x - this.min.x, this.max.y - this.min.y);
	}

	public ArrayRegion(int r) : this(IntVector2.Zero, new IntVector2(r, r))
	{
	}

	public ArrayRegion(IntVector2 size) : this(IntVector2.Zero, size)
	{
	}

	public override string ToString()
	{
		return string.Format("[min={0} max={1} size={2}]", min, max, size);
	}


	/// <summary>
	/// Row-major index. For example, x=2, y=1 in a parent 4 wide gives 2 + 1*4 = 6.
	/// </summary>
	public static int CalcIndex(int x, int y, int width)
	{
		return x + y*width;
	}

	public static int CalcIndex(IntVector2 v, int width)
	{
		return v.x + v.y*width;
	}


	public static bool IsCorner(PerimeterContext c)
	{
		return c == PerimeterContext.CornerBottomLeft
		       || c == PerimeterContext.CornerBottomRight
		       || c == PerimeterContext.CornerTopLeft
		       || c == PerimeterContext.CornerTopRight;
	}

	/// <summary>
	/// Walks two regions of equal size in step, possibly in parents of different widths. The
	/// callback gets the source index and position, then the destination index and position.
	/// </summary>
	public static void MuxIterateAll(ArrayRegion src, IntVector2 srcParentSize,
	                                 ArrayRegion dst, IntVector2 dstParentSize,
	                                 Action<int, IntVector2, int, IntVector2> fn)
	{
		// A parent with a zero dimension returns before the size check, so mismatched regions do
		// not throw in that case.
		if (srcParentSize.x == 0 || srcParentSize.y == 0 || dstParentSize.x == 0 || dstParentSize.y == 0)
		{
			return;
		}

		if (src.size != dst.size)
		{
			throw new InvalidOperationException("MuxIterateAll different sizes");
		}

		int w = src.size.x;
		int h = src.size.y;
		int si = CalcIndex(src.min.x, src.min.y, srcParentSize.x);
		int di = CalcIndex(dst.min.x, dst.min.y, dstParentSize.x);
		// This is the skip from the end of one region row to the start of the next. For a parent 5
		// wide and a region 3 wide, the skip is 2.
		int fillZeroSrc = srcParentSize.x - src.size.x;
		int fillZeroDst = dstParentSize.x - dst.size.x;
		var srcPos = src.min;
		var dstPos = dst.min;
		for (int j = 0; j < h; j++)
		{
			srcPos.x = src.min.x;
			dstPos.x = dst.min.x;
			for (int i = 0; i < w; i++)
			{
				// have to have that parameter ordering
				fn(si, srcPos, di, dstPos);
				si++;
				di++;
				srcPos.x++;
				dstPos.x++;
			}

			srcPos.y++;
			dstPos.y++;
			si += fillZeroSrc;
			di += fillZeroDst;
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void Test()
	{
		var parentSize = new IntVector2(4, 4);


		var a = WithPosAndSize(parentSize, IntVector2.Zero);
		var b = WithPosAndSize(parentSize, new IntVector2(1, 1));
		var c = WithPosAndSize(parentSize, new IntVector2(2, 2));
		var d = WithPosAndSize(parentSize, new IntVector2(3, 3));
		var e = WithPosAndSize(parentSize, new IntVector2(4, 4));

		var f = WithPosAndSize(parentSize, new IntVector2(0, 4));
		var g = WithPosAndSize(parentSize, new IntVector2(4, 0));
		var h = WithPosAndSize(parentSize, new IntVector2(1, 4));
		var k = WithPosAndSize(parentSize, new IntVector2(4, 1));

		var region = WithSize(11);
		var p = region.size;
		var values = new IntVector2[region.CalcArea()];

		for (int j = 0; j < p.y; j++)
		{
			int fillZero = j*p.x;
			for (int x = 0; x < p.x; x++)
			{
				values[x + fillZero] = new IntVector2(x, j);
			}
		}

		// start
		Func<IntVector2[], IntVector2, Func<Action<IntVector2, Action<int, int, int, PerimeterContext>>, string>> iterPerimeter =
			(array, arraySize) => (iterFunction) =>
			{
				var sb = new StringBuilder();
				iterFunction(arraySize, (i, x, y, context) => { sb.Append(array[i].ToString()); });

				string res = sb.ToString();
				Debug.Log(res);
				return res;
			};

		Func<IntVector2[], IntVector2, Func<Action<IntVector2, Action<int, int, int>>, string>> iter =
			(array, arraySize) => (iterFunction) =>
			{
				var sb = new StringBuilder();
				iterFunction(arraySize, (i, x, y) => { sb.Append(array[i].ToString()); });
				string res = sb.ToString();
				Debug.Log(res);
				return res;
			};

		var iterPerimeterFn = iterPerimeter(values, p);
		var iterFn = iter(values, p);

		Debug.Log("-------------------- IterateAll");

		Debug.Log("-------------------- IteratePerimeter");
		Debug.Log("-------------------- IterateBorder");
		Debug.Log("-------------------- IterateBorderCorners");
	}


	/// <summary>
	/// Places the region so that min is the center minus half the size, using IntVector2's
	/// division.
	/// </summary>
	public static ArrayRegion WithCenterAndSize(IntVector2 centerPos, IntVector2 size)
	{
		return WithPosAndSize(centerPos - size/2, size);
	}

	public static ArrayRegion WithPosAndSize(IntVector2 pos, IntVector2 size)
	{
		return new ArrayRegion(pos, pos + size);
	}

	public static ArrayRegion WithPosAndSize(IntVector2 pos, int size)
	{
		return WithPosAndSize(pos, new IntVector2(size, size));
	}

	public static ArrayRegion WithSize(IntVector2 size)
	{
		return new ArrayRegion(IntVector2.Zero, size);
	}

	public static ArrayRegion WithSize(int size)
	{
		return WithSize(new IntVector2(size, size));
	}


	/// <summary>
	/// Uses the same index walk as IterateAll but stops and returns true at the first cell the
	/// predicate accepts. A zero-sized parent gives false.
	/// </summary>
	public bool Any(IntVector2 parentSize, Func<int, int, int, bool> fn)
	{
		if (parentSize.x == 0 || parentSize.y == 0)
		{
			return false;
		}

		int i = CalcIndex(min.x, min.y, parentSize.x);
		int fillZero = parentSize.x - size.x;

		for (int y = min.y; y < max.y; y++)
		{
			for (int x = min.x; x < max.x; x++)
			{
				// have to have that parameter ordering
				if (fn(i, x, y))
				{
					return true;
				}

				i++;
			}

			i += fillZero;
		}

		return false;
	}

	public int CalcArea()
	{
		return size.x*size.y;
	}

	public IntVector2 CalcCenter()
	{
		return min + size/2;
	}

	/// <summary>
	/// Unlike the static overloads, this uses the region's own width and ignores min. It indexes an
	/// array sized to the region itself: (1,2) in a region 4 wide gives 9.
	/// </summary>
	public int CalcIndex(IntVector2 v)
	{
		return v.x + v.y*size.x;
	}

	/// <summary>
	/// Gives the intersection of the two regions. If they do not overlap, max ends up below min on
	/// some axis and size comes out zero or negative.
	/// </summary>
	public ArrayRegion ClippedBy(ArrayRegion clipper)
	{
		var newMin = new IntVector2(Mathf.Max(clipper.min.x, min.x),
		                            Mathf.Max(clipper.min.y, min.y));
		var newMax = new IntVector2(Mathf.Min(clipper.max.x, max.x),
		                            Mathf.Min(clipper.max.y, max.y));
		return new ArrayRegion(newMin, newMax);
	}

	public bool Contains(IntVector2 p)
	{
		return p.x >= min.x && p.x < max.x && p.y >= min.y && p.y < max.y;
	}

	public bool Contains(int x, int y)
	{
		return x >= min.x && x < max.x && y >= min.y && y < max.y;
	}

	/// <summary>
	///     Does this overlap entire region other?
	///     Used for clipping.
	/// </summary>
	public bool Contains(ArrayRegion other)
	{
		return other.min.x >= min.x && other.min.y >= min.y
		       && other.max.x <= max.x && other.max.y <= max.y;
	}

	/// <summary>
	/// Grows every side by i, so each size component grows by 2*i. A negative i shrinks the region.
	/// </summary>
	public ArrayRegion ExpandedBy(int i)
	{
		var o = new IntVector2(i, i);
		return new ArrayRegion(min - o, max + o);
	}

	/// <summary>
	/// Uses p + 1 for max because max is exclusive, so the result covers the cell p itself.
	/// </summary>
	public ArrayRegion ExpandedTo(IntVector2 p)
	{
		return new ArrayRegion(
			new IntVector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y)),
			new IntVector2(Math.Max(max.x, p.x + 1), Math.Max(max.y, p.y + 1)));
	}

	public ArrayRegion ExpandedTo(ArrayRegion other)
	{
		return new ArrayRegion(new IntVector2(Math.Min(min.x, other.min.x), Math.Min(min.y, other.min.y)),
		                       new IntVector2(Math.Max(max.x, other.max.x), Math.Max(max.y, other.max.y)));
	}

	/// <summary>
	/// Compares only coordinates with the four edge lines. It does not check that pos lies inside
	/// the region.
	/// </summary>
	public bool IsOnPerimeter(IntVector2 pos)
	{
		return (pos.x == min.x || pos.y == min.y || pos.x == max.x - 1 || pos.y == max.y - 1);
	}

	/// <summary>
	/// Calls fn(index, x, y) for every cell, bottom row first and left to right within a row. It
	/// does nothing when the parent has a zero dimension.
	/// </summary>
	public void IterateAll(IntVector2 parentSize, Action<int, int, int> fn)
	{
		if (parentSize.x == 0 || parentSize.y == 0)
		{
			return;
		}
		int i = CalcIndex(min.x, min.y, parentSize.x);
		int fillZero = parentSize.x - size.x;

		for (int y = min.y; y < max.y; y++)
		{
			for (int x = min.x; x < max.x; x++)
			{
				// have to have that parameter ordering
				fn(i, x, y);
				i++;
			}

			i += fillZero;
		}
	}

	/// <summary>
	/// pos is local to a region-sized array, because the index comes from the instance CalcIndex
	/// and steps use size.x. dir is reduced to a unit step, and count is clamped to the cells left
	/// before the edge. Example: size.x=5, pos.x=3, moving right with count 10 visits 2 cells. A
	/// diagonal or zero dir throws.
	/// </summary>
	public void IterateAxisRay(IntVector2 pos, IntVector2 dir, int count, Action<int, int, int> fn)
	{
		if (dir.x != 0 && dir.y != 0)
		{
			throw new ArgumentOutOfRangeException("dir");
		}

		int offset;

		if (dir.x > 0)
		{
			dir.x = 1;
			offset = 1;
			count = Mathf.Min(count, size.x - pos.x);
		}
		else if (dir.x < 0)
		{
			dir.x = -1;
			offset = -1;
			count = Mathf.Min(count, pos.x + 1);
		}
		else if (dir.y > 0)
		{
			dir.y = 1;
			offset = size.x;
			count = Mathf.Min(count, size.y - pos.y);
		}
		else if (dir.y < 0)
		{
			dir.y = -1;
			offset = -size.x;
			count = Mathf.Min(count, pos.y + 1);
		}
		else
		{
			throw new ArgumentOutOfRangeException("dir");
		}

		int i = CalcIndex(pos);
		while (count != 0)
		{
			fn(i, pos.x, pos.y);
			count--;
			i += offset;
			pos += dir;
		}
	}

	/// <summary>
	/// Visits the ring of cells just outside the region by walking the perimeter of the region
	/// expanded by one. The caller must make sure that ring lies inside the array.
	/// </summary>
	public void IterateBorder(IntVector2 arraySize, Action<int, int, int, PerimeterContext> fn)
	{
		if (size.x == 0 || size.y == 0)
		{
			return;
		}
		ExpandedBy(1).IteratePerimeter(arraySize, fn);
	}

	/// <summary>
	/// Visits the four cells diagonally outside the region's corners. jump = size.x + 1 moves from
	/// column min.x-1 to column max.x.
	/// </summary>
	public void IterateBorderCorners(IntVector2 arraySize, Action<int, int, int, PerimeterContext> fn)
	{
		if (size.x == 0 || size.y == 0)
		{
			return;
		}

		// start at bottom left
		var cornerPos = new IntVector2(min.x - 1, min.y - 1);
		int cornerIndex = CalcIndex(cornerPos, arraySize.x);
		int jump = size.x + 1;
		fn(cornerIndex, cornerPos.x, cornerPos.y, PerimeterContext.CornerBottomLeft);

		// go to bottom right
		cornerIndex += jump;
		cornerPos.x += jump;
		fn(cornerIndex, cornerPos.x, cornerPos.y, PerimeterContext.CornerBottomRight);

		// go to top left
		cornerIndex += size.y*arraySize.x;
		cornerIndex += arraySize.x - size.x - 1;
		cornerPos.x = min.x - 1;
		cornerPos.y = max.y;
		fn(cornerIndex, cornerPos.x, cornerPos.y, PerimeterContext.CornerTopLeft);

		// go to top right
		cornerIndex += jump;
		cornerPos.x += jump;
		fn(cornerIndex, cornerPos.x, cornerPos.y, PerimeterContext.CornerTopRight);
	}

	/// <summary>
	/// Visits each perimeter cell once. The order is the bottom row (min.y) left to right, then the
	/// left and right cells of each middle row, then the top row. A region one cell wide or tall
	/// tags every cell Single.
	/// </summary>
	public void IteratePerimeter(IntVector2 parentSize, Action<int, int, int, PerimeterContext> fn)
	{
		if (size.x == 0 || size.y == 0)
		{
			return;
		}

		if (size.x == 1 && size.y == 1)
		{
			fn(CalcIndex(min.x, min.y, parentSize.x), min.x, min.y, PerimeterContext.Single);
		}
		else if (size.x == 1)
		{
			int i = CalcIndex(min.x, min.y, parentSize.x);
			int offset = parentSize.x;
			for (int y = min.y; y < max.y; y++)
			{
				fn(i, min.x, y, PerimeterContext.Single);
				i += offset;
			}
		}
		else if (size.y == 1)
		{
			int i = CalcIndex(min.x, min.y, parentSize.x);
			for (int x = min.x; x < max.x; x++)
			{
				fn(i, x, min.y, PerimeterContext.Single);
				i++;
			}
		}
		else
		{
			// bottom left corner
			int i = min.x;
			int y = min.y;
			int index = CalcIndex(i, y, parentSize.x);

			fn(index, i, y, PerimeterContext.CornerBottomLeft);

			// The bottom edge has size.x - 2 cells between the two corners, and the top edge loop
			// below has the same count.
			for (int j = 1; j < size.x - 1; j++)
			{
				index++;
				i++;
				fn(index, i, y, PerimeterContext.EdgeBottom);
			}

			// bottom right corner
			index++;
			i++;
			fn(index, i, y, PerimeterContext.CornerBottomRight);

			// From the right edge of one row, adding parent width minus size.x plus one lands on
			// the left edge of the next row. Adding size.x - 1 then reaches the right edge.
			// Example: parent 5, region 3 wide, skip 3 then 2.
			int fillZero = parentSize.x - size.x + 1;
			int offset = size.x - 1;

			// There are size.y - 2 middle rows between the bottom and top rows, each contributing
			// one left and one right cell.
			for (int j = 0; j < size.y - 2; j++)
			{
				index += fillZero;
				y++;
				i = min.x;
				fn(index, i, y, PerimeterContext.EdgeLeft);

				index += offset;
				i = max.x - 1;
				fn(index, i, y, PerimeterContext.EdgeRight);
			}

			// top left corner
			index += fillZero;
			y++;
			i = min.x;
			fn(index, i, y, PerimeterContext.CornerTopLeft);

			// top edge
			index++;
			i++;
			for (int j = 1; j < size.x - 1; j++)
			{
				fn(index, i, y, PerimeterContext.EdgeTop);
				index++;
				i++;
			}

			// top right corner
			fn(index, i, y, PerimeterContext.CornerTopRight);
		}
	}

	public ArrayRegion OffsetBy(IntVector2 p)
	{
		return new ArrayRegion(
			new IntVector2(min.x + p.x, min.y + p.y),
			new IntVector2(max.x + p.x, max.y + p.y));
	}
}
