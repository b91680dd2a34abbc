/*
 * Holds the results of a limb measurement: overall length and volume, landmark points, per-level
 * statistics and a reference length. The values are filled in by an external collector delegate
 * supplied in the settings; UpdateData runs it and raises DataChanged when it reports success.
 * Clear resets the results to their not-computed state and also raises DataChanged. Length and
 * volume use -1 to mean not yet computed, which is what Valid tests.
 */
using System;
using System.Collections;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using CPlusPlusTypes = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Plain container for one level's position and its AP, ML and circumference statistics, all
    /// zero until set.
    /// </summary>
    class LevelStatistics
    {
        double level = 0.0;
        double apStatistic = 0.0;
        double mlStatistic = 0.0;
        double circStatistic = 0.0;

        public LevelStatistics()
        {
        }

        public double Level
        {
            set
            {
                level = value;
            }
            get
            {
                return level;
            }
        }

        public double APStatistic
        {
            set
            {
                apStatistic = value;
            }
            get
            {
                return apStatistic;
            }
        }

        public double MLStatistic
        {
            set
            {
                mlStatistic = value;
            }
            get
            {
                return mlStatistic;
            }
        }

        public double CircStatistic
        {
            set
            {
                circStatistic = value;
            }
            get
            {
                return circStatistic;
            }
        }
    }

    class LimbStatistics
    {
        #region Public Events
        /// <summary>
        /// Raised with no arguments after a successful collection and on every Clear.
        /// </summary>
        public event DataChangedEvent DataChanged;
        #endregion

        #region Data Members
        LimbStatsType type = LimbStatsType.None;
        double limbLength = -1.0;
        double limbVolume = -1.0;
        double refLength = -1.0;
        /// <summary>
        /// The list is created once and only emptied by Clear, so references obtained from
        /// LimbLevelStats stay live.
        /// </summary>
        ArrayList limbLevelStats = new ArrayList();
        LimbStatisticsParams limbStatsSettings = null;
        CPlusPlusTypes.Vec3D distalLandmarkPoint = null;
        CPlusPlusTypes.Vec3D proximalLandmarkPoint = null;
        IDataAccessible dataBlob = null;
        #endregion

        #region Obtain/Release Resources
        public LimbStatistics(LimbStatsType limbStatsType, LimbStatisticsParams limbStatsParams)
        {
            // Runs before any handler can be attached, so it only sets the starting values; type
            // and settings are assigned afterwards and Clear never touches them.
            this.Clear();

            this.type = limbStatsType;
            this.limbStatsSettings = limbStatsParams;
        }
        #endregion

        #region Object Properties
        public LimbStatsType Type
        {
            get
            {
                return type;
            }
        }

        public IDataAccessible DataBlob
        {
            get
            {
                return dataBlob;
            }
            set
            {
                dataBlob = value;
            }
        }

        public LimbStatisticsParams LimbStatsSettings
        {
            get
            {
                return this.limbStatsSettings;
            }
        }

        public CPlusPlusTypes.Vec3D DistalLandmarkPoint
        {
            get
            {
                return distalLandmarkPoint;
            }
            set
            {
                distalLandmarkPoint = value;
            }
        }

        public CPlusPlusTypes.Vec3D ProximalLandmarkPoint
        {
            get
            {
                return proximalLandmarkPoint;
            }
            set
            {
                proximalLandmarkPoint = value;
            }
        }

        public double RefLength
        {
            get
            {
                return refLength;
            }
            set
            {
                refLength = value;
            }
        }

        public double LimbLength
        {
            get
            {
                return limbLength;
            }
            set
            {
                limbLength = value;
            }
        }

        public double MeasuredLimbLength
        {
            get
            {
                // Rounds the absolute z difference of the landmarks up to a whole unit: a proximal
                // z of 120.0 and a distal z of 35.4 give 84.6, reported as 85. Both landmarks must
                // be set, since Clear leaves them null.
                return Math.Ceiling(Math.Abs(proximalLandmarkPoint.z - distalLandmarkPoint.z));
            }
        }

        public double LimbVolume
        {
            get
            {
                return limbVolume;
            }
            set
            {
                limbVolume = value;
            }
        }

        public ArrayList LimbLevelStats
        {
            get
            {
                return limbLevelStats;
            }
        }

       
        public bool Valid
        {
            get
            {
                // Zero counts as valid; only the -1 sentinel set by Clear or the constructor, or
                // any other negative value, makes this false.
                return (LimbLength >= 0) && (LimbVolume >= 0);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Does nothing without settings or a collector; the collector receives this object to fill
        /// in, and a false return suppresses DataChanged.
        /// </summary>
        public void UpdateData()
        {
            if ((LimbStatsSettings != null) && 
                (LimbStatsSettings.StatsCollector != null))
            {
                if (LimbStatsSettings.StatsCollector(this))
                {
                    if (DataChanged != null)
                    {
                        DataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the type, settings, reference length and data blob unchanged.
        /// </summary>
        public void Clear()
        {
            distalLandmarkPoint = null;
            proximalLandmarkPoint = null;
            LimbLength = -1.0;
            LimbVolume = -1.0;
            LimbLevelStats.Clear();
            if (DataChanged != null)
            {
                DataChanged();
            }
        }
        #endregion
    }
}
