namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The kinds of input an <see cref="Interrogator"/> lays out. One name per kind: the
	/// questionnaires and the editors share these.
	/// </summary>
	public enum controlType
	{
		/// <summary>A check box with its text; its value is a bool.</summary>
		Checkbox,
		/// <summary>A radio button; checking it unchecks the other radio buttons of its parent. Its value is a bool.</summary>
		singleRadioButton,
		/// <summary>A list box of display texts with keys; its value is the key of the selected entry.</summary>
		questionList,
		/// <summary>A drop-down list of display texts with keys; its value is the key of the selected entry.</summary>
		dropDownList,
		/// <summary>A frame, captioned with its text, that holds the controls added under its name.</summary>
		group,
		/// <summary>A caption with no frame; the controls added under its name are laid out beneath it.</summary>
		Label,
		/// <summary>A text of several lines; its value is the text shown.</summary>
		Description
	}
}
