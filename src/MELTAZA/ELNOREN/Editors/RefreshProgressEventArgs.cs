/*
 * Progress event data carrying a current step and a total count, both fixed at construction and
 * exposed read-only.
 */
using System;

namespace MELTAZA.ELNOREN.Editors
{
	public class RefreshProgressEventArgs : EventArgs
	{
		private readonly int total;
		private readonly int current;

		public RefreshProgressEventArgs(int current, int total)
		{
			this.current = current;
			this.total = total;
		}

		public int Current
		{
			get
			{
				return this.current;
			}
		}

		public int Total
		{
			get
			{
				return this.total;
			}
		}
	}
}
