namespace TFToolBarTestApp {
    using System.ComponentModel;
    using System.Windows.Forms;
    using MELTAZA.ELNOREN.Forms.Controls;

    public class TTViewToolBar : ViewToolBarBase {
         /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public TTViewToolBar() {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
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
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code
    }
}
