/*
 * Adds lower-limb rules to the specification handler by overriding its socket, socket-style, liner
 * and product-name hooks. The socket-style and socket required-property lists are extended with
 * isTSWB, validForVacuumSocket, forHarmony and isModel, which CheckLinerRequired later reads from
 * each questioner's resulting article. From those flags, CheckLinerRequired decides whether the
 * liner question is mandatory and then redraws the liner handle's header. Liner filtering adds the
 * vacuum type from GetActualVacuumType, and in demo mode it narrows inner liners to one
 * manufacturer's non-individual items.
 */
using System;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Data;


using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
    public class ESSpecificationHandlerLL : ESSpecificationHandler
    {
        /// <summary>
        /// Passes the amputation level as the application name too, so new
        /// ESSpecificationHandlerLL("TT", ...) uses "TT" for both.
        /// </summary>
        public ESSpecificationHandlerLL(string amputationLevel, string language, string countryID) : this(amputationLevel, amputationLevel, language, countryID) { }

        public ESSpecificationHandlerLL(string amputationLevel, string applicationName, string language, string countryID) : base(amputationLevel, applicationName, language, countryID) { }

        //////////////////////////////////////////////////////////////////////////
        ////////////// Socket ////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////

        protected override PropertyValueCollection GetSocketStyleRequiredProperties()
        {
            // Extends the base list instead of replacing it, so every property the base handler
            // requests is still requested.
            PropertyValueCollection required = base.GetSocketStyleRequiredProperties();

            // Requests the isTSWB flag that CheckLinerRequired reads from the socket-style
            // article.
            required.Add("TSWB", "isTSWB", sortOrder.none);
            required.Add("validForVacuumSocket");

            return required;
        }

        //////////////////////////////////////////////////////////////////////////
        ////////////// Liner /////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////

        protected override void CriteriaModifierLiner(PropertyValueCollection criteria, QuestionCategory category, Question question)
        {
            base.CriteriaModifierLiner(criteria, category, question);

            // Add the check for vacuum sockets to liner filter
            if (SocketQuestioner != null)
            {
                // The socket questioner must exist before this runs; an override may return an
                // empty string when the suspension does not decide a vacuum type.
                string actualVacuumType = GetActualVacuumType();

                // A null or empty vacuum type adds no criterion, which leaves liners unfiltered by
                // vacuum type.
                if (!String.IsNullOrEmpty(actualVacuumType))
                {
                    criteria.Add("actualVacuumType", (object)actualVacuumType);
                }
            }
        }

        protected override PropertyValueCollection GetInnerLinerCriteria()
        {
            PropertyValueCollection criteria = base.GetInnerLinerCriteria();

            // No harmony liners in the demo version
            if (ESMode == ESMode.DEMO)
            {
                // Both criteria apply only in DEMO mode; other modes keep the base criteria
                // unchanged.
                criteria.Add("Manufacturer", (object)"OB");
                criteria.Add("isIndividual", false);
            }

            return criteria;
        }

        protected override void CheckLinerRequired()
        {
            // Call the base class implementation
            base.CheckLinerRequired();

            if (LinerQuestioner != null)
            {
                // Any one of these three flags makes the liner mandatory; all start false, so a
                // missing article or property leaves it optional.
                bool lgrSuspension = false;
                bool usingHarmony = false;
                bool needPeliteForFrame = false;

                // Check for selection of a suspension requiring a Pelite liner
                if (SocketStyleQuestioner != null && SocketStyleQuestioner.ResultingArticle != null)
                {
                    PropertyValueCollection resultingSuspension = SocketStyleQuestioner.ResultingArticle;
                    if (resultingSuspension.propertyExists("isTSWB") && (bool)resultingSuspension["isTSWB"].getFirstValueOrDefault(false))
                    {
                        lgrSuspension = true;
                    }
                }

                // Check for harmony sockets and vacuum sockets used together
                // Also check for vacuum sockets and knuckleBench usage for TF
                if (SocketQuestioner != null && SocketQuestioner.ResultingArticle != null)
                {
                    // The frame rule applies only to the TF amputation level.
                    if (AmputationLevel == "TF")
                    {
                        if (SocketQuestioner.ResultingArticle.propertyExists("vacuumSocket"))
                        {
                            bool modelVacuum = false;

                            if (SocketQuestioner.ResultingArticle.propertyExists("isModel"))
                            {
                                modelVacuum = (bool)SocketQuestioner.ResultingArticle["isModel"].getFirstValueOrDefault(false);
                            }

                            // Model sockets and jobs created from a fax never set this flag. For
                            // example, a TF socket with vacuumSocket false, isModel false and no
                            // fax job sets needPeliteForFrame to true, so the liner becomes
                            // required.
                            if (!modelVacuum && !this.JobCreatedFromFax)
                            {
                                if ((bool)SocketQuestioner.ResultingArticle["vacuumSocket"].getFirstValueOrDefault(false))
                                {
                                    needPeliteForFrame = false;
                                }
                                else
                                {
                                    needPeliteForFrame = true;
                                }
                            }
                        }
                    }

                    // This check runs for every amputation level, not only TF.
                    if (SocketQuestioner.ResultingArticle.propertyExists("forHarmony"))
                    {
                        usingHarmony = (bool)SocketQuestioner.ResultingArticle["forHarmony"].getFirstValueOrDefault(false);
                    }
                }

                // If none of the flags is set, a liner that was previously forced becomes optional
                // again.
                if (lgrSuspension || usingHarmony || needPeliteForFrame)
                {
                    LinerQuestioner.IsOptional = false;
                    LinerQuestioner.RequiredByUser = true;
                }
                else
                {
                    LinerQuestioner.IsOptional = true;

                    // RequiredByUser is cleared only when the user has not chosen, so an explicit
                    // choice survives this check being called again.
                    if (!LinerQuestioner.UserMadeChoice)
                    {
                        LinerQuestioner.RequiredByUser = false;
                    }
                }

                // Generate the resulting article text, and put it into the answer handle
                DisplayHeaderTextForArticle((SelectionHandleDialog)LinerHandle, LinerQuestioner.ResultingArticle, LinerQuestioner.RequiredByUser, LinerQuestioner.IsOptional, LinerQuestioner.UserMadeChoice);
            }
        }

        protected override PropertyValueCollection GetInnerLinerRequiredProperties()
        {
            PropertyValueCollection required = base.GetInnerLinerRequiredProperties();

            // Adds the liner properties needed when inner liners are shown and filtered.
            required.Add("allowsDistalCup");
            required.Add("allowsOuterLiner");
            required.Add("distalAttachment");

            return required;
        }

        //////////////////////////////////////////////////////////////////////////
        ////////////// Socket ////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////

        protected override PropertyValueCollection GetSocketRequiredProperties()
        {
            PropertyValueCollection required = base.GetSocketRequiredProperties();

            // forHarmony and isModel are the socket flags that CheckLinerRequired reads.
            required.Add("forHarmony");
            required.Add("isModel");

            return required;
        }

        //////////////////////////////////////////////////////////////////////////
        /// General Stuff ////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////

        protected override string OSProductName
        {
            get
            {
                // Lower-limb handlers return this name unless a subclass overrides it.
                return "Lower Limb Prosthesis";
            }
        }
    }
}
