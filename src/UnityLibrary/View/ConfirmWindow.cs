/*
 * Yes/no dialog shown through a ConfirmWindowData target: Show writes the message, and each button
 * runs its callback and then hides the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;

namespace UnityLibrary.View
{
  /// <summary>
  /// ConfirmWindow.
  /// </summary>
  public sealed class ConfirmWindow : BaseTargetViewer<ConfirmWindow.ConfirmWindowData>
  {
    public sealed class ConfirmWindowData
    {
      public readonly string message = string.Empty;

      public readonly string yesButtonText = "Yes";
      public readonly string noButtonText = "No";

      public readonly System.Action onYes = () => { };
      public readonly System.Action onNo = () => { };

      /// <summary>
      /// Only the message and the two callbacks are set here; the button texts keep their field
      /// defaults.
      /// </summary>
      public ConfirmWindowData(string message, System.Action onYes, System.Action onNo)
      {
        this.message = message;
        this.onYes = onYes;
        this.onNo = onNo;
      }
    }

    [SerializeField]
    private Text messageText = null;

    protected override void Awake()
    {
      base.Awake();

      this.Check("messageText", this.messageText != null);
    }

    /// <summary>
    /// A null target still activates the window through base.Show but leaves messageText unchanged.
    /// </summary>
    public override void Show(ConfirmWindowData target)
    {
      base.Show(target);

      if (this.Target == null)
        return;

      this.messageText.SetText(this.Target.message);
    }

    /// <summary>
    /// The callback runs before Hide, while Target still holds the data; Hide then clears it.
    /// </summary>
    public void OnYesButton()
    {
      if (this.Target != null)
        EventSender.SendEvent(this.Target.onYes);

      this.Hide();
    }

    public void OnNoButton()
    {
      if (this.Target != null)
        EventSender.SendEvent(this.Target.onNo);

      this.Hide();
    }
  }
}
