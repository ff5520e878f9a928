/*
 * Single-button message dialog. Show fills the message and button texts from a MessageWindowData
 * target, and hiding hands control back through its onClose callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;

namespace UnityLibrary.View
{
  /// <summary>
  /// MessageWindow.
  /// </summary>
  public sealed class MessageWindow : BaseTargetViewer<MessageWindow.MessageWindowData>
  {
    public sealed class MessageWindowData
    {
      public readonly string message = string.Empty;

      public readonly string okButtonText = "Ok";

      public readonly System.Action onClose = () => { };

      /// <summary>
      /// Without an onClose argument, the callback keeps its empty default.
      /// </summary>
      public MessageWindowData(string message, string okButtonText = "Ok")
      {
        this.message = message;
        this.okButtonText = okButtonText;
      }

      /// <summary>
      /// Chains to the other constructor for the texts, then replaces the default onClose.
      /// </summary>
      public MessageWindowData(string message, System.Action onClose, string okButtonText = "Ok") : this(message, okButtonText)
      {
        this.onClose = onClose;
      }
    }

    [SerializeField]
    private Text messageText = null;

    [SerializeField]
    private Text okText = null;

    protected override void Awake()
    {
      base.Awake();

      this.Check("messageText", this.messageText != null);
    }

    /// <summary>
    /// With a null target, the window is still activated by base.Show but neither text is changed.
    /// </summary>
    public override void Show(MessageWindowData target)
    {
      base.Show(target);

      if (this.Target == null)
        return;

      this.messageText.SetText(this.Target.message);
      this.okText.SetText(this.Target.okButtonText);
    }

    /// <summary>
    /// Every hide path fires onClose, after base.Hide, so a window that onClose shows stays shown.
    /// A hide with no target fires nothing.
    /// </summary>
    public override void Hide()
    {
      var target = this.Target;
      base.Hide();

      if (target != null)
        EventSender.SendEvent(target.onClose);
    }
  }
}
