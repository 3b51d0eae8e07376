/*
 * Reconciles the pediatric group stored in each side's fitting data with the office-system
 * pediatric group from BirthDateManager. The mediator keeps a left/right pair of conflict infos
 * and first deals with a default birthdate: if either side is marked non-adult, the user must
 * either reset both to Adult or cancel. It may then ask whether to launch AutoPath for the new
 * group. Finally it writes the office-system group to each side. PediatricInfo bundles an
 * instrument's fitting data with whether it supports AutoPath.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class PediatricGroupMediator
    {
        /// <summary>
        /// Takes the right side first, but the pair is built as (left, right).
        /// </summary>
        public PediatricGroupMediator(MediateConflictInfo rightMediateConflictInfo,MediateConflictInfo leftMediateConflictInfo)
        {
            _MediateConflictInfos = new GenericPair<MediateConflictInfo>(leftMediateConflictInfo, rightMediateConflictInfo);
        }


        /// <summary>
        /// Throws CancelException if the user declines to clear a non-adult group. Otherwise it
        /// sets launchAutoPathForPediatric only when a prompt is shown, so the caller's value is
        /// kept when no prompt appears.
        /// </summary>
        public void MediatePediatricGroups(bool alreadyLaunchingAutoPath, ref bool launchAutoPathForPediatric)
        {
            if (BirthDateManager.IsUsingDefaultBirthdate)
            {
                // A side is offending when its fitting data exists and its group is anything other
                // than Adult. A result other than Side.None means at least one such side was
                // found.
                Side badSide = _MediateConflictInfos.GetTrueSide((info, side) => info is { FittingMda: { } mda } && mda.PediatricGroup != PediatricGroup.Adult);           
                if (badSide != Side.None)
                {
                    if (AppController.Instance.PromptToClearPediatricGroup(badSide))
                    {
                        SetInstrumentPediatricGroups(PediatricGroup.Adult);
                    }
                    else
                    {
                        // Declining the reset aborts the whole operation through the exception
                        // rather than a return value.
                        throw new CancelException();
                    }
                }
            }
            var officeSystemGroup = BirthDateManager.OfficeSystemPediatricGroup;
            // The AutoPath prompt is skipped when the caller is already launching AutoPath.
            // Otherwise it appears only when a side supports AutoPath and holds a non-adult group
            // that differs from the office-system group.
            if (!alreadyLaunchingAutoPath &&
                _MediateConflictInfos.Either((info, side) => info is{ IsAutoPathSupported:true } && info.FittingMda.PediatricGroup !=officeSystemGroup && info.FittingMda.PediatricGroup!=PediatricGroup.Adult))
            {
                launchAutoPathForPediatric = AppController.Instance.PromptToLaunchAutoPathForNewPediatricGroup(officeSystemGroup);
            }
            // Runs on every path that does not throw, so it overwrites the Adult value written
            // above.
            SetInstrumentPediatricGroups(officeSystemGroup);
        }


        private void SetInstrumentPediatricGroups(PediatricGroup pediatricGroup)
        {
            // Writes to each side produced by SideHelper for the pair's NonDefaultSide.
            foreach (var side in new SideHelper(_MediateConflictInfos.NonDefaultSide).SingleSideIterator)
            {
                _MediateConflictInfos.GetValue(side).FittingMda.PediatricGroup = pediatricGroup;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the instrument's fitting data is not an
        /// IFittingMdaV1.
        /// </summary>
        public static void PushOfficeSystemPediatricGroupIntoHearingAid(Hia.Audiology.Instrument.IAudiologyInstrument instrument)
        {
            ((Hia.Audiology.Instrument.IFittingMdaV1)instrument.FittingMDA).PediatricGroup = BirthDateManager.OfficeSystemPediatricGroup;
        }

        private readonly GenericPair<MediateConflictInfo> _MediateConflictInfos;
    }


    public class PediatricInfo
    {
        /// <summary>
        /// Reads AutoPath support from the instrument definition's feature list and passes it on
        /// with the cast fitting data.
        /// </summary>
        public PediatricInfo(Hia.Audiology.Instrument.IAudiologyInstrument ai):this((Hia.Audiology.Instrument.IFittingMdaV1)ai.FittingMDA, ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoPath))
        {
        }


        public PediatricInfo(Hia.Audiology.Instrument.IFittingMdaV1 fittingMda, bool isAutoPathSupported)
        {
            FittingMda = fittingMda;
            IsAutoPathSupported = isAutoPathSupported;
        }


        public Hia.Audiology.Instrument.IFittingMdaV1 FittingMda { get; private set; }


        public bool IsAutoPathSupported { get; private set; }
    }
}
