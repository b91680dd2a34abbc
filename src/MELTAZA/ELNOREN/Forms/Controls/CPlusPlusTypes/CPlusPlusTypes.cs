/*
 * Holds numeric settings that are passed across to native code. MachineParameters carries machine,
 * tool, turn, feed, tolerance and speed values, with defaults set in its constructor. Its
 * ToUnManaged method copies these values one field at a time into a MachineParams structure
 * supplied by the caller. CarvingModelParameters is a plain set of carving-model values that all
 * start at zero. In both classes, Dispose only suppresses an empty finalizer, so neither class
 * holds resources of its own.
 */
using System;

namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes {
    /// <summary>
    /// Every setting is a public field, so a caller can change any value between construction and
    /// ToUnManaged, and the copy takes whatever values are set at that moment.
    /// </summary>
    public class MachineParameters {
        public MachineType machineType;
        public bool clockwiseHelix;
        public double toolRadiusInMM;
        public double toolRadiusInMMVertical;
        public double machineAxialRange;
        public double radiusAtTopOfBlank;
        public double zeroRadiusTrap;
        public double coarseTurnInDegrees;
        public double standardTurnInDegrees;
        public double fineTurnInDegrees;
        public double coarseFeedInMM;
        public double standardFeedInMM;
        public double fineFeedInMM;
        /// <summary>
        /// The constructor never assigns faceOffFeedInMM, so it stays 0.0 until a caller sets it,
        /// and ToUnManaged passes that 0.0 on.
        /// </summary>
        public double faceOffFeedInMM;
        public double firstCarvingFeed;
        public double loRDeltaTrap;
        public double loTDeltaTrap;
        public double loZDeltaTrap;
        public double zToolpathFail;
        public int slowSpeed;
        public int mediumSpeed;
        public int fastSpeed;
        public double radiusAfterFaceOff;

        /// <summary>
        /// The defaults step down from coarse to fine: turns of 10, 5 and 3 degrees and feeds of 3,
        /// 1.5 and 0.5 mm. Speeds rise through 1000, 6000 and 20000.
        /// </summary>
        public MachineParameters() {
            machineType = MachineType.B1700;
            clockwiseHelix = false;
            toolRadiusInMM = 9;
            toolRadiusInMMVertical = 0;
            machineAxialRange = 750; 
            radiusAtTopOfBlank = 0; 
            zeroRadiusTrap = 0.1; 
            coarseTurnInDegrees = 10;
            standardTurnInDegrees = 5;
            fineTurnInDegrees = 3;
            coarseFeedInMM = 3;
            standardFeedInMM = 1.5;
            fineFeedInMM = 0.5;
            firstCarvingFeed = 0.2;
            loRDeltaTrap = 0.03;
            loTDeltaTrap = 0.03;
            loZDeltaTrap = 0.001;
            zToolpathFail = 5;
            slowSpeed = 1000;
            mediumSpeed = 6000;
            fastSpeed = 20000;
            radiusAfterFaceOff = 0;
        }

        /// <summary>
        /// The caller must pass a non-null pointer to writable memory that holds one MachineParams.
        /// Each field is assigned straight across with no conversion.
        /// </summary>
        public unsafe void ToUnManaged(MachineParams* machineParams) {
            machineParams->machineType = machineType;
            machineParams->clockwiseHelix = clockwiseHelix;
            machineParams->toolRadiusInMM = this.toolRadiusInMM;
            machineParams->toolRadiusInMMVertical = this.toolRadiusInMMVertical; 
            machineParams->machineAxialRange = this.machineAxialRange;
            machineParams->radiusAtTopOfBlank = this.radiusAtTopOfBlank;
            machineParams->zeroRadiusTrap = this.zeroRadiusTrap;
            machineParams->coarseTurnInDegrees = this.coarseTurnInDegrees;
            machineParams->standardTurnInDegrees = this.standardTurnInDegrees; 
            machineParams->fineTurnInDegrees = fineTurnInDegrees;
            machineParams->coarseFeedInMM = this.coarseFeedInMM; 
            machineParams->standardFeedInMM = this.standardFeedInMM; 
            machineParams->fineFeedInMM = this.fineFeedInMM;
            machineParams->faceOffFeedInMM = this.faceOffFeedInMM;
            machineParams->firstCarvingFeed = this.firstCarvingFeed;
            machineParams->loRDeltaTrap = this.loRDeltaTrap;
            machineParams->loTDeltaTrap = this.loTDeltaTrap;
            machineParams->loZDeltaTrap = this.loZDeltaTrap;
            machineParams->zToolpathFail = this.zToolpathFail;
            machineParams->slowSpeed = this.slowSpeed;
            machineParams->mediumSpeed = this.mediumSpeed;
            machineParams->fastSpeed = this.fastSpeed;
            machineParams->radiusAfterFaceOff = this.radiusAfterFaceOff;   
        }

        /// <summary>
        /// This only tells the runtime to skip the finalizer; nothing is released.
        /// </summary>
        public void Dispose() {
            GC.SuppressFinalize(this);
        }

        ~MachineParameters() {
        }
    }

    /// <summary>
    /// The constructor sets nothing, so every field is 0.0 until a caller assigns it.
    /// </summary>
    public class CarvingModelParameters {
        public double distanceFromTable;
        public double checkRingAP;     
        public double checkRingML;
        public double checkRingHeight;
        public double checkRingFeed;
        public double checkRingTurnInDegrees;
        public double checkRingChamferRadius;
        public double checkRingNotchLength;
        public double checkRingNotchDepth;    
        public double faceOffRadius;
        public double sheathORingDepth;

        public CarvingModelParameters() {
        }

        public void Dispose() {
            GC.SuppressFinalize(this);
        }

        ~CarvingModelParameters() {
        }
    }
}
