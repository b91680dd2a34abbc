using System;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Data;


using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Transtibial handler. The two-argument constructor fixes the amputation level to "TT".
    /// </summary>
    public class ESSpecificationHandlerTT : ESSpecificationHandlerLL
    {
        public ESSpecificationHandlerTT(string language, string countryID) : base("TT", language, countryID) { }
        
        public ESSpecificationHandlerTT(string amputationLevel, string language, string countryID) : base(amputationLevel, language, countryID) { }

        protected override string GetActualVacuumType()
        {
            string actualVacuumType = base.GetActualVacuumType();

            string TSWB = "";
            bool havePassedSuspensionQuestioner = false;

            // Check for selection of a suspension requiring a Pelite liner
            if (!String.IsNullOrEmpty(actualVacuumType) && SocketStyleQuestioner != null)
            {
                // Once the base gives a vacuum type and a suspension questioner exists, the result
                // depends on the suspension. For example, base "elevated" with isTSWB true gives
                // "elevated-tswb", and with false gives "elevated-swb".
                havePassedSuspensionQuestioner = true;
                PropertyValueCollection resultingSuspension = SocketStyleQuestioner.ResultingArticle;
                if (resultingSuspension != null && resultingSuspension.propertyExists("isTSWB"))
                {
                    if ((bool)resultingSuspension["isTSWB"].getFirstValueOrDefault(false))
                    {
                        TSWB = "-tswb";
                    }
                    else
                    {
                        TSWB = "-swb";
                    }
                }
            }

            if (havePassedSuspensionQuestioner)
            {
                // No suspension chosen, or no "isTSWB" on it: return empty, so the liner query
                // gets no vacuum filter at all.
                if (TSWB == "")
                {
                    return "";
                }
                else
                {
                    return actualVacuumType + TSWB;
                }
            }
            else
            {
                return actualVacuumType;
            }
        }

        protected override void CriteriaModifierSocket(PropertyValueCollection criteria, QuestionCategory category, Question question)
        {
            // Filter sockets with vacuumType elevated if the 'Total Surface Weight Bearing' suspension is NOT selected.
            base.CriteriaModifierSocket(criteria, category, question);

            // Ask the questioner whether we have a suspension selected.
            bool lgrSuspension = false;

            if (SocketStyleQuestioner != null)
            {
                PropertyValueCollection resultingSuspension = SocketStyleQuestioner.ResultingArticle;
                // With no suspension article selected, sockets are not filtered by vacuum type.
                if (resultingSuspension != null)
                {
                    // If the len gel roll suspension is selected then set the lgrSuspension flag to true.
                    if (resultingSuspension.propertyExists("isTSWB"))
                        if ((bool)resultingSuspension["isTSWB"].getFirstValueOrDefault(false)) lgrSuspension = true;

                    // If the lgrSuspension flag is set to false then apply the criteria to the database.
                    if (lgrSuspension == false)
                        criteria.Add("vacuumType", "elevated",
                                                    osComparisonType.Equal,
                                                    "vacuumTypeTSWBCheck");
                }
            }
        }

        /// <summary>
        /// Checks to see if the user has made there selection (if required) before rebuilding
        /// and refreshing the questions necessary to display correct valve options
        /// </summary>
        protected override bool CheckValveAvailable()
        {
            bool res = base.CheckValveAvailable();

            if (res)
            {
                // The valve questioner is refreshed before its resulting article is rebuilt, so
                // the article reflects the refreshed options. This happens only when the base
                // reports a valve available.
                this.ValveQuestioner.RefreshForUserSelection();
                this.ValveQuestioner.UpdateResultingArticle();
            }

            return res;
        }
    }
}
