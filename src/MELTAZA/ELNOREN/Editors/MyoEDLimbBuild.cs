/*
 * Configures the MyoED build as a MyoTHLimbBuild with its whole height and clearance budget on the
 * below-elbow side. BE height limits use the total limits, AE limits and AE net clearance are
 * zero, and clearance checks run only while BEAvailableClearance is positive.
 */
using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class MyoEDLimbBuild : MyoTHLimbBuild
	{
		public MyoEDLimbBuild(OptionSelectorHandler osHandler, System.String language) : base (osHandler, language)
		{ }

		public override String AmputationLevel
		{
			get { return "MyoED"; }
		}

		public override bool AllowClearanceChecks
		{
			get
			{
				bool checks = true;

				checks = (BEAvailableClearance) > 0;
				return checks;
			}
		}

		public override bool IsAE
		{
			get { return true; }
		}

		public override double BESystemHeightMax
		{
			get { return TotalSystemHeightMax; }
		}

		public override double BESystemHeightMin
		{
			get { return TotalSystemHeightMin; }
		}

		public override double AESystemHeightMax
		{
			get { return 0; }
		}

		public override double AESystemHeightMin
		{
			get { return 0; }
		}

	    protected override Double AEAvailableClearanceNet
	    {
			get { return 0; }
	    }

	    protected override Double BEAvailableClearanceNet
	    {
            // AE adjustments also come out of BE clearance: 50 available, 10 BE and 5 AE
            // adjustments leave 35.
            get { return (BEAvailableClearance - BEClearanceAdjustments - AEClearanceAdjustments); }
	    }
	}
}
