/*
 * Each test builds a toolbar, clicks one of its named picture boxes by calling the protected
 * OnClick through reflection, and then checks the raised event together with the toolbar's
 * MeasureSelected or Mode state.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	public class ToolBarTests
	{
		/// <summary>
		/// Clicks a toolbar's picture box as the mouse would.
		/// </summary>
		private static void Click(Control toolBar, string boxName)
		{
			// The indexer looks only at direct children and returns null for an unknown name.
			Control box = toolBar.Controls[boxName];
			// OnClick raises Click directly, without any mouse messages.
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
		}

		[Fact]
		public void MeasureToolBar_ClickRaisesItsEventAndTogglesMeasureMode()
		{
			using (MeasureToolBar toolBar = new MeasureToolBar())
			{
				int clicks = 0;
				// The handler also checks that the toolbar itself is the sender.
				toolBar.MeasureToolBarClick += delegate(object sender, MeasureToolBarClickEventArgs e) { clicks++; Assert.Same(toolBar, sender); };

				Click(toolBar, "MeasureToolBarMeasure");
				Assert.True(toolBar.MeasureSelected);
				// The second click turns measure mode off again, and the event is raised on both
				// clicks.
				Click(toolBar, "MeasureToolBarMeasure");

				Assert.False(toolBar.MeasureSelected);
				Assert.Equal(2, clicks);
			}
		}

		[Fact]
		public void ViewToolBar_ClickRaisesTheChosenButton_AndOnlyModeButtonsBecomeTheMode()
		{
			using (ViewToolBar toolBar = new ViewToolBar())
			{
				// The starting value differs from every button clicked below, so a missing event
				// fails the first assert.
				ViewToolBarButton clicked = ViewToolBarButton.ViewToolBarSelect;
				toolBar.ButtonClick += delegate(object sender, ButtonClickEventArgs e) { clicked = e.ButtonType; };

				Click(toolBar, "ViewToolBarDrag");
				Assert.Equal(ViewToolBarButton.ViewToolBarDrag, clicked);
				Assert.Equal(ViewToolBarButton.ViewToolBarDrag, toolBar.Mode);

				Click(toolBar, "ViewToolBarZoomIn");
				Assert.Equal(ViewToolBarButton.ViewToolBarZoomIn, clicked);
				// Zoom in raises its event but leaves Mode at Drag.
				Assert.Equal(ViewToolBarButton.ViewToolBarDrag, toolBar.Mode);
			}
		}

		[Fact]
		public void ViewToolBar_PhotoLayoutNeverTakesRotateAsTheMode()
		{
			using (ViewToolBar toolBar = new ViewToolBar())
			{
				// Rotate is set first, so the switch to the photo layout has to replace it with
				// Select.
				toolBar.Mode = ViewToolBarButton.ViewToolBarRotate;
				toolBar.WhichApplication = ViewToolBarApplicationType.TTPhotoToolBar;
				Assert.Equal(ViewToolBarButton.ViewToolBarSelect, toolBar.Mode);

				Click(toolBar, "ViewToolBarRotate");
				// A click on rotate in that layout raises nothing that changes Mode.
				Assert.Equal(ViewToolBarButton.ViewToolBarSelect, toolBar.Mode);
			}
		}
	}
}
