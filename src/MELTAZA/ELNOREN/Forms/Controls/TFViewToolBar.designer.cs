namespace MELTAZA.ELNOREN.Forms.Controls {
    using System.ComponentModel;
    using System.Windows.Forms;

    public class TFViewToolBar : ViewToolBarBase {
         /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public TFViewToolBar() {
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
