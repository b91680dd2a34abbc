/*
 * Builds an Interrogator holding a checkbox, a two-entry question list and a two-button radio
 * group, then drives the real WinForms controls to check what it reports. Every test gets a fresh
 * interrogator from CreateInterrogator, which records each ActionOccurred event into a list the
 * test owns. Assertions cover the event's name, type, key and value for each kind of control. They
 * also cover radio buttons clearing their group, SetControlValue reading back through
 * GetControlValue, and LayoutControls placing rows by the whitespace settings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	public class InterrogatorTests
	{
		/// <summary>
		/// The handler is attached only after every control is added, so anything raised while
		/// building is not recorded. The Assert.Single checks depend on the list starting empty.
		/// </summary>
		private static Interrogator CreateInterrogator(List<ControlActionOccurredEventArgs> actions)
		{
			Interrogator interrogator = new Interrogator();
			interrogator.Size = new System.Drawing.Size(300, 300);
			interrogator.AddInterrogatorControl(controlType.Checkbox, "requiredByUser", "Required", "", false);
			InterrogatorControl list = interrogator.AddInterrogatorControl(controlType.questionList, "colour", "Colour", "");
			list.AddListValue("Red", "colour:0:red");
			list.AddListValue("Blue", "colour:0:blue");
			interrogator.AddInterrogatorControl(controlType.group, "size", "Size", "", 2);
			// Both radio buttons name "size" as their parent, so they belong to the group added
			// just above.
			interrogator.AddInterrogatorControl(controlType.singleRadioButton, "size:0:s", "Small", "size");
			interrogator.AddInterrogatorControl(controlType.singleRadioButton, "size:0:l", "Large", "size");
			interrogator.ActionOccurred += (sender, e) => actions.Add(e);
			return interrogator;
		}

		private static T Find<T>(Interrogator interrogator, string name) where T : Control
		{
			// With searchAllChildren true, controls nested inside the group are found too. This
			// assumes each control's Name is the name given to AddInterrogatorControl. A missing
			// name fails at [0], and a control of another type fails at the cast.
			return (T)interrogator.Controls.Find(name, true)[0];
		}

		[Fact]
		public void TickingACheckbox_RaisesActionOccurredWithItsNameAndNewValue()
		{
			List<ControlActionOccurredEventArgs> actions = new List<ControlActionOccurredEventArgs>();
			using (Interrogator interrogator = CreateInterrogator(actions))
			{
				Find<CheckBox>(interrogator, "requiredByUser").Checked = true;

				// Assert.Single fails on zero events and on more than one, so setting Checked must
				// raise exactly one event.
				ControlActionOccurredEventArgs action = Assert.Single(actions);
				Assert.Equal("requiredByUser", action.ControlName);
				Assert.Equal(controlType.Checkbox, action.ControlType);
				Assert.Equal(true, action.NewValue);
				Assert.Same(interrogator.GetInterrogatorControl("requiredByUser"), action.ChangedInterrogatorControl);
			}
		}

		[Fact]
		public void ChoosingAListEntry_RaisesActionOccurredWithItsKeyAndText()
		{
			List<ControlActionOccurredEventArgs> actions = new List<ControlActionOccurredEventArgs>();
			using (Interrogator interrogator = CreateInterrogator(actions))
			{
				// Index 1 is "Blue", the second entry added. The event carries both its key and
				// its text.
				Find<ListBox>(interrogator, "colour").SelectedIndex = 1;

				ControlActionOccurredEventArgs action = Assert.Single(actions);
				Assert.Equal("colour", action.ControlName);
				Assert.Equal("colour:0:blue", action.NewKey);
				Assert.Equal("Blue", action.NewValue);
			}
		}

		[Fact]
		public void CheckingARadioButton_ClearsTheOthersOfItsGroupAndReportsOnlyItself()
		{
			List<ControlActionOccurredEventArgs> actions = new List<ControlActionOccurredEventArgs>();
			using (Interrogator interrogator = CreateInterrogator(actions))
			{
				Find<RadioButton>(interrogator, "size:0:s").PerformClick();
				Find<RadioButton>(interrogator, "size:0:l").PerformClick();

				// Clicking Large unchecks Small, but only the two clicked buttons appear. The
				// automatic uncheck of a sibling raises no event of its own.
				Assert.Equal(new[] { "size:0:s", "size:0:l" }, actions.ConvertAll(a => a.ControlName));
				Assert.Equal(false, interrogator.GetControlValue("size:0:s"));
				Assert.Equal(true, interrogator.GetControlValue("size:0:l"));
			}
		}

		[Fact]
		public void SetControlValue_IsReadBackByGetControlValue()
		{
			List<ControlActionOccurredEventArgs> actions = new List<ControlActionOccurredEventArgs>();
			using (Interrogator interrogator = CreateInterrogator(actions))
			{
				// A list is set by an entry key, not by its text, and GetControlValue returns that
				// key.
				interrogator.SetControlValue("requiredByUser", true);
				interrogator.SetControlValue("colour", "colour:0:red");

				Assert.Equal(true, interrogator.GetControlValue("requiredByUser"));
				Assert.Equal("colour:0:red", interrogator.GetControlValue("colour"));
				// An unknown name gives null rather than throwing.
				Assert.Null(interrogator.GetControlValue("noSuchControl"));
			}
		}

		[Fact]
		public void LayoutControls_StacksRowsWithinTheWhitespaceAndPutsGroupChildrenInColumns()
		{
			List<ControlActionOccurredEventArgs> actions = new List<ControlActionOccurredEventArgs>();
			using (Interrogator interrogator = CreateInterrogator(actions))
			{
				interrogator.WhitespaceBorderLeftRight = 8;
				interrogator.WhitespaceBorderTopBottom = 6;
				interrogator.WhitespaceVerticalGap = 5;
				// With a top border of 6, the first row sits at Top 6. The next row starts 5 below
				// the previous row's bottom. The two radio buttons of the group share one row,
				// side by side.
				interrogator.LayoutControls();

				CheckBox required = Find<CheckBox>(interrogator, "requiredByUser");
				ListBox colour = Find<ListBox>(interrogator, "colour");
				RadioButton small = Find<RadioButton>(interrogator, "size:0:s");
				RadioButton large = Find<RadioButton>(interrogator, "size:0:l");
				Assert.Equal(6, required.Top);
				Assert.Equal(required.Bottom + 5, colour.Top);
				Assert.Equal(small.Top, large.Top);
				Assert.True(large.Left > small.Right);
			}
		}
	}
}
