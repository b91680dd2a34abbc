namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The mode the socket specification (ES specification) runs in. Its host picks it and hands it
	/// to ESSpecification.Initialise (the job window through Initialise(), which takes LEFT; the
	/// spec containers External, TT or TTDesign), and the editor hands the same value on to
	/// ESSpecificationHandler.Initialise. Not the mode of a limb build, which is Enums.ESMode.
	/// </summary>
	public enum ESMode
	{
		/// <summary>The plain mode: every control and questioner is shown.</summary>
		LEFT,
		/// <summary>As LEFT, but without the patient mobility and weight controls.</summary>
		RIGHT,
		/// <summary>No socket style: the device interrogator takes the style's place and no style questioner is made.</summary>
		B1,
		/// <summary>As LEFT, but without the socket system height message.</summary>
		B2,
		/// <summary>An individual socket: the TT editor leaves out the distal cup.</summary>
		Individual,
		/// <summary>Guided: the TF editor restricts the liner size.</summary>
		Guided,
		/// <summary>Hosted by a spec container outside the editor's own tab (SpecContainer).</summary>
		External,
		/// <summary>Hosted by the TT socket components container.</summary>
		TT,
		/// <summary>Hosted by the TT socket design container.</summary>
		TTDesign,
		/// <summary>Stand-alone measuring: the questions of the "ES" application, sockets valid for ES stand-alone, no socket style.</summary>
		Audiology,
		/// <summary>The handler's default: the questions of its own application, sockets valid for socket design.</summary>
		NotAudiologyOrESStandAlone,
		/// <summary>Demonstration: only the demonstration liners are offered.</summary>
		DEMO
	}
}
