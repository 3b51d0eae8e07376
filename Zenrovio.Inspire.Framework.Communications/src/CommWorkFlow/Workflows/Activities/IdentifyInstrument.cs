/*
 * Identifies the hearing aid on one side and decides whether it may be fitted, returning its
 * identity data or null. The first stage reads the identity and resolves a blank product line
 * through the manufacturer update service, possibly changing the aid's manufacturer. It then
 * checks that data exists for the product line, with the read-in-progress flag raised and cleared
 * in finally. The second stage, skipped for reconnects, checks catalog and serial compatibility,
 * aid state and circuit support. Each rejection goes to the identify-errors notifier when present,
 * and only a full pass sets IsReconnect and reports identify complete.
 */
#region

using System;
using System.Activities;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class IdentifyInstrument : CodeActivity<IAudiologyIdentityMda>
	{
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		public InArgument<Side> Side { get; set; }

		public OutArgument<bool> IsReconnect { get; set; }

		public InArgument<bool> AutomaticallyReProgramStandardAid { get; set; }

		public OutArgument<bool> ShouldDisplayTerminateFittingDialog { get; set; }

		public InArgument<IReconnectDetector> ReconnectDetector { get; set; }

		protected override IAudiologyIdentityMda Execute(CodeActivityContext context)
		{
			// Defaults to true; rejection paths that show their own notice set it to false, while
			// the generic exception handler sets it back to true.
			ShouldDisplayTerminateFittingDialog.Set(context, true);
			var adapter = AgentAdapter.Get(context);
			var side = Side.Get(context);
			var identifyNotifier = context.GetExtension<IIdentifyErrorsNotifier>();
			var progressNotifier = context.GetExtension<IUpdateReadProgressNotifier>();

			IAudiologyIdentityMda audiologyIdentityMda;

			
			try
			{
				if (progressNotifier != null)
				{
					progressNotifier.SetReadInProgress(side, true);
				}

				audiologyIdentityMda = adapter.Identify(side);

				// The identity must be at least V1; any other type throws InvalidCastException,
				// which the generic catch below reports through HandleIdentifyException.
				int productLineId = ((IAudiologyIdentityMdaV1)audiologyIdentityMda).ProductLineId;

				IManufacturerUpdateService manufacturerUpdateService =
					ManufacturerUpdateServiceFactory.GetManufacturerUpdateService();
				// A blank aid has no usable product line of its own, so one is looked up from the
				// product catalog using identity fields and the first catalog flagged as the
				// Inspire catalog.
				if (manufacturerUpdateService.IsProductLineBlank(productLineId)) 
				{
					var catalogDef = CatalogService.Default.CatalogList.FirstOrDefault(c => c.IsInspireCatalogID);
					var aim1 = (IAudiologyIdentityMdaV1)audiologyIdentityMda;

				    // The matrix slope is passed as the 3 kHz value only for identities that are
				    // V1 but not V2; a V2 identity passes an empty string.
				    string fitWindowPeakOutputMatrixPoint3KHz = String.Empty;
                    if (!(audiologyIdentityMda is IAudiologyIdentityMdaV2))
                    {
                        fitWindowPeakOutputMatrixPoint3KHz = aim1.MatrixSlope;
                    }

                    LookupDataForProductLineID lookup = new LookupDataForProductLineID(catalogDef.CatalogID, 
                                                                                        aim1.ProductFamilyId, 
                                                                                        aim1.CircuitFeaturePackageId, 
                                                                                        aim1.DesignGroupId, 
                                                                                        aim1.StyleId,
                                                                                        aim1.MatrixPeakOutput,
                                                                                        aim1.MatrixGain, 
                                                                                        fitWindowPeakOutputMatrixPoint3KHz);
					productLineId = manufacturerUpdateService.GetProductLineIdFromProductCatalog(lookup);
					// With a valid looked-up ID, the aid's manufacturer is changed and the blank
					// product line is tracked, unless the service overrides the change; either way
					// the checks below use the new ID.
					if (manufacturerUpdateService.IsProductLineIDValid(productLineId))
					{
						if (!manufacturerUpdateService.OverrideChangeManufacturer)
						{
							adapter.ChangeManufacturer(side, productLineId);
							Zenrovio.DataTracking.TrackData.TrackBlankProductLine(productLineId);
						}
					}
					else
					{
						if (identifyNotifier != null)
						{
                     identifyNotifier.NotifyAidAndCatalogNotCompatible(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
							ShouldDisplayTerminateFittingDialog.Set(context, false);
						}
						// Returning from inside try still runs finally, so the read-in-progress
						// flag is cleared on every exit from this stage.
						return null;
					}
				}


				// This check covers both an ID read from the aid and one looked up for a blank
				// product line.
				if (!manufacturerUpdateService.DoesProductLineDataExist(productLineId))
				{
					if (identifyNotifier != null)
					{
						identifyNotifier.NotifyAidNeedsNewVersionOfInspire(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
						ShouldDisplayTerminateFittingDialog.Set(context, false);
					}
					return null;
				}
			}
			catch (HybridIdNotFoundException exception)
			{
				// When the outer exception has no application ID but wraps another
				// HybridIdNotFoundException that has one, the inner exception is used so the
				// Piccolo check below can see the ID.
				if (exception.InnerException != null &&
                    exception.InnerException is HybridIdNotFoundException && 
                    exception.ApplicationId == null)
				{
					HybridIdNotFoundException httt = exception.InnerException as HybridIdNotFoundException;
					if (httt.ApplicationId.HasValue)
					{
						exception = httt;
					}
				}
				if (identifyNotifier != null)
				{
					// Only a Piccolo application ID gets its own notice; any other ID, or none at
					// all, is reported as needing a newer version.
					if (exception.ApplicationId.HasValue && PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(exception.ApplicationId.Value))
					{
						identifyNotifier.NotifyAidIsPiccoloDevice(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
					}
					else
					{
						identifyNotifier.NotifyAidNeedsNewVersionOfInspire(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
					}
					ShouldDisplayTerminateFittingDialog.Set(context, false);
				}
				return null;
			}
			catch (Exception e)
			{
				if (identifyNotifier != null)
				{
					// Only an inner HybridIdNotFoundException with a Piccolo application ID gets
					// the Piccolo notice; every other failure goes to HandleIdentifyException.
					HybridIdNotFoundException exception = e.InnerException as HybridIdNotFoundException;
					if (exception != null && exception.ApplicationId.HasValue)
					{
						
						if (PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(exception.ApplicationId.Value))
						{
							identifyNotifier.NotifyAidIsPiccoloDevice(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
						}
						else
						{
							identifyNotifier.HandleIdentifyException(side, e);
						}
					}
					else
					{
						identifyNotifier.HandleIdentifyException(side, e);
					}

					ShouldDisplayTerminateFittingDialog.Set(context, true);
				}
				return null;
			}
			finally 
			{
				if (progressNotifier != null)
				{
					progressNotifier.SetReadInProgress(side, false);
				}
			}
		

			// A reconnect skips every fitting check below, and the identity read above is returned
			// as is.
			var isReconnect = ReconnectDetector.Get(context).CheckForReconnect();

			if (!isReconnect)
			{
				var identityMdaV1 = (IAudiologyIdentityMdaV1)audiologyIdentityMda;

				var fittingMda = adapter.GetFittingMda(side);

				var config = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(
				                                                                                                      audiologyIdentityMda, fittingMda);

				// Aids readable by any Zenrovio Inspire bypass catalog and serial-number checks.
				if (!fittingMda.AllowedToBeReadByAnyZenrovioInspire)
				{
					ICatalogDef catalog;
					// An incompatible catalog is accepted only with a serial-number override. A
					// compatible non-Inspire catalog also needs a serial valid for that catalog or
					// an override. For example, a compatible non-Inspire aid whose serial is
					// neither valid nor an override is rejected, while the same aid with an
					// override serial passes.
					var compatible = CatalogService.Default.AreInstrumentAndCatalogCompatible(identityMdaV1.CatalogId, out catalog);

					if (!compatible)
					{
						if (!CatalogService.Default.IsSerialNumberOverrideValid(identityMdaV1.SerialNumber))
						{
							if (identifyNotifier != null)
							{
                        identifyNotifier.NotifyAidAndCatalogNotCompatible(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
								ShouldDisplayTerminateFittingDialog.Set(context, false);
							}

							return null;
						}
					}
					else if (!(catalog.IsInspireCatalogID)
							&& !(CatalogService.Default.IsSerialNumberValid(identityMdaV1.CatalogId, identityMdaV1.SerialNumber))
							&& !(CatalogService.Default.IsSerialNumberOverrideValid(identityMdaV1.SerialNumber)))
					{
						if (identifyNotifier != null)
						{
                        identifyNotifier.NotifyAidAndCatalogNotCompatible(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
							ShouldDisplayTerminateFittingDialog.Set(context, false);
						}

						return null;
					}
				}

				// Aid state is checked only when firmware and parameters are valid and the
				// identity has development version 3 or more, or release version 2 or more. For
				// example, release 1 with development 2 skips the check.
				var failedHAState = fittingMda.HAFirmwareUpgradeStatus != HAFirmwareUpgradeState.FirmwareAndParametersValid;
                if ((!failedHAState) && (((IManufacturerDataArea)identityMdaV1).DevelopmentVersion >= 3 || ((IManufacturerDataArea)identityMdaV1).ReleaseVersion >= 2))
                {
	                if (identityMdaV1.AidState != AidStateEnum.Operational)
	                {
		                if (identifyNotifier != null)
		                {
			                identifyNotifier.NotifyAidNotReadyToBeFit(side);
			                ShouldDisplayTerminateFittingDialog.Set(context, false);
		                }
		                return null;
                    }
                }

				try
				{
					// The builder is created only to probe whether the product family is
					// supported, and the result is discarded. Only UnrecognizedCircuitException is
					// handled; any other exception from this call propagates out of the activity.
					AudiologyInstrumentBuilder.CreateInstrumentBuilder(config.ProductFamilyID);
				}
				catch (UnrecognizedCircuitException)
				{
					if (identifyNotifier != null)
					{
						identifyNotifier.NotifyAidNeedsNewVersionOfInspire(side, ProgrammerHandleParser.ParseHandle(adapter.ProgrammerHandle));
						ShouldDisplayTerminateFittingDialog.Set(context, false);
					}

					return null;
				}
			}

			// IsReconnect is written only when an identity is returned; on every null return it is
			// left unset.
			IsReconnect.Set(context, isReconnect);

			var updateReadProgressNotifier = context.GetExtension<IUpdateReadProgressNotifier>();

			if (updateReadProgressNotifier != null)
			{
				updateReadProgressNotifier.UpdateIdentifyComplete(side, isReconnect);
			}

			return audiologyIdentityMda;
		}
	}
}
