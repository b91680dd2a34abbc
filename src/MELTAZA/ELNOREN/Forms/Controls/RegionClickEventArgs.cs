/*
 * Carries a clicked region's Direction, along with the event arguments passed to the constructor,
 * to RegionClickEventHandler subscribers.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
    using System;
    public class RegionClickEventArgs : EventArgs
    {
        private Direction regionDirection;
        private EventArgs e;

        public RegionClickEventArgs(Direction regionDirection, EventArgs e)
        {
            this.regionDirection = regionDirection;
            this.e = e;
        }

        /// <summary>
        /// Read-only; the value is fixed once by the constructor.
        /// </summary>
        public Direction RegionDirection
        {
            get
            {
                return regionDirection;
            }
        }
    }

}
