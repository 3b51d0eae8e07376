/*
 * Keeps a left and a right IAdjustment in step. When a position change is attempted on one side,
 * the same new position is written to the other side. This happens only if lockstep is on, the
 * other side is enabled, the fitting is binaural and no undo or redo is in progress. The
 * constructor subscribes to both sides and Unbind detaches both. While writing, each handler
 * detaches the opposite side's handler, so that the write is not mirrored straight back.
 */
using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
  public class MonauralAdjustmentLockstepCoordinator
  {
    private IAdjustment m_rightAdjustment;
    private IAdjustment m_leftAdjustment;
    private bool m_lockStepEnabled = true;

    public MonauralAdjustmentLockstepCoordinator(IAdjustment leftAdjustment, IAdjustment rightAdjustment, bool lockStepEnabled)
    {
      // Both sides are required, because each handler writes to the opposite side.
      if (rightAdjustment == null || leftAdjustment == null)
      {
        throw new ArgumentNullException();
      }

      Unbind();

      m_rightAdjustment = rightAdjustment;
      m_leftAdjustment = leftAdjustment;

      m_rightAdjustment.PositionChangeAttempted += rightAdjustment_PositionChangeAttempted;
      m_leftAdjustment.PositionChangeAttempted += leftAdjustment_PositionChangeAttempted;
      // The flag can be changed later through LockStepEnabled, and each new value takes effect on
      // the next attempted change.
      m_lockStepEnabled = lockStepEnabled;
    }

    /// <summary>
    /// Unbinds this from any adjustments it was bound to.
    /// </summary>
    public void Unbind()
    {
      if (m_rightAdjustment != null)
      {
        m_rightAdjustment.PositionChangeAttempted -= rightAdjustment_PositionChangeAttempted;
        m_rightAdjustment = null;
      }
      if (m_leftAdjustment != null)
      {
        m_leftAdjustment.PositionChangeAttempted -= leftAdjustment_PositionChangeAttempted;
        m_leftAdjustment = null;
      }
    }

    public bool LockStepEnabled
    {
      get
      {
        return m_lockStepEnabled;
      }
      set
      {
        m_lockStepEnabled = value;
      }
    }

    #region Private Methods

    //Update opposite ear's adjustment position if it exists
    private void rightAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
    {
      if (ShouldUpdateAdjustment(m_leftAdjustment))
      {
        // The left handler is removed while its position is set. Any change event the write raises
        // is therefore not copied back to the right side, which would loop.
        m_leftAdjustment.PositionChangeAttempted -= leftAdjustment_PositionChangeAttempted;
        m_leftAdjustment.Position = e.NewPosition;
        // The field is checked again because it may have become null during the write. The handler
        // is reattached only while the coordinator is still bound.
        if (m_leftAdjustment != null)
        {
          m_leftAdjustment.PositionChangeAttempted += leftAdjustment_PositionChangeAttempted;
        }
      }
    }

    //Update opposite ear's adjustment position if it exists
    private void leftAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
    {
      if (ShouldUpdateAdjustment(m_rightAdjustment))
      {
        m_rightAdjustment.PositionChangeAttempted -= rightAdjustment_PositionChangeAttempted;
        // This mirrors the right-hand handler: the right handler is detached around the write for
        // the same reason.
        m_rightAdjustment.Position = e.NewPosition;
        if (m_rightAdjustment != null)
        {
          m_rightAdjustment.PositionChangeAttempted += rightAdjustment_PositionChangeAttempted;
        }
      }
    }

    /// <summary>
    /// Every condition must hold. For example, if the fitting's current side is Right, or an undo
    /// is being replayed, the other ear is left unchanged.
    /// </summary>
    private bool ShouldUpdateAdjustment(IAdjustment adjustment)
    {
      return (
        LockStepEnabled && 
        adjustment != null &&
        adjustment.Enabled && 
        AppController.Instance.SessionController.FittingController.Model.CurrentSide == Side.Binaural &&
        !GlobalFittingData.Instance.UndoMgr.UndoRedoOperationInProgress
        );
    }

    #endregion //Private Methods
  }
}
