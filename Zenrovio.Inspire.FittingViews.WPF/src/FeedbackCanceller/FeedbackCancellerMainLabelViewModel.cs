/*
 * Drives the feedback-canceller label by tracking whether whoop management is enabled for the
 * current side. It splits the description text into three styled runs, and the LinkText part is
 * marked as a hyperlink only while whoop management is enabled. Activation subscribes to
 * EnabledChanged on each instrument's WhoopManagementEnabled adjustment, and deactivation removes
 * those handlers. An enabled change or a side change joins the runs again, recomputes
 * IsWhoopEnabled and splits the text again. An enabled change also rebuilds the
 * WhoopManagementAdjustment view model.
 */
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
   [Export]
   public class FeedbackCancellerMainLabelViewModel : AdjustmentFittingViewModel
   {
      /// <summary>
      /// Binaural view model over each side's WhoopManagementEnabled adjustment; a side whose
      /// adjustment is missing or disabled contributes null.
      /// </summary>
      public BinauralOptionAdjustmentCompositeViewModel WhoopManagementAdjustment { get; private set; }
      public bool IsWhoopEnabled { get; private set; }
      /// <summary>
      /// FirstRun, SecondRun and ThirdRun hold the split description; each matching Style property
      /// holds "Normal" or "HyperLink", which StyleNameToStyleConverter turns into a Style.
      /// </summary>
      public string FirstRun { get; private set; }
      public string FirstRunStyle { get; private set; }
      public string SecondRun { get; private set; }
      public string SecondRunStyle { get; private set; }
      public string ThirdRun { get; private set; }
      public string ThirdRunStyle { get; private set; }
      /// <summary>
      /// Text searched for inside the description and shown as the hyperlink run; set only by the
      /// constructor.
      /// </summary>
      public string LinkText { get; private set; }
      
      private readonly ICurrentSideProvider _CurrentSideProvider;

      [ImportingConstructor]
      public FeedbackCancellerMainLabelViewModel(string linkText, ICurrentSideProvider currentSideProvider, IFittingViewModelContext context) : base(context)
      {
         LinkText = linkText;
         _CurrentSideProvider = currentSideProvider;
         // Dereferences _LeftFI and _RightFI, so both must be non-null once the base constructor
         // has run; IsWhoopEnabled is known before any change handlers exist.
         SetIsWhoopEnabled();
      }

      protected override void RefreshAdjustmentViewModels()
      {
         WhoopManagementAdjustment = RefreshAdjustmentViewModel(
            WhoopManagementAdjustment,
            new OptionAdjustmentViewModelFactory(),
            GetWhoopManagementAdjustment);

         // The setter is private and raises nothing, so bindings only see the rebuilt view model
         // through this call.
         OnPropertyChanged("WhoopManagementAdjustment");
      }

      protected override void SetActive()
      {
         base.SetActive();
         if (_LeftFI.Instrument != null && _LeftFI.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            // Handlers are attached per side only where the adjustment exists; SetInactive
            // detaches under the same checks, so the two methods must keep matching conditions.
            _LeftFI.Instrument.Adjustments["WhoopManagementEnabled"].EnabledChanged += WhoopManagement_EnabledChanged;
         }

         if (_RightFI.Instrument != null && _RightFI.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            _RightFI.Instrument.Adjustments["WhoopManagementEnabled"].EnabledChanged += WhoopManagement_EnabledChanged;
         }
         // Read again after subscribing so a change made while inactive is reflected.
         SetIsWhoopEnabled();
      }

      protected override void SetInactive()
      {
         base.SetInactive();
         if (_LeftFI.Instrument != null && _LeftFI.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            _LeftFI.Instrument.Adjustments["WhoopManagementEnabled"].EnabledChanged -= WhoopManagement_EnabledChanged;
         }

         if (_RightFI.Instrument != null && _RightFI.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            _RightFI.Instrument.Adjustments["WhoopManagementEnabled"].EnabledChanged -= WhoopManagement_EnabledChanged;
         }
      }

      /// <summary>
      /// Per-side getter for RefreshAdjustmentViewModels; a missing or disabled adjustment returns
      /// null, leaving that side without a view model.
      /// </summary>
      private IAdjustment GetWhoopManagementAdjustment(Side side)
      {
         var fi = side == Side.Left ? _LeftFI : _RightFI;
         if (fi != null && fi.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            if (fi.Instrument.Adjustments["WhoopManagementEnabled"].Enabled == false)
            {
               return null;
            }
            return fi.Instrument.Adjustments["WhoopManagementEnabled"];
         }
         return null;
      }

      private void SetIsWhoopEnabled()
      {
         var leftWhoopEnabled = false;
         if (_LeftFI.Instrument != null && _LeftFI.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            leftWhoopEnabled = _LeftFI.Instrument.Adjustments["WhoopManagementEnabled"].Enabled;
         }

         var rightWhoopEnabled = false;
         if (_RightFI.Instrument != null && _RightFI.Instrument.Adjustments.ContainsKey("WhoopManagementEnabled"))
         {
            rightWhoopEnabled = _RightFI.Instrument.Adjustments["WhoopManagementEnabled"].Enabled;
         }

         // Only Both, Right and Left set IsWhoopEnabled; for Both one enabled side is enough, so
         // left enabled and right disabled gives true. Any other side value keeps the previous
         // result.
         if (_CurrentSideProvider.CurrentSide == Side.Both)
         {
            IsWhoopEnabled = leftWhoopEnabled | rightWhoopEnabled;
         }

         if (_CurrentSideProvider.CurrentSide == Side.Right)
         {
            IsWhoopEnabled = rightWhoopEnabled;
         }

         if (_CurrentSideProvider.CurrentSide == Side.Left)
         {
            IsWhoopEnabled = leftWhoopEnabled;
         }

         OnPropertyChanged("IsWhoopEnabled");
      }

      /// <summary>
      /// Joins the current runs with single spaces and splits them again, so the shown text stays
      /// the same while its link styling follows the newest IsWhoopEnabled. While every run is null
      /// or empty the result is an empty string.
      /// </summary>
      private void RefreshDescriptionText()
      {
         SetIsWhoopEnabled();

         var descriptionText = string.Empty;

         if (!string.IsNullOrEmpty(FirstRun))
         {
            descriptionText = descriptionText + FirstRun;
         }

         if (!string.IsNullOrEmpty(SecondRun))
         {
            descriptionText = descriptionText + " " + SecondRun;
         }

         if (!string.IsNullOrEmpty(ThirdRun))
         {
            descriptionText = descriptionText + " " + ThirdRun;
         }

         AddDescriptionText(descriptionText);
      }

      private void WhoopManagement_EnabledChanged(object sender, System.EventArgs e)
      {
         RefreshDescriptionText();
         // RefreshDescriptionText has already recomputed IsWhoopEnabled; the view model is then
         // rebuilt so a side that just became disabled yields null.
         RefreshAdjustmentViewModels();
      }

      /// <summary>
      /// Splits the text around the first LinkText match, skipping the one character before and
      /// after it, where joining puts a space. Example: "Reduce whoop now" with LinkText "whoop"
      /// finds index 7, giving FirstRun "Reduce" via Substring(0, 6), SecondRun "whoop" and, since
      /// 13 is less than 16, ThirdRun "now".
      /// </summary>
      public void AddDescriptionText(string descriptionText)
      {
         if (IsWhoopEnabled)
         {
            var linkPosition = descriptionText.IndexOf(LinkText);
            if (linkPosition > 0)
            {
               FirstRun = descriptionText.Substring(0, linkPosition - 1);
               FirstRunStyle = "Normal";

               SecondRun = descriptionText.Substring(linkPosition, LinkText.Length);
               SecondRunStyle = "HyperLink";

               ThirdRun = (linkPosition + LinkText.Length + 1) < descriptionText.Length
                  ? descriptionText.Substring(linkPosition + LinkText.Length + 1)
                  : string.Empty;

               ThirdRunStyle = "Normal";
            }
            else if (linkPosition == 0)
            {
               FirstRun = descriptionText.Substring(0, LinkText.Length);
               FirstRunStyle = "HyperLink";

               SecondRun = (linkPosition + LinkText.Length + 1) < descriptionText.Length
                  ? descriptionText.Substring(linkPosition + LinkText.Length + 1)
                  : string.Empty;
               SecondRunStyle = "Normal";

               ThirdRun = string.Empty;
               ThirdRunStyle = "Normal";
            }
            else
            {
               // LinkText not found, index -1: the whole text stays a single normal run.
               FirstRun = descriptionText;
               FirstRunStyle = "Normal";

               SecondRun = string.Empty;
               SecondRunStyle = "Normal";

               ThirdRun = string.Empty;
               ThirdRunStyle = "Normal";
            }
         }
         else
         {
            // With whoop management off the link is never styled, even when LinkText is present.
            FirstRun = descriptionText;
            FirstRunStyle = "Normal";

            SecondRun = string.Empty;
            SecondRunStyle = "Normal";

            ThirdRun = string.Empty;
            ThirdRunStyle = "Normal";
         }

         // All six setters are private and silent, so each change must be raised here for the
         // bindings.
         OnPropertyChanged("FirstRun");
         OnPropertyChanged("FirstRunStyle");
         OnPropertyChanged("SecondRun");
         OnPropertyChanged("SecondRunStyle");
         OnPropertyChanged("ThirdRun");
         OnPropertyChanged("ThirdRunStyle");
      }

      protected override void OnSideChanged(System.EventArgs e)
      {
         base.OnSideChanged(e);
         // A side change alters which instruments decide IsWhoopEnabled, so the runs are split
         // again.
         RefreshDescriptionText();
      }

   }
}
