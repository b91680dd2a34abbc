using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The rest of the PatchBrowser control (PatchBrowser.cs holds its first half): the .pat patch shapes
	/// it offers, drawn as thumbnails of patchSize pixels in rows, and a click on one raising
	/// PatchSelectedEvent with its name. The list of shapes lives in the native array m_PatchArray.
	/// </summary>
	public partial class PatchBrowser
	{
		#region Start-up helpers
		/// <summary>
		/// The members the first half took from the C++/CLI start-up code (Module1.cs), done in
		/// managed code: native memory for the array, its constructor, and freeing it again.
		/// </summary>
		private static unsafe class Module1
		{
			/// <summary>operator new: a block of native memory of the given size.</summary>
			internal static void* @new(ulong size)
			{
				return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
			}

			/// <summary>The CObArray constructor: makes the block an empty array of patch shapes.</summary>
			internal static CObArray* cbq(CObArray* memory)
			{
				return OBImagerLib.ConstructArray(memory, new List<PatchShape>());
			}

			/// <summary>Frees a block whose construction failed, with the given deleter.</summary>
			internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> deleter, void* memory)
			{
				deleter(memory);
			}

			internal static void DeleteMemory(void* memory)
			{
				Marshal.FreeHGlobal((IntPtr)memory);
			}
		}
		#endregion

		#region Patches
		/// <summary>The shapes offered, in the order they were added; empty without the native array.</summary>
		private unsafe List<PatchShape> Patches
		{
			get { return OBImagerLib.ArrayList(m_PatchArray) as List<PatchShape> ?? new List<PatchShape>(); }
		}

		/// <summary>The names of the shapes offered, in order.</summary>
		public string[] PatchNames
		{
			get { return Patches.ConvertAll(p => p.Name).ToArray(); }
		}

		/// <summary>Removes every shape. Answers 0.</summary>
		public int InitialisePatches()
		{
			Patches.Clear();
			m_Rows = 0;
			m_Columns = 0;
			Invalidate();
			return 0;
		}

		/// <summary>
		/// Adds the shape read from the .pat file under the name. Answers 0, or the OBImager error
		/// FileNotFound or BadPatch when the file cannot be read as a patch.
		/// </summary>
		public int CreatePatch(string name, string fileName)
		{
			PatchShape shape;
			try
			{
				shape = PatchShape.Read(name, fileName);
			}
			catch (IOException)
			{
				return (int)OBImager.OBImagerError.FileNotFound;
			}
			catch (FormatException)
			{
				return (int)OBImager.OBImagerError.BadPatch;
			}
			Patches.Add(shape);
			Invalidate();
			return 0;
		}
		#endregion

		#region Layout, painting and clicks
		/// <summary>Works out m_Columns and m_Rows: as many cells of patchSize as fit across.</summary>
		private void LayoutPatches()
		{
			int cell = Math.Max(1, patchSize);
			m_Columns = Math.Max(1, ClientSize.Width / cell);
			m_Rows = (Patches.Count + m_Columns - 1) / m_Columns;
		}

		/// <summary>The cell of the patch at index, in client pixels.</summary>
		public Rectangle PatchCell(int index)
		{
			LayoutPatches();
			return new Rectangle(index % m_Columns * patchSize, index / m_Columns * patchSize, patchSize, patchSize);
		}

		/// <summary>The index of the patch whose cell holds the point, or -1.</summary>
		public int PatchAt(Point point)
		{
			List<PatchShape> patches = Patches;
			for (int i = 0; i < patches.Count; i++)
			{
				if (PatchCell(i).Contains(point))
				{
					return i;
				}
			}
			return -1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			List<PatchShape> patches = Patches;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			using (Pen pen = new Pen(m_FgColor.IsEmpty ? ForeColor : m_FgColor, 1.5f))
			{
				for (int i = 0; i < patches.Count; i++)
				{
					e.Graphics.DrawPolygon(pen, patches[i].FitInto(PatchCell(i), m_MirrorInX != 0));
				}
			}
			base.OnPaint(e);
		}

		/// <summary>A click on a patch's thumbnail selects it: PatchSelectedEvent gets its name.</summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = PatchAt(e.Location);
			if (index >= 0)
			{
				FirePatchSelected(Patches[index].Name);
			}
		}
		#endregion
	}
}
