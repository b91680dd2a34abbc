/*
 * Draws a white horizontal line across the control's full width, two pixels above its bottom edge,
 * on a transparent background, with an optional caption centred just above it. Both constructors
 * enable transparency, set a one-pixel pen width, store the caption and draw once. Later drawing
 * comes from OnPaint, from the DrawText setter when the caption changes, and from a resize, which
 * invalidates the control so the paint path redraws at the new size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.CI;

namespace LimbStatisticsForm
    {
    public class DrawLine : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.Container components;
        private int lineWidth;
        private string drawText;


        public DrawLine()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The transparent back-colour style has to be enabled before Color.Transparent is
            // assigned, since WinForms rejects a transparent BackColor otherwise.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            drawText = string.Empty;

            lineWidth = 1;

            DrawStraightLine();
        }
        public DrawLine(string text)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            drawText = text;

            lineWidth = 1;

            DrawStraightLine();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        private void DrawStraightLine()
        {

            Pen myPen = new Pen(Color.White, lineWidth);
            Graphics g = this.CreateGraphics();
            int x1 = 0, y1, x2,y2;

            x2 = this.ClientSize.Width;
            // With the designer height of 99, the line lands on y = 97.
            y1 = this.ClientSize.Height - 2;
            y2 = this.ClientSize.Height - 2;


            g.DrawLine(myPen, x1, y1, x2, y2);

            // An empty caption draws only the line.
            if (drawText.Length > 0)
                DrawString(g, drawText);

        }
        private void DrawString(Graphics g, string txt)
        {
            SolidBrush textBrush = new SolidBrush(Color.White);
            int txtWidth, txtHeight;
            float X, Y;

            SizeF textSize = (SizeF)g.MeasureString(txt, OBFont.Standard);

            txtWidth = (int)(textSize.Width);
            txtHeight =(int)(g.MeasureString(txt, OBFont.Standard).Height);
            // The subtraction and halving happen in integer arithmetic before conversion, so a
            // 272-pixel width and 101-pixel text give X = 85, dropping the odd half pixel.
            X = Convert.ToSingle((this.ClientSize.Width - txtWidth) / 2);
            // Puts the text bottom three pixels above the control's bottom; at height 99 with
            // 13-pixel text, Y = 83, so the text ends at 96, one pixel above the line.
            Y = Convert.ToSingle((this.ClientSize.Height - txtHeight) - 3);
            StringFormat strFormat = new StringFormat();
            strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
            g.DrawString(txt, OBFont.Standard, textBrush, X, Y);
        }
        protected override void OnPaint(PaintEventArgs e)
        {

            DrawStraightLine();
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            this.Invalidate();
            base.OnResize(e);
        }

        public string DrawText
        {
            set
            {
                // Redraws only when the caption actually changes.
                if (drawText != value)
                {
                    drawText = value;
                    DrawStraightLine();
                }

            }
        }

#region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "DrawLine";
            this.Size = new System.Drawing.Size(272, 99);

        }
#endregion
    }
}
