/*
 * A Windows Forms control that keeps grid dimensions, a foreground colour, a mirror flag, a patch
 * size and a native array pointer, and raises a selection event carrying a name. The constructor
 * allocates the array natively. Dispose runs once and calls InitialisePatches before the base
 * dispose. FirePatchSelected wraps the name in EntitySelectedEventArgs and invokes the handlers
 * through raise_PatchSelectedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public partial class PatchBrowser : Control
	{
		public delegate void PatchSelectedEventHandler(object sender, EntitySelectedEventArgs es);

		private PatchBrowser.PatchSelectedEventHandler m_PatchSelectedEvent;

		public int patchSize;

		protected int m_Rows;

		protected int m_Columns;

		protected Color m_FgColor;

		protected unsafe CObArray* m_PatchArray;

		protected int m_MirrorInX;

		protected bool disposed;

		private Container components;

		public Color FgColor
		{
			set
			{
				this.m_FgColor = value;
			}
		}

		public bool MirrorInX
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Stored as 1 or 0 in an int field, not as a bool.
				this.m_MirrorInX = (value ? 1 : 0);
			}
		}

		public unsafe PatchBrowser()
		{
			this.m_PatchSelectedEvent = null;
			PatchBrowser.Initialize();
			this.disposed = false;
			// Asks for 40 bytes; if that returns null, m_PatchArray ends up null.
			CObArray* memory = (CObArray*)Module1.@new(40uL);
			bool flag = false;
			CObArray* ptr;
			// flag stays false only if cbq throws, and the finally block then passes the raw
			// memory to the unwind delete helper so it is not leaked.
			try
			{
				bool flag2 = memory != null;
				if (flag2)
				{
					ptr = Module1.cbq(memory);
					flag = true;
				}
				else
				{
					ptr = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.DeleteMemory), memory);
				}
			}
			this.m_PatchArray = ptr;
			this.m_Rows = 0;
			this.m_Columns = 0;
			this.m_MirrorInX = 0;
			// Starts with 0 rows, 0 columns, no mirroring and a patch size of 48.
			this.patchSize = 48;
		}

		public static int Initialize()
		{
			return 0;
		}

		public static int Terminate()
		{
			return 0;
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The disposed guard makes any later call do nothing.
			bool flag = !this.disposed;
			if (flag)
			{
				bool flag2 = disposing;
				if (flag2)
				{
					Container container = this.components;
					if (container != null)
					{
						container.Dispose();
					}
					GC.SuppressFinalize(this);
				}
				// Runs whether disposing is true or false, before base.Dispose.
				this.InitialisePatches();
				this.disposed = true;
				base.Dispose(disposing);
			}
		}

		protected void FirePatchSelected(string name)
		{
			EntitySelectedEventArgs entitySelectedEventArgs = new EntitySelectedEventArgs(name);
			this.raise_PatchSelectedEvent(this, entitySelectedEventArgs);
		}

		private void InitializeComponent()
		{
		}

		public event PatchBrowser.PatchSelectedEventHandler PatchSelectedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Synchronized locks on the instance, so concurrent add and remove calls cannot
				// lose a handler.
				this.m_PatchSelectedEvent = (PatchBrowser.PatchSelectedEventHandler)Delegate.Combine(this.m_PatchSelectedEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_PatchSelectedEvent = (PatchBrowser.PatchSelectedEventHandler)Delegate.Remove(this.m_PatchSelectedEvent, value);
			}
		}

		[SpecialName]
		protected void raise_PatchSelectedEvent(object sender, EntitySelectedEventArgs args)
		{
			// The local copy keeps a remove between the null check and the call from leaving a
			// null delegate to invoke.
			PatchBrowser.PatchSelectedEventHandler patchSelectedEventHandler = this.m_PatchSelectedEvent;
			bool flag = patchSelectedEventHandler != null;
			if (flag)
			{
				patchSelectedEventHandler(sender, args);
			}
		}

		public void ForceFinalize()
		{
			GC.SuppressFinalize(this);
			// Passing false skips disposing components, but InitialisePatches still runs.
			this.Dispose(false);
		}
	}
}
