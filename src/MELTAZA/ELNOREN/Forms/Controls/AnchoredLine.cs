/*
 * Draws a line between one anchor point on each of two controls, each point picked by a
 * ContentAlignment on that control's bounds. The constructors store both controls and points, add
 * the line to the source control's parent if it is not there yet, and place both ends at once.
 * With autoReposition, moves, resizes and visibility changes of either control restart a 500 ms
 * timer, so a burst of changes ends in a single SetAnchoredPosition call on the tick. Dispose
 * detaches those handlers and disposes the timer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
    public class AnchoredLine : OBLine
    {
        private Control sourceControl;
        private Control targetControl;
        private ContentAlignment connectionPointSource;
        private ContentAlignment connectionPointTarget;
        /// <summary>
        /// Chains with autoReposition false, so the line keeps its first placement until
        /// SetAnchoredPosition is called again.
        /// </summary>
        public AnchoredLine(Control sourceControl, Control targetControl, ContentAlignment sourceConnectionPoint, ContentAlignment targetConnectionPoint)
            : this(sourceControl, targetControl, sourceConnectionPoint, targetConnectionPoint, false)
        {
        }

        /// <summary>
        /// Debounce timer: it starts disabled, and only the control event handlers start it.
        /// </summary>
        System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();

        public AnchoredLine(Control sourceControl, Control targetControl, ContentAlignment sourceConnectionPoint, ContentAlignment targetConnectionPoint, bool autoReposition)
        {
            this.sourceControl = sourceControl;
            this.targetControl = targetControl;
            connectionPointSource = sourceConnectionPoint;
            connectionPointTarget = targetConnectionPoint;
            if (autoReposition)
            {
                this.sourceControl.Move += new EventHandler(control_LocationChanged);
                this.targetControl.Move += new EventHandler(control_LocationChanged);
                this.sourceControl.VisibleChanged += new EventHandler(control_VisibleChanged);
                this.targetControl.VisibleChanged += new EventHandler(control_VisibleChanged);
                this.sourceControl.SizeChanged += new EventHandler(control_LocationChanged);
                this.targetControl.SizeChanged += new EventHandler(control_LocationChanged);
            }
            // The line joins the source control's container, so its end points share the
            // coordinate space of the Location values that GetPosition reads.
            if (this.Parent != this.sourceControl.Parent)
            {
                this.sourceControl.Parent.Controls.Add(this);
            }

            t.Enabled = false;
            t.Interval = 500;
            t.Tick += new EventHandler(t_Tick);

            SetAnchoredPosition();
        }

        public AnchoredLine(Control sourceControl, Control targetControl, ContentAlignment sourceConnectionPoint, ContentAlignment targetConnectionPoint, Color lineColor)
            : this(sourceControl, targetControl, sourceConnectionPoint, targetConnectionPoint, false, lineColor)
        {

        }

        public AnchoredLine(Control sourceControl, Control targetControl, ContentAlignment sourceConnectionPoint, ContentAlignment targetConnectionPoint, bool autoReposition, Color lineColor)
            : this(sourceControl, targetControl, sourceConnectionPoint, targetConnectionPoint, autoReposition)
        {
            // Runs after the chained constructor, so the colour is applied after the first
            // positioning.
            this.BackColor = lineColor;
        }
        /// <summary>
        /// Stops any pending tick so a queued reposition does not run again. Hides the line while
        /// both ends move, then shows it only if both controls are visible.
        /// </summary>
        public void SetAnchoredPosition()
        {
            t.Stop();
            this.Visible = false;
            SetSourcePosition();
            SetTargetPosition();
            this.Visible = sourceControl.Visible && targetControl.Visible;
        }
        private void SetTargetPosition()
        {
            Point targetPoint = GetPosition(connectionPointTarget, targetControl);
            Point2 = targetPoint;

        }
        private void SetSourcePosition()
        {
            Point sourcePoint = GetPosition(connectionPointSource, sourceControl);
            Point1 = sourcePoint;
        }
        /// <summary>
        /// Row and column are resolved separately: the first switch picks the top, middle or bottom
        /// edge for y, the second the left, centre or right edge for x. Example: a control at
        /// (10,20) sized 100x40 with MiddleRight gives (110,40). Integer halves truncate, so a
        /// width of 5 centres at X+2.
        /// </summary>
        private Point GetPosition(ContentAlignment connectionPoint, Control whichControl)
        {
            int x = 0;
            int y = 0;
            switch (connectionPoint)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = whichControl.Location.Y;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    y = whichControl.Location.Y + (whichControl.Height / 2);
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = whichControl.Location.Y + whichControl.Height;
                    break;
            }

            switch (connectionPoint)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    x = whichControl.Location.X;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    x = whichControl.Location.X + (whichControl.Width / 2);
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = whichControl.Location.X + whichControl.Width;
                    break;
            }

            return new Point(x, y);
        }
        /// <summary>
        /// Changing a connection point does not move the line; call SetAnchoredPosition afterwards.
        /// </summary>
        public ContentAlignment ConnectionPointSource
        {
            get { return connectionPointSource; }
            set { connectionPointSource = value; }
        }
        public ContentAlignment ConnectionPointTarget
        {
            get { return connectionPointTarget; }
            set { connectionPointTarget = value; }
        }

        /// <summary>
        /// Restarting on every event means repositioning waits until 500 ms pass with no further
        /// change.
        /// </summary>
        private void control_LocationChanged(object sender, EventArgs e)
        {
            t.Stop();
            t.Start();
        }

        private void control_VisibleChanged(object sender, EventArgs e)
        {
            t.Stop();
            t.Start();
        }

        /// <summary>
        /// Acts as one-shot, because SetAnchoredPosition stops the timer before doing anything
        /// else.
        /// </summary>
        private void t_Tick(object sender, EventArgs e)
        {
            SetAnchoredPosition();
        }

        /// <summary>
        /// Each handler is removed with a new delegate of the same target and method, which matches
        /// the one added. This stops the two controls from keeping a reference to the disposed
        /// line.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.sourceControl.Move -= new EventHandler(control_LocationChanged);
                this.targetControl.Move -= new EventHandler(control_LocationChanged);
                this.sourceControl.VisibleChanged -= new EventHandler(control_VisibleChanged);
                this.targetControl.VisibleChanged -= new EventHandler(control_VisibleChanged);
                this.sourceControl.SizeChanged -= new EventHandler(control_LocationChanged);
                this.targetControl.SizeChanged -= new EventHandler(control_LocationChanged);
                t.Stop();
                t.Tick -= new EventHandler(t_Tick);
                t.Dispose();
            }
            base.Dispose(disposing);
        }



    }
}
