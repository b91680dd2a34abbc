namespace MELTAZA.ELNOREN.Forms.Controls {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class ViewToolBarBase : UserControl {
        private System.ComponentModel.IContainer components;

        protected System.Windows.Forms.ImageList imageListUpImages;
        protected System.Windows.Forms.ImageList imageListDownImages;
        protected System.Windows.Forms.ImageList imageListDisabledImages;

        protected int mode;

        protected System.Windows.Forms.PictureBox ViewToolBarRotate;
        protected System.Windows.Forms.PictureBox ViewToolBarSelect;
        protected System.Windows.Forms.PictureBox ViewToolBarBackground;
        protected System.Windows.Forms.PictureBox ViewToolBarDrag;
        protected System.Windows.Forms.PictureBox ViewToolBarZoomIn;
        protected System.Windows.Forms.PictureBox ViewToolBarZoomOut;
        protected System.Windows.Forms.PictureBox ViewToolBarZoomFit;
        protected int i;

        // Constructor
        public ViewToolBarBase() {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            for (i = 0; i < imageListUpImages.Images.Count; i++) {
                if (i == mode)
                    ((PictureBox)GetBox(i)).Image = imageListDownImages.Images[i];
                else
                    ((PictureBox)GetBox(i)).Image = imageListUpImages.Images[i];
            }

            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        // Required method for Designer support
        private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewToolBarBase));
            this.imageListUpImages = new System.Windows.Forms.ImageList(this.components);
            this.imageListDownImages = new System.Windows.Forms.ImageList(this.components);
            this.imageListDisabledImages = new System.Windows.Forms.ImageList(this.components);
            this.ViewToolBarRotate = new System.Windows.Forms.PictureBox();
            this.ViewToolBarSelect = new System.Windows.Forms.PictureBox();
            this.ViewToolBarBackground = new System.Windows.Forms.PictureBox();
            this.ViewToolBarDrag = new System.Windows.Forms.PictureBox();
            this.ViewToolBarZoomIn = new System.Windows.Forms.PictureBox();
            this.ViewToolBarZoomOut = new System.Windows.Forms.PictureBox();
            this.ViewToolBarZoomFit = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // imageListUpImages
            // 
            this.imageListUpImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListUpImages.ImageSize = new System.Drawing.Size(24, 25);
            this.imageListUpImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListUpImages.ImageStream")));
            this.imageListUpImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListDownImages
            // 
            this.imageListDownImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListDownImages.ImageSize = new System.Drawing.Size(24, 25);
            this.imageListDownImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDownImages.ImageStream")));
            this.imageListDownImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListDisabledImages
            // 
            this.imageListDisabledImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListDisabledImages.ImageSize = new System.Drawing.Size(24, 25);
            this.imageListDisabledImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDisabledImages.ImageStream")));
            this.imageListDisabledImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ViewToolBarRotate
            // 
            this.ViewToolBarRotate.Location = new System.Drawing.Point(30, 5);
            this.ViewToolBarRotate.Name = "ViewToolBarRotate";
            this.ViewToolBarRotate.Size = new System.Drawing.Size(24, 25);
            this.ViewToolBarRotate.TabIndex = 6;
            this.ViewToolBarRotate.TabStop = false;
            this.ViewToolBarRotate.Tag = "1";
            this.ViewToolBarRotate.Click += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarRotate.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
            this.ViewToolBarRotate.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
            // 
            // ViewToolBarSelect
            // 
            this.ViewToolBarSelect.Location = new System.Drawing.Point(6, 5);
            this.ViewToolBarSelect.Name = "ViewToolBarSelect";
            this.ViewToolBarSelect.Size = new System.Drawing.Size(24, 25);
            this.ViewToolBarSelect.TabIndex = 7;
            this.ViewToolBarSelect.TabStop = false;
            this.ViewToolBarSelect.Tag = "0";
            this.ViewToolBarSelect.Click += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarSelect.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
            this.ViewToolBarSelect.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
            // 
            // ViewToolBarBackground
            // 
            this.ViewToolBarBackground.BackColor = System.Drawing.Color.Transparent;
            this.ViewToolBarBackground.Image = ((System.Drawing.Image)(resources.GetObject("ViewToolBarBackground.Image")));
            this.ViewToolBarBackground.Location = new System.Drawing.Point(0, 0);
            this.ViewToolBarBackground.Name = "ViewToolBarBackground";
            this.ViewToolBarBackground.Size = new System.Drawing.Size(168, 40);
            this.ViewToolBarBackground.TabIndex = 2;
            this.ViewToolBarBackground.TabStop = false;
            // 
            // ViewToolBarDrag
            // 
            this.ViewToolBarDrag.Location = new System.Drawing.Point(54, 5);
            this.ViewToolBarDrag.Name = "ViewToolBarDrag";
            this.ViewToolBarDrag.Size = new System.Drawing.Size(24, 25);
            this.ViewToolBarDrag.TabIndex = 8;
            this.ViewToolBarDrag.TabStop = false;
            this.ViewToolBarDrag.Tag = "2";
            this.ViewToolBarDrag.Click += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarDrag.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
            this.ViewToolBarDrag.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
            // 
            // ViewToolBarZoomIn
            // 
            this.ViewToolBarZoomIn.Location = new System.Drawing.Point(86, 5);
            this.ViewToolBarZoomIn.Name = "ViewToolBarZoomIn";
            this.ViewToolBarZoomIn.Size = new System.Drawing.Size(24, 25);
            this.ViewToolBarZoomIn.TabIndex = 5;
            this.ViewToolBarZoomIn.TabStop = false;
            this.ViewToolBarZoomIn.Tag = "3";
            this.ViewToolBarZoomIn.Click += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarZoomIn.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
            this.ViewToolBarZoomIn.DoubleClick += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarZoomIn.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
            // 
            // ViewToolBarZoomOut
            // 
            this.ViewToolBarZoomOut.Location = new System.Drawing.Point(110, 5);
            this.ViewToolBarZoomOut.Name = "ViewToolBarZoomOut";
            this.ViewToolBarZoomOut.Size = new System.Drawing.Size(24, 25);
            this.ViewToolBarZoomOut.TabIndex = 4;
            this.ViewToolBarZoomOut.TabStop = false;
            this.ViewToolBarZoomOut.Tag = "4";
            this.ViewToolBarZoomOut.Click += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarZoomOut.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
            this.ViewToolBarZoomOut.DoubleClick += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarZoomOut.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
            // 
            // ViewToolBarZoomFit
            // 
            this.ViewToolBarZoomFit.Location = new System.Drawing.Point(134, 5);
            this.ViewToolBarZoomFit.Name = "ViewToolBarZoomFit";
            this.ViewToolBarZoomFit.Size = new System.Drawing.Size(24, 25);
            this.ViewToolBarZoomFit.TabIndex = 3;
            this.ViewToolBarZoomFit.TabStop = false;
            this.ViewToolBarZoomFit.Tag = "5";
            this.ViewToolBarZoomFit.Click += new System.EventHandler(this.ViewToolBarButton_Click);
            this.ViewToolBarZoomFit.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
            this.ViewToolBarZoomFit.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);

            this.Controls.Add(ViewToolBarDrag);
            this.Controls.Add(ViewToolBarZoomIn);
            this.Controls.Add(ViewToolBarZoomOut);
            this.Controls.Add(ViewToolBarZoomFit);
            this.Controls.Add(ViewToolBarRotate);
            this.Controls.Add(ViewToolBarSelect);
            this.Controls.Add(ViewToolBarBackground);

            this.Name = "ViewToolBarBase";
            this.Size = new System.Drawing.Size(168, 40);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        #region Mode
        [Category("Appearance")]
        public ViewToolBarButton Mode {
            get {
                return (ViewToolBarButton)mode;
            }
            set {
                int m = (int)value;

                if (((m <= 2) && (m != mode))) {
                    this.GetBox(mode).Image = imageListUpImages.Images[mode];
                    this.GetBox(m).Image = imageListDownImages.Images[m];
                    mode = m;
                }
            }
        }
        #endregion Mode

        #region Event handlers
        private void ViewToolBarButton_MouseEnter(object sender, EventArgs e) {
            PictureBox button = (PictureBox)sender;
            if (button.Enabled) {
                int index = Convert.ToInt32(button.Tag);
                button.Image = imageListDownImages.Images[index];
            }
        }

        private void ViewToolBarButton_MouseLeave(object sender, EventArgs e) {
            PictureBox button = (PictureBox)sender;
            int index = Convert.ToInt32(button.Tag);
            if (button.Enabled && (index != mode)) {
                button.Image = imageListUpImages.Images[index];
            }
        }

        private void ViewToolBarButton_Click(object sender, EventArgs e) {
            PictureBox button = (PictureBox)sender;
            int index = Convert.ToInt32(button.Tag);

            if ((index != mode) && (index < 3)) {
                this.GetBox(mode).Image = imageListUpImages.Images[mode];
                mode = index;
            }
            if (ButtonClick != null) {
                ButtonClickEventArgs bce = new ButtonClickEventArgs((ViewToolBarButton)index, 1, e);
                ButtonClick(this, bce);
            }
        }

        #region EventHandler ButtonClick
        [Category("Action")]
        public event ButtonClickEventHandler ButtonClick;
        #endregion EventHandler ButtonClick
        #endregion Event handlers

        #region GetBox
        protected virtual PictureBox GetBox(int number) {
            switch (number) {
                case 0:
                    return this.ViewToolBarSelect;
                case 1:
                    return this.ViewToolBarRotate;
                case 2:
                    return this.ViewToolBarDrag;
                case 3:
                    return this.ViewToolBarZoomIn;
                case 4:
                    return this.ViewToolBarZoomOut;
                case 5:
                    return this.ViewToolBarZoomFit;
            }
            return null;
        }
        #endregion GetBox

        #region GetProperties

        #region Get and Set button Enabled
        public bool GetBoxAbility(int number) {
            PictureBox Button = this.GetBox(number);

            return Button.Enabled;
        }
        #endregion Get and Set button Enabled

        #region Get and Set button Enabled
        public void EnableBox(int number, bool enabled) {
            PictureBox Button = this.GetBox(number);
            Button.Enabled = enabled;
            if (enabled) {
                if (mode == number) {
                    Button.Image = imageListDownImages.Images[number];
                } else {
                    Button.Image = imageListUpImages.Images[number];
                }
            } else {
                Button.Image = imageListDisabledImages.Images[number];
            }
        }
        #endregion Get and Set button Enabled

        #endregion
    }
}
